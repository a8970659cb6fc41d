/*
 * Declares native date and time types by size alone: 12, 16, 28 and 32 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace datetime
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct CalendarDate
    { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct TimeOfDay
    { }

    /// <summary>
    /// The struct shares its namespace's name, so from outside the namespace its full name is
    /// datetime.datetime.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct datetime
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct duration
    { }
}
