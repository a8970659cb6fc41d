/*
 * Declares two native iterator types of 8 bytes each; they share a size but stay distinct, so
 * pointers to one need an explicit cast to point to the other.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace chunks
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct raw_chunk_iterator
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct raw_chunk_iterator_64
    { }
}
