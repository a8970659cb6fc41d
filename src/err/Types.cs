/*
 * Declares two 32-byte native error types, distinct from the 40-byte std.runtime_error of the same
 * name.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace err
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct exception
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct runtime_error
    { }
}
