/*
 * Declares the native XML types by size. The attribute reference list takes 32 bytes, twice the 16
 * of one reference, and xml_iterator is the largest at 72.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace xml
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct tag_attribute_ref
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct tag_attribute_ref_list
    { }

    [StructLayout(LayoutKind.Sequential, Size = 52)]
    [NativeCppClass]
    internal struct tag_data_ref
    { }

    [StructLayout(LayoutKind.Sequential, Size = 72)]
    [NativeCppClass]
    internal struct xml_iterator
    { }
}
