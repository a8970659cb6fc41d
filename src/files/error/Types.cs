/*
 * Declares the file error types, each 32 bytes, the same size as err.exception and
 * err.runtime_error. Being separate structs, their pointers convert to one another only by an
 * explicit cast.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace files.error
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct FileError
    { }

    /// <summary>
    /// Note the spelling: file_path here is a 32-byte error type, not the 60-byte files.filepath.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct file_path
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct cannot_open_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct cannot_resolve_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct duplicate_name
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct file_not_found
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct folder_not_found
    { }
}
