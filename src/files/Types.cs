/*
 * Declares the native file types by size alone, from the 16-byte shared_ifile to the 388-byte
 * directory_iterator. None has fields, so a value of any of them is just that many reserved bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace files
{
    /// <summary>
    /// filepath is 60 bytes and is a different type from the 32-byte files.error.file_path.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 60)]
    [NativeCppClass]
    internal struct filepath
    { }

    [StructLayout(LayoutKind.Sequential, Size = 84)]
    [NativeCppClass]
    internal struct file_name
    { }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct files_collector
    { }

    /// <summary>
    /// At 388 bytes this is the largest type declared in the document, so each value of it, or each
    /// array element, takes that much space.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 388)]
    [NativeCppClass]
    internal struct directory_iterator
    { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct File
    { }

    /// <summary>
    /// const_mem_ref_file and mem_ref_file both take 32 bytes but remain separate types, so their
    /// pointers convert only by an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct const_mem_ref_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct mem_ref_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct memory_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 100)]
    [NativeCppClass]
    internal struct resource_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 88)]
    [NativeCppClass]
    internal struct hd_file
    { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct shared_ifile
    { }

    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass]
    internal struct shared_file_access
    { }

    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass]
    internal struct sub_file
    { }
}
