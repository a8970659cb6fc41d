/*
 * Declares one fieldless native type whose only managed description is its 4-byte size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace authorization
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct admin_authorization
    { }
}
