/*
 * Declares three native lock types of 4 bytes each; the two auto_lock types are separate structs
 * despite equal size, so a pointer to one needs an explicit cast to be used as the other.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace synchronization
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct spin_lock
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct auto_lock_spin_lock
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct auto_lock_critical_section
    { }
}
