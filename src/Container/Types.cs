/*
 * Declares native container node and iterator types as fieldless structs. Each struct's size comes
 * only from StructLayout, and NativeCppClass marks it as an unmanaged type, so managed code
 * reserves those bytes but reads no members.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Container
{
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct NodeContainer
    {
        /// <summary>
        /// A nested struct is only scoped inside its parent, so its 24 bytes are not part of
        /// NodeContainer's 16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 24)]
        [NativeCppClass]
        internal struct item_node
        { }
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct const_node_iterator
        { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct NodeContainer2
    {
        [StructLayout(LayoutKind.Sequential, Size = 4)]
        [NativeCppClass]
        internal struct node_iterator
        { }
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    [NativeCppClass]
    internal struct basic_node
    { }

    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct IhNode
    { }
}
