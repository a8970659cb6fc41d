/*
 * Declares one 32-byte native XML error type, the same size as err.exception.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace xml.error
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct xml_runtime_error
    { }
}
