/*
 * Declares two native string types by size: an 8-byte StringRef and a 36-byte url_iterator.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace strings
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct StringRef
    { }

    [StructLayout(LayoutKind.Sequential, Size = 36)]
    [NativeCppClass]
    internal struct url_iterator
    { }
}
