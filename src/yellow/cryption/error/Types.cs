/*
 * Declares three native error types, each 32 bytes like the other error structs in the document.
 * As separate types, their pointers convert to one another only by an explicit cast.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace yellow.cryption.error
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct serial
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct product_code_invalid
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct authorization_code_invalid
    { }
}
