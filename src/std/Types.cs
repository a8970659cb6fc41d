/*
 * Declares the native standard-library types by size alone: vectors, hash containers, several node
 * types, iterators, locale, error classes and iterator tags. The one-byte types have the least
 * size a struct can take. Nested types are scoped inside their parent and add nothing to its
 * declared size.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
    /// <summary>
    /// FloatVector and CharSequence take 28 bytes each, FloatVectorBase 4 and FloatAllocator 1; the
    /// larger sizes are not sums of the smaller ones.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct FloatVector
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct FloatVectorBase
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct FloatAllocator
    { }

    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct CharSequence
    { }

    /// <summary>
    /// HashMap's 28 bytes exclude its nested HashIterator and HashNode, 8 bytes each, which are
    /// separate types scoped here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    internal struct HashMap
    {
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        internal struct HashIterator
        { }
        [StructLayout(LayoutKind.Sequential, Size = 8)]
        [NativeCppClass]
        internal struct HashNode
        { }
    }

    /// <summary>
    /// HashTreeNode is 12 bytes while its nested _Node is 68, which shows that a nested type adds
    /// nothing to its parent's size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct HashTreeNode
    {
        [StructLayout(LayoutKind.Sequential, Size = 68)]
        [NativeCppClass]
        internal struct _Node
        { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct HashTreeNodeRef
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct HashTreeAllocator
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct HashTreeBase
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct AllocatorHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct AuxAllocator
    { }

    /// <summary>
    /// LkNode, LlNode, LmNode and LnNode take 20, 12, 16 and 8 bytes, so an array of four LnNode
    /// values spans 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    internal struct LkNode
    { }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct LlNode
    { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct LmNode
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct LnNode
    { }

    /// <summary>
    /// FileVector is 24 bytes and FileVectorCursor 8; they are independent structs with no field
    /// linking them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    [NativeCppClass]
    internal struct FileVector
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct FileVectorCursor
    { }

    /// <summary>
    /// The five handle, base and root iterator types from here to IteratorRoot all take 8 bytes but
    /// stay distinct, so pointers between them need an explicit cast.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct ChunkIteratorHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct BaseIteratorHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct IteratorBaseHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct IteratorBase
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct IteratorRoot
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct SharedFileHandle
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct SequenceRef
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct SequenceValue
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct _Aux_cont
    { }

    /// <summary>
    /// _Container_base_aux is 20 bytes, while the aux and iterator-base types around it are 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 20)]
    [NativeCppClass]
    internal struct _Container_base_aux
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct _Iterator_base_aux
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct _Iterator_base_secure
    { }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct _Fac_node
    { }

    /// <summary>
    /// locale declares one byte while its nested facet declares four, again because nesting only
    /// scopes a type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct locale
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct facet
        { }
    }

    /// <summary>
    /// logic_error and runtime_error are 40 bytes. std.runtime_error is a different type from the
    /// 32-byte err.runtime_error, so the namespace must be written where both are in scope.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct logic_error
    { }

    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct runtime_error
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct du
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct dv
    { }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    internal struct dw
    { }

    /// <summary>
    /// The seven tag types from here to the end take one byte each and have no fields, so they are
    /// told apart by type alone, not by any value they hold.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Nonscalar_ptr_iterator_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Range_checked_iterator_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Secure_char_traits_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Unchanged_checked_iterator_base_type_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct _Undefined_move_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct forward_iterator_tag
    { }

    [StructLayout(LayoutKind.Sequential, Size = 1)]
    [NativeCppClass]
    internal struct random_access_iterator_tag
    { }
}
