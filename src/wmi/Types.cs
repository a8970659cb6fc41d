/*
 * Declares one 12-byte native enumerator type, known to managed code only by its size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace wmi
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct wmi_enumerator
    { }
}
