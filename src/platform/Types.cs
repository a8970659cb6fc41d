/*
 * Declares the native platform types by size, including handle types for windows and WMI objects.
 * A WindowHandle pointer is the first parameter of MessageBoxA and SendMessageA.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace platform
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct color_cursor
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct resources
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct font_resource
    { }

    /// <summary>
    /// At one byte, com_init has the least size a struct can have.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct com_init
    { }

    /// <summary>
    /// hd_info and dialog_file_data are the largest types here, at 144 and 120 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    [NativeCppClass]
    internal struct hd_info
    { }

    [StructLayout(LayoutKind.Sequential, Size = 120)]
    [NativeCppClass]
    internal struct dialog_file_data
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct WindowHandle
    { }

    /// <summary>
    /// The four Wbem handle types are each 4 bytes yet separate, so a pointer to one converts to a
    /// pointer to another only by an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct WbemLocatorHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct WbemServicesHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct WbemEnumHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct WbemObjectHandle
    { }
}
