/*
 * Declares the native memory types by size. standard_memory and ef take one byte, the least a
 * struct can occupy, while the rest range from 4 to 48 bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace memory
{
    /// <summary>
    /// The nested memory_page_info is only scoped here, and its 4 bytes do not count toward these
    /// 40.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct const_size_memory
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct memory_page_info
        { }
    }

    /// <summary>
    /// 48 bytes, 8 more than const_size_memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    [NativeCppClass]
    internal struct const_size_memory_pool
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct standard_memory
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct raw_buffer
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct reference_counter_ex
    { }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct paged_memory_vector
    { }

    /// <summary>
    /// MemoryBlock, ElementBlock, ElementStorage and ElementHandle take 32, 20, 16 and 4 bytes, so
    /// an array of ten handles spans 40 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    [NativeCppClass]
    internal struct MemoryBlock
    { }

    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    internal struct ElementBlock
    { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct ElementStorage
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct ElementHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct ef
    { }
}
