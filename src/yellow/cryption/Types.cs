/*
 * Declares three native types by size: serial_number_base and authorization_key take 4 bytes each,
 * and product_code takes 68.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace yellow.cryption
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct serial_number_base
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct authorization_key
    { }

    [StructLayout(LayoutKind.Sequential, Size = 68)]
    [NativeCppClass]
    internal struct product_code
    { }
}
