/*
 * Helpers that work on raw native layouts through a self pointer and fixed byte offsets. They
 * cover a 28-byte small-buffer string and a float vector built the same way, checked iterators and
 * ranges over 60-byte filepath elements, hash tree node teardown, sentinel-headed attribute lists
 * for an XML tag scanner, a Mersenne Twister whose state is shared by all generators, big-endian
 * readers for serial and key data, and a marshal_context that disposes what it collected. The
 * float vector grows along one path: AppendFloatValues calls ResizeFloatVector, which calls
 * GrowFloatVector, which calls ReallocateFloatVector and then SetFloatVectorLength.
 * NextRandomUInt32 reads the static state that InitMersenneState fills, so a seeded sequence needs
 * seeding first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Forwards to ResetIteratorBaseHandle on the same pointer, which hands it to InitIteratorBase,
    /// and returns self so the call can be chained.
    /// </summary>
    internal static unsafe std.BaseIteratorHandle* ResetBaseIteratorHandle(std.BaseIteratorHandle* self)
    {
        Module1.ResetIteratorBaseHandle((std.IteratorBaseHandle*)self);
        return self;
    }

    /// <summary>
    /// Treats the handle as an _Iterator_base_aux and lets InitIteratorBase set it up.
    /// </summary>
    internal static unsafe std.IteratorBaseHandle* ResetIteratorBaseHandle(std.IteratorBaseHandle* self)
    {
        Module1.InitIteratorBase((std._Iterator_base_aux*)self);
        return self;
    }

    /// <summary>
    /// The allocator instance is not used; only _Count reaches AllocateAuxStorage.
    /// </summary>
    internal static unsafe std._Aux_cont* AllocateAuxContainer(std.AuxAllocator* self, uint _Count) => Module1.AllocateAuxStorage(_Count, 0);

    /// <summary>
    /// Goes through DestroyNode, which passes flag 0, so this call releases the node's filepath
    /// value but leaves the node's memory in place.
    /// </summary>
    internal static unsafe void FreeListNode(std.HashTreeAllocator* self, std.HashTreeNode._Node* _Ptr) => Module1.DestroyNode(_Ptr);

    /// <summary>
    /// A FileVectorCursor is advanced as a ChunkIteratorHandle, so both must keep the element
    /// pointer at offset 4.
    /// </summary>
    internal static unsafe std.FileVectorCursor* OffsetIterator(std.FileVectorCursor* self, int _Off)
    {
        Module1.AdvanceChunkIteratorChecked((std.ChunkIteratorHandle*)self, _Off);
        return self;
    }

    /// <summary>
    /// Moves the pointer at offset 4 by _Off elements of 60 bytes, after checking that the result
    /// stays between the container's first-element pointer at offset 12 and its end pointer at
    /// offset 16. For example, _Off = 2 adds 120 bytes, and _Off = -1 subtracts 60.
    /// </summary>
    internal static unsafe std.ChunkIteratorHandle* AdvanceChunkIteratorChecked(std.ChunkIteratorHandle* self, int _Off)
    {
        // An iterator with no container has no bounds to check against, so it is reported first.
        if (!Module1.IteratorHasTarget((std._Iterator_base_aux*)self))
            Module1._invalid_parameter_noinfo();
        // Both bounds are compared as unsigned addresses. The end pointer itself is allowed, so an
        // iterator can step to one past the last element.
        if ((uint)(*(int*)((IntPtr)self + 4) + _Off * 60) > (uint)*(int*)((IntPtr)Module1.GetIteratorContainer((std._Iterator_base_aux*)self) + 16) || (uint)(*(int*)((IntPtr)self + 4) + _Off * 60) < (uint)*(int*)((IntPtr)Module1.GetIteratorContainer((std._Iterator_base_aux*)self) + 12))
            Module1._invalid_parameter_noinfo();
        *(int*)((IntPtr)self + 4) = *(int*)((IntPtr)self + 4) + _Off * 60;
        return self;
    }

    /// <summary>
    /// Orders by length before content, so a shorter string gives a negative result: "z" sorts
    /// before "aa". Equal-length strings go to CompareMemory. Two empty strings return 0 without
    /// reading either buffer.
    /// </summary>
    internal static unsafe int CompareNativeStrings(std.NativeString* _LeftString, std.NativeString* _RightString)
    {
        int lengthDifference = (int)Module1.GetLength(_LeftString) - (int)Module1.GetLength(_RightString);
        int result;
        if (lengthDifference != 0)
        {
            result = lengthDifference;
        }
        else if (Module1.GetLength(_LeftString) == 0U)
        {
            result = 0;
        }
        else
        {
            // The lengths are equal here, so the left length serves as the byte count for both
            // buffers.
            result = Module1.CompareMemory(Module1.GetCString(_LeftString), Module1.GetCString(_RightString), Module1.GetLength(_LeftString));
        }
        return result;
    }

    /// <summary>
    /// Every Swap helper below returns at once when both pointers name the same slot; otherwise it
    /// exchanges the two values through a temporary.
    /// </summary>
    internal static unsafe void SwapInt32(int* _Left, int* _Right)
    {
        if (_Left == _Right)
            return;
        int temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe void SwapInt64(long* _Left, long* _Right)
    {
        if (_Left == _Right)
            return;
        long temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Exchanges only the module handle values; neither module is touched.
    /// </summary>
    internal static unsafe void SwapModuleHandles(HINSTANCE__** _Left, HINSTANCE__** _Right)
    {
        if (_Left == _Right)
            return;
        HINSTANCE__* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe void SwapUInt32(uint* _Left, uint* _Right)
    {
        if (_Left == _Right)
            return;
        uint temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Only the stored addresses change places; the memory they point to is not read.
    /// </summary>
    internal static unsafe void SwapVoidPointers(void** _Left, void** _Right)
    {
        if (_Left == _Right)
            return;
        void* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Swaps which vector each slot refers to, not the vectors' contents.
    /// </summary>
    internal static unsafe void SwapPagedMemoryVectorPointers(memory.paged_memory_vector** _Left, memory.paged_memory_vector** _Right)
    {
        if (_Left == _Right)
            return;
        memory.paged_memory_vector* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe void SwapBytePointers(byte** _Left, byte** _Right)
    {
        if (_Left == _Right)
            return;
        byte* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe void SwapBytePointerValues(byte** _Left, byte** _Right)
    {
        if (_Left == _Right)
            return;
        byte* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Used to exchange file pointers; ownership moves with the pointer values.
    /// </summary>
    internal static unsafe void SwapFileHandlePointers(files.File** _Left, files.File** _Right)
    {
        if (_Left == _Right)
            return;
        files.File* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    internal static unsafe void SwapSharedFilePointers(files.shared_ifile** _Left, files.shared_ifile** _Right)
    {
        if (_Left == _Right)
            return;
        files.shared_ifile* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// A null pointer is passed back with no reference added; otherwise AddIndexedReference gets a
    /// count of 1. The argument is returned so the call can sit inside an expression.
    /// </summary>
    internal static unsafe memory.MemoryBlock* AddRefMemoryBlock(memory.MemoryBlock* _element_ptr)
    {
        if (_element_ptr != null)
            Module1.AddIndexedReference(_element_ptr, 1U);
        return _element_ptr;
    }

    internal static unsafe void SwapMemoryBlockPointers(memory.MemoryBlock** _Left, memory.MemoryBlock** _Right)
    {
        if (_Left == _Right)
            return;
        memory.MemoryBlock* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// These Init helpers ignore the allocator argument and return self unchanged, since the
    /// allocators hold no state.
    /// </summary>
    internal static unsafe std.HashTreeBase* InitHashTreeBase(std.HashTreeBase* self, std.AllocatorHandle* _Al) => self;

    internal static unsafe std.AuxAllocator* InitAuxAllocator(std.AuxAllocator* self, std.AllocatorHandle* _Al) => self;

    /// <summary>
    /// The vector's allocator lives at offset 8 of the vector, and it is passed with the range so
    /// the copies are constructed into the raw slots starting at _Ptr.
    /// </summary>
    internal static unsafe files.filepath* CopyFilepathsIntoVector(std.FileVector* self, files.filepath* _First, files.filepath* _Last, files.filepath* _Ptr)
    {
        return Module1.CopyFilepathsUninitialized(_First, _Last, _Ptr, (std.AllocatorHandle*)((IntPtr)self + 8));
    }

    internal static unsafe std.HashTreeAllocator* InitHashTreeAllocator(std.HashTreeAllocator* self, std.AllocatorHandle* _Al) => self;

    /// <summary>
    /// Flag 0 means only the value is destroyed and the node's memory stays.
    /// </summary>
    internal static unsafe void DestroyNode(std.HashTreeNode._Node* _Ptr) => Module1.DestroyNodeWithFlags(_Ptr, 0U);

    /// <summary>
    /// Bit 0 of __flags also frees the node after its value is released. DestroyNode passes 0,
    /// leaving the storage with the caller.
    /// </summary>
    internal static unsafe void* DestroyNodeWithFlags(std.HashTreeNode._Node* self, uint __flags)
    {
        Module1.DestroyNodeValue(self);
        if ((__flags & 1U) != 0U)
            Module1.delete(self);
        return (void*)self;
    }

    /// <summary>
    /// The node's value is a filepath stored at offset 8, after the node's link words.
    /// </summary>
    internal static unsafe void DestroyNodeValue(std.HashTreeNode._Node* self) => Module1.ReleaseFilepath((files.filepath*)((IntPtr)self + 8));

    /// <summary>
    /// Stores the raw pointer in the reference's first word and does not call AddRefMemoryBlock.
    /// </summary>
    internal static unsafe std.HashTreeNodeRef* AssignMemoryBlockPointer(std.HashTreeNodeRef* self, memory.MemoryBlock* _Ptr)
    {
        *(memory.MemoryBlock**)self = _Ptr;
        return self;
    }

    /// <summary>
    /// Returns an empty tag value; the tag's type is what selects the range helpers that take it.
    /// </summary>
    internal static unsafe std._Nonscalar_ptr_iterator_tag GetNonscalarIteratorTag(files.filepath** __unnamed000, files.filepath** __unnamed001)
    {
        return new std._Nonscalar_ptr_iterator_tag();
    }

    /// <summary>
    /// Destroys each filepath in place, 60 bytes at a time. An empty range (_First == _Last) does
    /// nothing, and the storage stays with the caller.
    /// </summary>
    internal static unsafe void DestroyFilepathRange(
      files.filepath* _First,
      files.filepath* _Last,
      std.AllocatorHandle* _Al,
      std._Nonscalar_ptr_iterator_tag __unnamed003)
    {
        while (_First != _Last)
        {
            Module1.DestroyFilepath(_Al, _First);
            // Stepping by bytes keeps the 60-byte element size fixed whatever the managed struct
            // size is.
            _First = (files.filepath*)((IntPtr)_First + 60);
        }
    }

    /// <summary>
    /// Passes the iterator to the unchecked unwrap, which returns the raw pointer it holds.
    /// </summary>
    internal static unsafe files.filepath* UnwrapIterator(files.filepath** _It)
    {
        return Module1.UnwrapUncheckedIterator(_It, new std._Unchanged_checked_iterator_base_type_tag());
    }

    /// <summary>
    /// Assigns _Val into each already constructed element; unlike CopyFilepathsUninitialized, it
    /// does not construct new ones.
    /// </summary>
    internal static unsafe void FillFilepathRange(files.filepath* _First, files.filepath* _Last, files.filepath* _Val)
    {
        while (_First != _Last)
        {
            Module1.AssignFilePath(_First, _Val);
            _First = (files.filepath*)((IntPtr)_First + 60);
        }
    }

    /// <summary>
    /// A tag getter: it returns the tag object it was given and ignores both iterators.
    /// </summary>
    internal static unsafe std.random_access_iterator_tag* GetRandomAccessTag(std.random_access_iterator_tag* self, files.filepath** __unnamed000, files.filepath** __unnamed001) => self;

    /// <summary>
    /// The tag tells the move helpers that no special move exists, so moving falls back to copying.
    /// </summary>
    internal static unsafe std._Undefined_move_tag GetUndefinedMoveTag(files.filepath** __unnamed000)
    {
        return new std._Undefined_move_tag();
    }

    /// <summary>
    /// The allocator is not consulted; destruction goes straight to DestroyFilepathAt.
    /// </summary>
    internal static unsafe void DestroyFilepath(std.AllocatorHandle* self, files.filepath* _Ptr) => Module1.DestroyFilepathAt(_Ptr);

    /// <summary>
    /// With _Undefined_move_tag, a move is done as a construct-copy into uninitialized slots at
    /// _Dest; the result is the end of the written range.
    /// </summary>
    internal static unsafe files.filepath* MoveFilepathRangeChecked(
      files.filepath* _First,
      files.filepath* _Last,
      files.filepath* _Dest,
      std.AllocatorHandle* _Al,
      std._Undefined_move_tag __unnamed004,
      std._Range_checked_iterator_tag __unnamed005)
    {
        return Module1.CopyFilepathsUninitialized(_First, _Last, _Dest, _Al);
    }

    /// <summary>
    /// The pointer stored in the iterator is returned as it is.
    /// </summary>
    internal static unsafe files.filepath* UnwrapUncheckedIterator(
      files.filepath** _It,
      std._Unchanged_checked_iterator_base_type_tag __unnamed001)
    {
        return *_It;
    }

    /// <summary>
    /// Flag 0 keeps the storage, so this works on elements inside a larger buffer.
    /// </summary>
    internal static unsafe void DestroyFilepathAt(files.filepath* _Ptr) => Module1.DestroyFilepathWithFlags(_Ptr, 0U);

    /// <summary>
    /// Bit 0 of __flags also frees the storage. DestroyFilepathAt passes 0, so only the value is
    /// released.
    /// </summary>
    internal static unsafe void* DestroyFilepathWithFlags(files.filepath* self, uint __flags)
    {
        Module1.ReleaseFilepath(self);
        if ((__flags & 1U) != 0U)
            Module1.delete(self);
        return (void*)self;
    }

    /// <summary>
    /// Copies back to front, so a destination that overlaps the source at a higher address is not
    /// overwritten before it is read. It assigns into existing elements, and for source [a,b,c]
    /// with _Dest pointing past the third target slot it writes c, then b, then a.
    /// </summary>
    internal static unsafe files.filepath* MoveFilepathRangeBackward(
      files.filepath* _First,
      files.filepath* _Last,
      files.filepath* _Dest,
      std.forward_iterator_tag __unnamed003,
      std._Nonscalar_ptr_iterator_tag __unnamed004,
      std._Range_checked_iterator_tag __unnamed005)
    {
        while (_First != _Last)
        {
            // Both pointers move down one 60-byte element before the copy, so _Last and _Dest are
            // treated as one-past-end.
            _Last = (files.filepath*)((IntPtr)_Last - 60);
            _Dest = (files.filepath*)((IntPtr)_Dest - 60);
            Module1.AssignFilePath(_Dest, _Last);
        }
        // The returned pointer is the first element of the written destination range.
        return _Dest;
    }

    /// <summary>
    /// Copies the two 32-bit words of the iterator and returns self, as an assignment operator
    /// does.
    /// </summary>
    [SpecialName]
    internal static unsafe chunks.raw_chunk_iterator* AssignRawChunkIterator(
      chunks.raw_chunk_iterator* self,
      chunks.raw_chunk_iterator* _other)
    {
        *(uint*)self = *(uint*)_other;
        *(uint*)((IntPtr)self + 4) = *(uint*)((IntPtr)_other + 4);
        return self;
    }

    /// <summary>
    /// Only the first two 32-bit words, 8 bytes, are copied for the 64-bit iterator as well.
    /// </summary>
    [SpecialName]
    internal static unsafe chunks.raw_chunk_iterator_64* AssignRawChunkIterator64(
      chunks.raw_chunk_iterator_64* self,
      chunks.raw_chunk_iterator_64* _other)
    {
        *(uint*)self = *(uint*)_other;
        *(uint*)((IntPtr)self + 4) = *(uint*)((IntPtr)_other + 4);
        return self;
    }

    /// <summary>
    /// The exception's message is a NativeString at offset 4, and its text pointer is returned
    /// without copying.
    /// </summary>
    internal static unsafe sbyte* GetExceptionMessage(err.exception* self)
    {
        return Module1.GetCString((std.NativeString*)((IntPtr)self + 4));
    }

    /// <summary>
    /// One MT19937 twist step takes the top bit of s and the low 31 bits of val, shifts them right
    /// by one, and XORs in the twist constant when val is odd.
    /// </summary>
    internal static unsafe uint TwistMersenneWord(MTRand_int32* self, uint s, uint val)
    {
        // The mask is picked from bit 0 of val, the word after s in the state, not from the mixed
        // value.
        uint mask = (val & 1U) != 0U ? 2567483615U : 0U;
        return ((s & 2147483648U) | (val & 2147483647U)) >> 1 ^ mask;
    }

    /// <summary>
    /// Compares at most _size characters after folding 'a' to 'z' to upper case, returning -1, 0 or
    /// 1. For "abc" and "ABD", 'c' becomes 67 and 'D' is 68, so the result is -1.
    /// </summary>
    internal static unsafe int CompareStringsIgnoreCase(sbyte* _LeftString, sbyte* _RightString, uint _size)
    {
        sbyte* left = _LeftString;
        sbyte* right = _RightString;
        // right advances in the loop header and left at the end of the body, so both pointers move
        // together on each pass.
        for (sbyte* end = _LeftString + _size; left != end; ++right)
        {
            // Only ASCII lower-case letters are shifted by 32; all other bytes compare as signed
            // values.
            sbyte leftChar = *left < 'a' || *left > 'z' ? *left : (sbyte)(*left - 32);
            sbyte rightChar = *right < 'a' || *right > 'z' ? *right : (sbyte)(*right - 32);
            if (leftChar < rightChar)
                return -1;
            if (leftChar > rightChar)
                return 1;
            // Equal zeros end the comparison early, as a C string terminator, even if _size has
            // not been reached.
            if (leftChar == 0)
                return 0;
            ++left;
        }
        return 0;
    }

    /// <summary>
    /// An attribute list is a NodeContainer, so swapping is a relink of the two sentinel-headed
    /// lists.
    /// </summary>
    internal static unsafe void SwapAttributeRefLists(xml.tag_attribute_ref_list* self, xml.tag_attribute_ref_list* _other) => Module1.SwapContainerNodes((Container.NodeContainer*)self, (Container.NodeContainer*)_other);

    /// <summary>
    /// Sets up the underlying NodeContainer and returns self.
    /// </summary>
    internal static unsafe xml.tag_attribute_ref_list* InitAttributeRefList(xml.tag_attribute_ref_list* self)
    {
        Module1.InitNodeContainer((Container.NodeContainer*)self);
        return self;
    }

    /// <summary>
    /// Appends the attribute through the container insertion, which stores the referenced
    /// attribute's data.
    /// </summary>
    internal static unsafe void AddAttributeRef(xml.tag_attribute_ref_list* self, xml.tag_attribute_ref* _attribute) => Module1.InsertTagAttributeRef((Container.NodeContainer*)self, _attribute);

    /// <summary>
    /// The attribute list, name, flags word and text pointer move between self and _other, so
    /// _other ends up with self's former contents.
    /// </summary>
    internal static unsafe void SwapTagData(xml.tag_data_ref* self, xml.tag_data_ref* _other)
    {
        // The offsets are the tag layout: attribute list at 4, name StringRef at 36, flags word at
        // 44 and text pointer at 48.
        Module1.SwapAttributeRefLists((xml.tag_attribute_ref_list*)((IntPtr)self + 4), (xml.tag_attribute_ref_list*)((IntPtr)_other + 4));
        Module1.SwapStringRefs((strings.StringRef*)((IntPtr)self + 36), (strings.StringRef*)((IntPtr)_other + 36));
        Module1.SwapInt32((int*)((IntPtr)self + 44), (int*)((IntPtr)_other + 44));
        Module1.SwapStringPointers((sbyte**)((IntPtr)self + 48), (sbyte**)((IntPtr)_other + 48));
    }

    /// <summary>
    /// Uses the length-first order of CompareStringRefs, so 0 means the names match exactly.
    /// </summary>
    internal static unsafe int CompareTagName(xml.tag_data_ref* self, strings.StringRef* _name)
    {
        return Module1.CompareStringRefs((strings.StringRef*)((IntPtr)self + 36), _name);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasFlagBit1(xml.tag_data_ref* self)
    {
        // Tests bit 0 of the flags word at offset 44.
        return (*(uint*)((IntPtr)self + 44) & 1U) != 0U;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasFlagBit4(xml.tag_data_ref* self)
    {
        return (*(uint*)((IntPtr)self + 44) & 4U) > 0U;
    }

    /// <summary>
    /// Returns the stored pointer; nothing is copied and no terminator is guaranteed here.
    /// </summary>
    internal static unsafe sbyte* GetTagText(xml.tag_data_ref* self)
    {
        return *(sbyte**)((IntPtr)self + 48);
    }

    /// <summary>
    /// Advances to the first '&lt;' and returns it, or returns _end_pos if no '&lt;' is found
    /// before it.
    /// </summary>
    internal static unsafe sbyte* ScanToTagStart(xml.xml_iterator* __unnamed000, sbyte* _cur_pos, sbyte* _end_pos)
    {
        while (*_cur_pos != '<' && _cur_pos != _end_pos)
            ++_cur_pos;
        return _cur_pos;
    }

    /// <summary>
    /// Returns the position just past the '&gt;' that closes the tag, skipping any '&gt;' inside
    /// double quotes. For &lt;a x="&gt;"&gt; the quoted '&gt;' is passed over, and the result
    /// points after the last '&gt;'.
    /// </summary>
    internal static unsafe sbyte* ScanToTagEnd(xml.xml_iterator* __unnamed000, sbyte* _cur_pos, sbyte* _end_pos)
    {
        bool inQuotes = false;
        // The loop runs while the character is not '>' or a quote is open, and stops at _end_pos.
        while ((*_cur_pos != '>' || inQuotes) && _cur_pos != _end_pos)
        {
            ++_cur_pos;
            // The pointer moves before the quote test, so a quote at the starting position is not
            // counted.
            if (*_cur_pos == '"')
                inQuotes = !inQuotes;
        }
        // The closing '>' is consumed only when one was found; at _end_pos the position is
        // returned unchanged.
        if (_cur_pos != _end_pos)
            ++_cur_pos;
        return _cur_pos;
    }

    /// <summary>
    /// The iterator's current tag data sits at offset 20, so the tag helpers are reused at that
    /// offset.
    /// </summary>
    internal static unsafe int CompareIteratorTagName(xml.xml_iterator* self, strings.StringRef* _name)
    {
        return Module1.CompareTagName((xml.tag_data_ref*)((IntPtr)self + 20), _name);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasIteratorFlagBit1(xml.xml_iterator* self)
    {
        return Module1.HasFlagBit1((xml.tag_data_ref*)((IntPtr)self + 20));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasIteratorFlagBit4(xml.xml_iterator* self)
    {
        return Module1.HasFlagBit4((xml.tag_data_ref*)((IntPtr)self + 20));
    }

    /// <summary>
    /// The iterator is at its end when the position word at offset 4 equals the limit word at
    /// offset 16.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsIteratorAtEnd(xml.xml_iterator* self)
    {
        return *(uint*)((IntPtr)self + 4) == *(uint*)((IntPtr)self + 16);
    }

    /// <summary>
    /// Resets the iterator in place and returns it for chaining.
    /// </summary>
    internal static unsafe xml.xml_iterator* ResetXmlIterator(xml.xml_iterator* self)
    {
        Module1.InitXmlIteratorState(self);
        return self;
    }

    /// <summary>
    /// Clears the iterator's positions and makes the tag data at 20 empty: an empty attribute list
    /// at 24, an empty name at 56, no flags and no text.
    /// </summary>
    internal static unsafe void InitXmlIteratorState(xml.xml_iterator* self)
    {
        // Zeroes all 72 bytes, 18 words, which hold the positions and the embedded tag data.
        for (int offset = 0; offset < 72; offset += 4)
            *(int*)((IntPtr)self + offset) = 0;
        // The list must be initialized after the zeroing, because its sentinel links would
        // otherwise be wiped.
        Module1.InitAttributeRefList((xml.tag_attribute_ref_list*)((IntPtr)self + 24));
    }

    /// <summary>
    /// A StringRef is a data pointer at 0 and a 32-bit length at 4, and the two are swapped
    /// together so each view stays consistent.
    /// </summary>
    internal static unsafe void SwapStringRefs(strings.StringRef* self, strings.StringRef* _other)
    {
        Module1.SwapStringPointers((sbyte**)self, (sbyte**)_other);
        Module1.SwapInt32((int*)((IntPtr)self + 4), (int*)((IntPtr)_other + 4));
    }

    /// <summary>
    /// A tag attribute is two StringRefs, its name at 0 and its value at 8.
    /// </summary>
    internal static unsafe void avc(xml.tag_attribute_ref* self, xml.tag_attribute_ref* _other)
    {
        // Copies both views, so the attribute refers to the same text as _other and the text
        // itself is not duplicated.
        Module1.AssignStringRef((strings.StringRef*)self, (strings.StringRef*)_other);
        Module1.AssignStringRef((strings.StringRef*)((IntPtr)self + 8), (strings.StringRef*)((IntPtr)_other + 8));
    }

    /// <summary>
    /// Both views are destroyed, name first and then value.
    /// </summary>
    internal static unsafe void avd(xml.tag_attribute_ref* self)
    {
        Module1.DestroyStringView((strings.StringRef*)self);
        Module1.DestroyStringView((strings.StringRef*)((IntPtr)self + 8));
    }

    /// <summary>
    /// List assignment: self's nodes are freed, then each of _other's attributes is appended.
    /// </summary>
    internal static unsafe void awt(Container.NodeContainer* self, Container.NodeContainer* _other)
    {
        // Self-assignment returns early; clearing first would otherwise empty the list being
        // copied.
        if (self == _other)
            return;
        Module1.ClearNodes(self);
        // The sentinel head is embedded at offset 8, and the walk ends when it comes back to that
        // head.
        Container.NodeContainer.item_node* head = (Container.NodeContainer.item_node*)((IntPtr)_other + 8);
        for (Container.NodeContainer.item_node* node = Module1.GetNextNode(head); node != head; node = Module1.GetNextNode(node))
            Module1.InsertTagAttributeRef(self, Module1.GetNodeData(node));
    }

    /// <summary>
    /// Raw allocation of _size bytes for a list node; construction is left to the caller.
    /// </summary>
    internal static unsafe Container.NodeContainer.item_node* axo(uint _size) => (Container.NodeContainer.item_node*)Module1.@new(_size);

    /// <summary>
    /// _size is ignored, since delete does not need it.
    /// </summary>
    internal static unsafe void axp(Container.NodeContainer.item_node* _node, uint _size) => Module1.delete(_node);

    /// <summary>
    /// Copies the pointer and length words, so both views share the same text.
    /// </summary>
    internal static unsafe strings.StringRef* AssignStringRef(strings.StringRef* self, strings.StringRef* _other)
    {
        *(uint*)self = *(uint*)_other;
        *(uint*)((IntPtr)self + 4) = *(uint*)((IntPtr)_other + 4);
        return self;
    }

    /// <summary>
    /// Same length-first ordering as CompareNativeStrings, but equal lengths, zero included, always
    /// go to CompareMemory.
    /// </summary>
    internal static unsafe int CompareStringRefs(strings.StringRef* self, strings.StringRef* _other)
    {
        // The lengths are cast to int before subtracting, so "ab" against "abc" gives -1.
        int lengthDifference = (int)Module1.GetStringLength(self) - (int)Module1.GetStringLength(_other);
        int result;
        if (lengthDifference != 0)
        {
            result = lengthDifference;
        }
        else
        {
            result = Module1.CompareMemory(Module1.GetStringData(self), Module1.GetStringData(_other), Module1.GetStringLength(self));
        }
        return result;
    }

    /// <summary>
    /// Exchanges the nodes of two circular lists with sentinel heads at offset 8 by relinking the
    /// heads; no node is copied or moved. An empty list's head points to itself.
    /// </summary>
    internal static unsafe void SwapContainerNodes(Container.NodeContainer* self, Container.NodeContainer* _other)
    {
        // All four neighbour links and both empty flags are read before any write, because
        // rewiring self's head first would lose the links to its old nodes.
        bool selfEmpty = Module1.IsNodeContainerEmpty(self);
        Container.NodeContainer.item_node* selfHead = (Container.NodeContainer.item_node*)((IntPtr)self + 8);
        Container.NodeContainer.item_node* selfNext = Module1.GetNextNode(selfHead);
        Container.NodeContainer.item_node* selfPrev = Module1.GetPrevNode(selfHead);
        bool otherEmpty = Module1.IsNodeContainerEmpty(_other);
        Container.NodeContainer.item_node* otherHead = (Container.NodeContainer.item_node*)((IntPtr)_other + 8);
        Container.NodeContainer.item_node* otherNext = Module1.GetNextNode(otherHead);
        Container.NodeContainer.item_node* otherPrev = Module1.GetPrevNode(otherHead);
        // The other list's first and last nodes are hooked to self's head, so they now link back
        // to self.
        if (!otherEmpty)
        {
            Module1.SetNextNode(selfHead, otherNext);
            Module1.SetPrevNode(otherNext, selfHead);
            Module1.SetPrevNode(selfHead, otherPrev);
            Module1.SetNextNode(otherPrev, selfHead);
        }
        else
        {
            // With no nodes to take over, self's head becomes an empty circle pointing at itself.
            Module1.SetNextNode(selfHead, selfHead);
            Module1.SetPrevNode(selfHead, selfHead);
        }
        if (!selfEmpty)
        {
            Module1.SetNextNode(otherHead, selfNext);
            Module1.SetPrevNode(selfNext, otherHead);
            Module1.SetPrevNode(otherHead, selfPrev);
            Module1.SetNextNode(selfPrev, otherHead);
        }
        else
        {
            Module1.SetNextNode(otherHead, otherHead);
            Module1.SetPrevNode(otherHead, otherHead);
        }
    }

    /// <summary>
    /// Two iterators are equal when their first word, the node they point at, is the same.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreConstNodeIteratorsEqual(
      Container.NodeContainer.const_node_iterator* self,
      Container.NodeContainer.const_node_iterator* _other)
    {
        return *(uint*)self == *(uint*)_other;
    }

    internal static unsafe void SwapStringPointers(sbyte** _Left, sbyte** _Right)
    {
        if (_Left == _Right)
            return;
        sbyte* temp = *_Left;
        *_Left = *_Right;
        *_Right = temp;
    }

    /// <summary>
    /// Fills the shared state and then sets RandomSeeded, so the flag is only true once a full
    /// seeding has run.
    /// </summary>
    internal static unsafe MTRand_int32* SeedMersenneTwister32(MTRand_int32* self, uint s)
    {
        Module1.InitMersenneState(self, s);
        // The flag is static, so seeding any generator marks all of them as seeded.
        Module1.RandomSeeded = true;
        return self;
    }

    /// <summary>
    /// An MTRand is handled as an MTRand_int32 at the same address.
    /// </summary>
    internal static unsafe MTRand* SeedMersenneTwister(MTRand* self, uint seed)
    {
        Module1.SeedMersenneTwister32((MTRand_int32*)self, seed);
        return self;
    }

    /// <summary>
    /// One generator state, shared by every MTRand as the seed flag is.
    /// </summary>
    internal static bool RandomSeeded;
    /// <summary>
    /// 624 words, the MT19937 state size, shared by every generator instance.
    /// </summary>
    private static readonly uint[] MersenneState = new uint[624];
    /// <summary>
    /// The index of the next word to temper; 624 means the block is used up and must be
    /// regenerated.
    /// </summary>
    private static int MersennePosition;

    /// <summary>
    /// The MT19937 seeding of the 624 words. The position is left at the end, so the first draw
    /// regenerates the state.
    /// </summary>
    internal static unsafe void InitMersenneState(MTRand_int32* self, uint s)
    {
        // Word i is 1812433253 times (word i-1 XOR word i-1 shifted right 30), plus i, modulo
        // 2^32. With seed 1, word 1 is 1812433253 * 1 + 1 = 1812433254.
        Module1.MersenneState[0] = s;
        for (int index = 1; index < 624; ++index)
        {
            uint previous = Module1.MersenneState[index - 1];
            Module1.MersenneState[index] = 1812433253U * (previous ^ previous >> 30) + (uint)index;
        }
        // Setting the position to 624 makes the next draw regenerate all words before using any of
        // them.
        Module1.MersennePosition = 624;
    }

    /// <summary>
    /// The next tempered word. Seeded with 5489, the first is 3499211612.
    /// </summary>
    internal static unsafe uint NextRandomUInt32(MTRand_int32* self)
    {
        uint[] state = Module1.MersenneState;
        // When the block is used up, all 624 words are twisted in place.
        if (Module1.MersennePosition == 624)
        {
            // For index 227 and up, (index + 397) % 624 wraps to words already regenerated in this
            // pass, as MT19937 requires.
            for (int index = 0; index < 624; ++index)
                state[index] = state[(index + 397) % 624] ^ Module1.TwistMersenneWord(self, state[index], state[(index + 1) % 624]);
            Module1.MersennePosition = 0;
        }
        // The raw word is taken and the position advances before tempering.
        uint x = state[Module1.MersennePosition++];
        // These four shift and mask steps are the MT19937 tempering, which spreads the word's bits
        // before it is returned.
        x ^= x >> 11;
        x ^= x << 7 & 2636928640U;
        x ^= x << 15 & 4022730752U;
        return x ^ x >> 18;
    }

    /// <summary>
    /// Reads four bytes from _index as a big-endian value: bytes 01 02 03 04 give 0x01020304, which
    /// is 16909060. Data too short for four bytes returns 0, the same as real zero data.
    /// </summary>
    internal static unsafe int ReadBigEndianInt32(
      cryption.serial_number_base* self,
      std.NativeString* _raw_info,
      uint _index)
    {
        // _index + 4 must not pass the length, so an index equal to length - 4 is the last one
        // accepted.
        if (Module1.GetLength(_raw_info) < _index + 4U)
            return 0;
        uint num1 = (uint)(byte)*Module1.ccw(_raw_info, _index);
        uint num2 = (uint)(byte)*Module1.ccw(_raw_info, _index + 1U);
        uint num3 = (uint)(byte)*Module1.ccw(_raw_info, _index + 2U);
        uint num4 = (uint)(byte)*Module1.ccw(_raw_info, _index + 3U);
        // Each byte is taken as unsigned before shifting, so a leading 0xFF yields a negative int
        // rather than sign-extending the later bytes.
        uint num5 = (uint)((int)num1 << 24) + (num2 << 16) + (num3 << 8) + num4;
        return (int)num5;
    }

    /// <summary>
    /// Two-byte form: bytes 12 34 give 0x1234, which is 4660, and short data returns 0.
    /// </summary>
    internal static unsafe ushort ReadBigEndianUInt16(
      cryption.serial_number_base* self,
      std.NativeString* _raw_info,
      uint _index)
    {
        if (Module1.GetLength(_raw_info) < _index + 2U)
            return 0;
        uint num1 = (uint)(byte)*Module1.ccw(_raw_info, _index);
        uint num2 = (uint)(byte)*Module1.ccw(_raw_info, _index + 1U);
        return (ushort)((num1 << 8) + num2);
    }

    /// <summary>
    /// Reads the 32-bit field at offset 60 of the product code.
    /// </summary>
    internal static unsafe int GetProductCodeMajor(yellow.cryption.product_code* self)
    {
        int num = *(int*)((IntPtr)self + 60);
        return num;
    }

    /// <summary>
    /// Reads the 16-bit field at offset 64 of the product code.
    /// </summary>
    internal static unsafe ushort GetProductCodeMinor(yellow.cryption.product_code* self)
    {
        ushort num = *(ushort*)((IntPtr)self + 64);
        return num;
    }

    /// <summary>
    /// Reads the 16-bit field at offset 66 of the product code.
    /// </summary>
    internal static unsafe ushort GetProductCodeBuild(yellow.cryption.product_code* self)
    {
        ushort num = *(ushort*)((IntPtr)self + 66);
        return num;
    }

    /// <summary>
    /// Reads bytes 0 and 1 of the raw info as a big-endian 16-bit value. There is no length
    /// pre-check here, so the bounds checking is left to ccw.
    /// </summary>
    internal static unsafe int ReadAuthorizationKeyVersion(yellow.cryption.authorization_key* self, std.NativeString* _raw_info)
    {
        uint num1 = (uint)(ushort)(((uint)(byte)*Module1.ccw(_raw_info, 0U) << 8) + (uint)(byte)*Module1.ccw(_raw_info, 1U));
        return (int)num1;
    }

    /// <summary>
    /// Frees any heap buffer and leaves the vector inline and empty.
    /// </summary>
    internal static unsafe void ResetFloatVector(std.FloatVector* self) => Module1.ReallocateFloatVector(self, true, 0U);

    internal static unsafe std.FloatVector* AppendFloatValues(std.FloatVector* self, uint _Count, float _Ch)
    {
        // Appends that would reach FloatVectorNpos are rejected through ThrowLengthError. Testing the
        // remaining room first avoids overflow when adding _Count to the length.
        if (Module1.FloatVectorNpos - *(uint*)((IntPtr)self + 20) <= _Count)
            Module1.ThrowLengthError();
        // A zero count returns without resizing, so an empty append never allocates.
        if (0U < _Count)
        {
            uint _Newsize = *(uint*)((IntPtr)self + 20) + _Count;
            // ResizeFloatVector returns false only when the new size is 0, which cannot happen
            // here, and the fill and length update follow after the capacity is in place.
            if (Module1.ResizeFloatVector(self, _Newsize, false))
            {
                // The fill starts at the old length, so the existing values stay as they are.
                Module1.FillFloatValues(self, *(uint*)((IntPtr)self + 20), _Count, _Ch);
                Module1.SetFloatVectorLength(self, _Newsize);
            }
        }
        return self;
    }

    /// <summary>
    /// Returns the address of element _Off. _Off equal to the size is accepted and addresses the
    /// zero terminator.
    /// </summary>
    internal static unsafe float* GetFloatAt(std.FloatVector* self, uint _Off)
    {
        if (_Off > *(uint*)((IntPtr)self + 20))
            Module1._invalid_parameter_noinfo();
        // The data pointer is chosen by GetFloatVectorData, so this works for both inline and heap
        // storage.
        return (float*)((IntPtr)Module1.GetFloatVectorData(self) + (int)_Off * 4);
    }

    /// <summary>
    /// The length lives at offset 20; the capacity at offset 24 is separate.
    /// </summary>
    internal static unsafe uint GetFloatVectorSize(std.FloatVector* self)
    {
        return *(uint*)((IntPtr)self + 20);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ResizeFloatVector(std.FloatVector* self, uint _Newsize, [MarshalAs(UnmanagedType.U1)] bool _Trim)
    {
        // Sizes above the allocator limit are rejected through ThrowLengthError before any buffer
        // changes.
        if (Module1.GetMaxFloatVectorCapacity(self) < _Newsize)
            Module1.ThrowLengthError();
        // There are three cases. A size above the capacity grows to a heap buffer. A trim to under
        // 4 moves back inline and keeps at most that many values. A size of 0 with room left only
        // sets the length to 0 and keeps the buffer.
        if (*(uint*)((IntPtr)self + 24) < _Newsize)
            Module1.GrowFloatVector(self, _Newsize, *(uint*)((IntPtr)self + 20));
        else if (_Trim && _Newsize < 4U)
            Module1.ReallocateFloatVector(self, true, _Newsize < *(uint*)((IntPtr)self + 20) ? _Newsize : *(uint*)((IntPtr)self + 20));
        else if (_Newsize == 0U)
            Module1.SetFloatVectorLength(self, 0U);
        // The result says whether any elements remain to be written, and callers skip the fill on
        // false.
        return 0U < _Newsize;
    }

    /// <summary>
    /// Brings the vector back to inline storage, with capacity 3 and length _Newsize. When _Built
    /// is set and a heap buffer exists, its first _Newsize floats are copied inline and the buffer
    /// is freed.
    /// </summary>
    internal static unsafe void ReallocateFloatVector(
      std.FloatVector* self,
      [MarshalAs(UnmanagedType.U1)] bool _Built,
      uint _Newsize)
    {
        // A capacity of 4 or more marks heap storage; below that the floats are inline.
        if (_Built && 4U <= *(uint*)((IntPtr)self + 24))
        {
            // The heap pointer is saved first, because copying inline overwrites offset 4 where it
            // is stored.
            float* heapBuffer = *(float**)((IntPtr)self + 4);
            // The inline area holds 4 floats, and CopyFloatsChecked reports counts above that.
            if (0U < _Newsize)
                Module1.CopyFloatsChecked((float*)((IntPtr)self + 4), 4U, heapBuffer, _Newsize);
            // The buffer was allocated with capacity + 1 slots to hold the terminator, so that
            // count is passed back.
            Module1.DeallocateFloats((std.FloatAllocator*)self, heapBuffer, *(uint*)((IntPtr)self + 24) + 1U);
        }
        *(uint*)((IntPtr)self + 24) = 3U;
        // Writes the length and a 0.0 terminator into the inline slots.
        Module1.SetFloatVectorLength(self, _Newsize);
    }

    /// <summary>
    /// Inline data begins at offset 4; heap data is pointed to from there.
    /// </summary>
    internal static unsafe float* GetFloatVectorData(std.FloatVector* self)
    {
        float* data;
        if (4U <= *(uint*)((IntPtr)self + 24))
            data = *(float**)((IntPtr)self + 4);
        else
            data = (float*)((IntPtr)self + 4);
        return data;
    }

    /// <summary>
    /// Copies the allocator into the first bytes of self and returns self.
    /// </summary>
    internal static unsafe std.FloatVectorBase* InitFloatVectorBase(std.FloatVectorBase* self, std.FloatAllocator* _Al)
    {
        Module1.AssignFloatAllocator((std.FloatAllocator*)self, _Al);
        return self;
    }

    /// <summary>
    /// The allocator holds no state, so construction only returns the pointer.
    /// </summary>
    internal static unsafe std.FloatAllocator* InitFloatAllocator(std.FloatAllocator* self) => self;

    /// <summary>
    /// Returns self unchanged; no fields are copied.
    /// </summary>
    [SpecialName]
    internal static unsafe std.SequenceRef* AssignSequenceRef(std.SequenceRef* self, std.SequenceRef* _other) => self;

    /// <summary>
    /// The source argument is ignored, and self comes back as it was.
    /// </summary>
    [SpecialName]
    internal static unsafe std.SequenceValue* AssignSequenceValue(std.SequenceValue* self, std.SequenceValue* __unnamed001) => self;

    /// <summary>
    /// One slot is kept back for the terminator, so the largest size is the allocator limit minus
    /// 1, which is 1073741822, with a floor of 1.
    /// </summary>
    internal static unsafe uint GetMaxFloatVectorCapacity(std.FloatVector* self)
    {
        uint limit = Module1.GetMaxFloatAllocationSize((std.FloatAllocator*)self);
        uint capacity;
        // The floor keeps the result from reaching 0 when the limit is 0 or 1.
        if (limit <= 1U)
            capacity = 1U;
        else
            capacity = limit - 1U;
        return capacity;
    }

    /// <summary>
    /// The count is ignored; the buffer goes straight to delete.
    /// </summary>
    internal static unsafe void DeallocateFloats(std.FloatAllocator* self, float* _Ptr, uint __unnamed001) => Module1.delete(_Ptr);

    /// <summary>
    /// Copies one float value; the two pointers may be the same.
    /// </summary>
    internal static unsafe void AssignFloat(float* _Left, float* _Right) => *_Left = *_Right;

    /// <summary>
    /// Allocates _Count floats, which is _Count * 4 bytes.
    /// </summary>
    internal static unsafe float* AllocateFloats(std.FloatAllocator* self, uint _Count)
    {
        return Module1.AllocateFloatBuffer(_Count, 0);
    }

    /// <summary>
    /// The constant is positive, so the branch always returns 1073741823. That many floats need
    /// 4294967292 bytes, which still fits in 32 bits.
    /// </summary>
    internal static unsafe uint GetMaxFloatAllocationSize(std.FloatAllocator* __unnamed000)
    {
        uint maxCount = 1073741823U;
        uint count;
        if (0U < maxCount)
            count = maxCount;
        else
            count = 1U;
        return count;
    }

    /// <summary>
    /// Folds only 'a' to 'z' by subtracting 32, so 'q' becomes 'Q' and all other bytes come back
    /// unchanged.
    /// </summary>
    internal static sbyte ToUpperAscii(sbyte _element)
    {
        int upper;
        if (_element >= 'a' && _element <= 'z')
            upper = _element - 32;
        else
            upper = _element;
        return (sbyte)upper;
    }

    /// <summary>
    /// Supplies the tag that sends the copy to CopyFloatsSecure.
    /// </summary>
    internal static unsafe float* CopyFloatsChecked(float* _First1, uint _Size, float* _First2, uint _Count)
    {
        return Module1.CopyFloatsSecure(_First1, _Size, _First2, _Count, Module1.GetSecureCharTraitsTag());
    }

    internal static std._Secure_char_traits_tag GetSecureCharTraitsTag()
    {
        return new std._Secure_char_traits_tag();
    }

    /// <summary>
    /// The tag only selects this overload, and the copy itself is done by CopyFloatRange.
    /// </summary>
    internal static unsafe float* CopyFloatsSecure(
      float* _First1,
      uint _Size,
      float* _First2,
      uint _Count,
      std._Secure_char_traits_tag __unnamed004)
    {
        return Module1.CopyFloatRange(_First1, _Size, _First2, _Count);
    }

    /// <summary>
    /// Copies _Count floats forward into a destination with room for _Dest_size, and returns the
    /// destination start.
    /// </summary>
    internal static unsafe float* CopyFloatRange(float* _First1, uint _Dest_size, float* _First2, uint _Count)
    {
        // A count larger than the destination is reported and nothing is copied, so copying 5
        // floats into 4 inline slots returns null.
        if (_Dest_size < _Count)
        {
            Module1._invalid_parameter_noinfo();
            return null;
        }
        else
        {
            // The pointer walks forward while _First1 stays at the start to be returned.
            float* ptr = _First1;
            while (0U < _Count)
            {
                Module1.AssignFloat(ptr, _First2);
                --_Count;
                ptr = (float*)((IntPtr)ptr + 4);
                _First2 = (float*)((IntPtr)_First2 + 4);
            }
            return _First1;
        }
    }

    /// <summary>
    /// The all-ones value serves as npos, meaning "no position", and also as the ceiling for the
    /// float vector's length.
    /// </summary>
    internal const uint FloatVectorNpos = 0xFFFFFFFFU;

    /// <summary>
    /// The string's npos, 0xFFFFFFFF, stored where its callers read it through a pointer.
    /// </summary>
    internal static readonly unsafe uint* StringNpos = Module1.AllocateNpos();

    /// <summary>
    /// Allocates a 4-byte cell and stores npos in it; it runs once, when the static field is
    /// initialized.
    /// </summary>
    private static unsafe uint* AllocateNpos()
    {
        uint* npos = (uint*)Module1.@new(4U);
        *npos = Module1.FloatVectorNpos;
        return npos;
    }

    /// <summary>
    /// Raised for any length or capacity request the vectors cannot hold.
    /// </summary>
    internal static void ThrowLengthError() => throw new InvalidOperationException("The length exceeds the maximum size.");

    /// <summary>
    /// Stores the length and the zero after the last float.
    /// </summary>
    internal static unsafe void SetFloatVectorLength(std.FloatVector* self, uint _Newsize)
    {
        *(uint*)((IntPtr)self + 20) = _Newsize;
        *(float*)((IntPtr)Module1.GetFloatVectorData(self) + (int)_Newsize * 4) = 0.0f;
    }

    /// <summary>
    /// Moves the floats to a new heap buffer of _Newsize, keeping the first _Oldlen values. The old
    /// heap buffer, if any, is released.
    /// </summary>
    internal static unsafe void GrowFloatVector(std.FloatVector* self, uint _Newsize, uint _Oldlen)
    {
        // One extra slot holds the terminator that SetFloatVectorLength writes.
        float* ptr = Module1.AllocateFloats((std.FloatAllocator*)self, _Newsize + 1U);
        // The old values are copied before the old buffer is released, since the source can be
        // that heap buffer.
        if (0U < _Oldlen)
            Module1.CopyFloatsChecked(ptr, _Newsize + 1U, Module1.GetFloatVectorData(self), _Oldlen);
        // This frees the old heap buffer and leaves the vector inline; the next two stores then
        // replace that state.
        Module1.ReallocateFloatVector(self, true, 0U);
        *(int*)((IntPtr)self + 4) = (int)ptr;
        *(uint*)((IntPtr)self + 24) = _Newsize;
        // Restores the old length, which also places the terminator after the kept values.
        Module1.SetFloatVectorLength(self, _Oldlen);
    }

    /// <summary>
    /// Writes _Count copies of _Ch starting at _Off. It does no bounds check of its own, so the
    /// capacity must already cover _Off + _Count.
    /// </summary>
    internal static unsafe void FillFloatValues(std.FloatVector* self, uint _Off, uint _Count, float _Ch)
    {
        float* ptr = (float*)((IntPtr)Module1.GetFloatVectorData(self) + (int)_Off * 4);
        for (uint index = 0U; index < _Count; ++index)
            ptr[index] = _Ch;
    }

    /// <summary>
    /// Allocates the byte count _Count * 4.
    /// </summary>
    internal static unsafe float* AllocateFloatBuffer(uint _Count, int __unnamed001) => (float*)Module1.@new(_Count * 4U);

    /// <summary>
    /// Laid out like the float string: the text sits inline from offset 4 while the capacity at 24
    /// is below 16, else offset 4 holds a heap pointer. The length is at 20.
    /// </summary>
    internal static unsafe sbyte* GetCString(std.NativeString* self)
    {
        if (16U <= *(uint*)((IntPtr)self + 24))
            return *(sbyte**)((IntPtr)self + 4);
        return (sbyte*)((IntPtr)self + 4);
    }

    /// <summary>
    /// The length does not include the terminator.
    /// </summary>
    internal static unsafe uint GetLength(std.NativeString* self) => *(uint*)((IntPtr)self + 20);

    /// <summary>
    /// An empty string is one with length 0, whatever its capacity.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEmpty(std.NativeString* self) => Module1.GetLength(self) == 0U;

    /// <summary>
    /// The address of character _Off; as in GetFloatAt, the position just past the last one is
    /// accepted.
    /// </summary>
    internal static unsafe sbyte* ccw(std.NativeString* self, uint _Off)
    {
        if (_Off > Module1.GetLength(self))
            Module1._invalid_parameter_noinfo();
        return Module1.GetCString(self) + _Off;
    }

    /// <summary>
    /// The terminator goes at index _Newsize, so the buffer must have at least _Newsize + 1 bytes,
    /// which the capacity + 1 allocation gives.
    /// </summary>
    internal static unsafe void SetNativeStringLength(std.NativeString* self, uint _Newsize)
    {
        *(uint*)((IntPtr)self + 20) = _Newsize;
        // Writing the zero keeps GetCString usable as a C string after each length change.
        Module1.GetCString(self)[_Newsize] = 0;
    }

    /// <summary>
    /// The constructor from a C string.
    /// </summary>
    internal static unsafe std.NativeString* InitNativeString(std.NativeString* self, sbyte* _Ptr)
    {
        *(uint*)((IntPtr)self + 24) = 15U;
        // Capacity and length must be set before AppendChars, which reads both.
        Module1.SetNativeStringLength(self, 0U);
        // The whole C string is appended, without its terminator; SetNativeStringLength adds a new
        // one.
        return Module1.AppendChars(self, _Ptr, Module1.GetCStringLength(_Ptr));
    }

    /// <summary>
    /// Appends _Count characters. A text that outgrows the capacity moves to a heap buffer whose
    /// capacity has its low four bits set, so it is at least 16.
    /// </summary>
    internal static unsafe std.NativeString* AppendChars(std.NativeString* self, sbyte* _Ptr, uint _Count)
    {
        // The old length is kept in a local, because FreeNativeString below resets the stored
        // length to 0.
        uint length = Module1.GetLength(self);
        // Growth is needed only when the new length is above the capacity; equal fits, because of
        // the extra terminator byte.
        if (*(uint*)((IntPtr)self + 24) < length + _Count)
        {
            // Setting the low four bits rounds up: 10 + 10 = 20 becomes 31, and a 32-byte buffer
            // is allocated.
            uint capacity = length + _Count | 15U;
            sbyte* buffer = (sbyte*)Module1.@new(capacity + 1U);
            // The old text is copied into the new buffer before the old storage is freed.
            Module1.memcpy(buffer, Module1.GetCString(self), length);
            // This frees an old heap buffer and makes the string inline, and the next stores then
            // point it at the new buffer.
            Module1.FreeNativeString(self);
            *(int*)((IntPtr)self + 4) = (int)buffer;
            *(uint*)((IntPtr)self + 24) = capacity;
        }
        // The new characters go right after the existing ones, then the length and terminator are
        // set.
        Module1.memcpy(Module1.GetCString(self) + length, _Ptr, _Count);
        Module1.SetNativeStringLength(self, length + _Count);
        return self;
    }

    /// <summary>
    /// Deep copy: self gets a buffer of its own.
    /// </summary>
    internal static unsafe std.NativeString* AssignNativeString(std.NativeString* self, std.NativeString* _Right)
    {
        // Without this guard, self-assignment would set the length to 0 and then append nothing,
        // leaving the string empty.
        if (self != _Right)
        {
            Module1.SetNativeStringLength(self, 0U);
            Module1.AppendChars(self, Module1.GetCString(_Right), Module1.GetLength(_Right));
        }
        return self;
    }

    /// <summary>
    /// Exchanges the buffer, length and capacity (offsets 4 to 27); the owner word at 0 stays.
    /// </summary>
    internal static unsafe void SwapNativeStrings(std.NativeString* self, std.NativeString* _Right)
    {
        // Six words are swapped, so inline text, which sits inside offsets 4 to 19, moves by value
        // along with the heap pointers.
        for (int offset = 4; offset < 28; offset += 4)
            Module1.SwapInt32((int*)((IntPtr)self + offset), (int*)((IntPtr)_Right + offset));
    }

    /// <summary>
    /// The destructor: a heap buffer is freed, and the string is left empty and inline.
    /// </summary>
    internal static unsafe void FreeNativeString(std.NativeString* self)
    {
        // A capacity of 16 or more means the text is on the heap and must be freed.
        if (16U <= *(uint*)((IntPtr)self + 24))
            Module1.delete(*(void**)((IntPtr)self + 4));
        *(uint*)((IntPtr)self + 24) = 15U;
        Module1.SetNativeStringLength(self, 0U);
    }

    /// <summary>
    /// The last _Ch at or before _Off, or npos.
    /// </summary>
    internal static unsafe uint FindLastOf(std.NativeString* self, sbyte _Ch, uint _Off)
    {
        // An empty string has no index to search from, so npos is returned at once.
        uint length = Module1.GetLength(self);
        if (length == 0U)
            return *Module1.StringNpos;
        // The start is clamped to the last index, so npos as _Off searches the whole string. In
        // "a/b/c", '/' from npos gives 3.
        for (uint index = _Off < length ? _Off : length - 1U; ; --index)
        {
            if (Module1.GetCString(self)[index] == _Ch)
                return index;
            // The index is unsigned, so the loop stops at 0 rather than decrementing past it.
            if (index == 0U)
                return *Module1.StringNpos;
        }
    }

    /// <summary>
    /// The first character from _Off on that is not _Ch, or npos.
    /// </summary>
    internal static unsafe uint FindFirstNotOf(std.NativeString* self, sbyte _Ch, uint _Off)
    {
        // An _Off at or past the length returns npos without reading. In "  ab", ' ' from 0 gives
        // 2.
        for (uint index = _Off; index < Module1.GetLength(self); ++index)
        {
            if (Module1.GetCString(self)[index] != _Ch)
                return index;
        }
        return *Module1.StringNpos;
    }

    /// <summary>
    /// The first _Ch from _Off on, or npos.
    /// </summary>
    internal static unsafe uint FindCharFrom(std.NativeString* self, sbyte _Ch, uint _Off)
    {
        // The length is read again on each pass, and an _Off at or past the end returns npos.
        for (uint index = _Off; index < Module1.GetLength(self); ++index)
        {
            if (Module1.GetCString(self)[index] == _Ch)
                return index;
        }
        return *Module1.StringNpos;
    }

    /// <summary>
    /// Cuts the string at _Off; an offset at or past the end leaves it as it is.
    /// </summary>
    internal static unsafe void EraseFrom(std.NativeString* self, uint _Off)
    {
        // Only shortening is done here; it rewrites the length and the terminator and keeps the
        // buffer.
        if (_Off < Module1.GetLength(self))
            Module1.SetNativeStringLength(self, _Off);
    }

    /// <summary>
    /// Marshals _Count characters to a System.String through the ANSI to UTF-16 conversion.
    /// </summary>
    internal static unsafe string awi(sbyte* _Ptr, uint _Count)
    {
        // The size counts wide characters including a terminator, which is why one is dropped when
        // the string is built.
        uint size = Module1.GetWideCharCount(_Ptr, _Count);
        char* buffer = (char*)Module1.@new(size * 2U);
        try
        {
            Module1.ConvertMultiByteToWide(buffer, size, _Ptr, _Count);
            // The string is built from size - 1 characters, without the terminator.
            return new string(buffer, 0, (int)size - 1);
        }
        finally
        {
            // The temporary buffer is freed even if the conversion or the string construction
            // throws.
            Module1.delete(buffer);
        }
    }

}

namespace std
{
    /// <summary>
    /// The 28 bytes hold an owner word at 0, the inline text or heap pointer at 4, the length at 20
    /// and the capacity at 24.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [UnsafeValueType]
    internal struct NativeString
    {
        /// <summary>
        /// Copy construction is a deep copy through AssignNativeString.
        /// </summary>
        [SpecialName]
        public static unsafe void CopyNativeString(std.NativeString* this_1, std.NativeString* _str) => Module1.AssignNativeString(this_1, _str);

        /// <summary>
        /// Destruction frees any heap text and leaves the string empty and inline.
        /// </summary>
        [SpecialName]
        public static unsafe void ReleaseNativeString(std.NativeString* this_1) => Module1.FreeNativeString(this_1);
    }

    /// <summary>
    /// A native sequence type whose copy goes through AssignNativeSequence.
    /// </summary>
    [Microsoft.VisualC.MiscellaneousBits(64)]
    [NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct NativeSequence
    {
        /// <summary>
        /// Copies _other into this_1 through AssignNativeSequence.
        /// </summary>
        [SpecialName]
        public static unsafe void CopyNativeSequence(std.NativeSequence* this_1, std.NativeSequence* _other) => Module1.AssignNativeSequence(this_1, _other);
    }
}

namespace msclr.interop
{
    /// <summary>
    /// Holds a flag shared by all contexts that says a marshal context is needed.
    /// </summary>
    internal class context_node_base
    {
        /// <summary>
        /// Static, so one value applies to all contexts, and it starts as true.
        /// </summary>
        public static bool _Needs_Context = true;
    }

    /// <summary>
    /// Gathers objects created while marshalling and disposes them when the context is disposed.
    /// </summary>
    internal class marshal_context : IDisposable
    {
        /// <summary>
        /// The list holds every object to clean up; those that are not IDisposable are kept but
        /// skipped at release.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        /// <summary>
        /// Disposes each IDisposable entry in list order; the list itself is not cleared.
        /// </summary>
        private void ReleaseResources()
        {
            foreach (object value in this._clean_up_list)
            {
                // Entries that do not implement IDisposable are skipped rather than raising an
                // error.
                IDisposable disposable = value as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }

        /// <summary>
        /// Releases the collected resources only when called with true, which is what the public
        /// Dispose passes.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool __flags)
        {
            if (__flags)
                this.ReleaseResources();
        }

        /// <summary>
        /// Releases the collected resources and then stops the runtime from finalizing this object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because the cleanup has already run.
            GC.SuppressFinalize(this);
        }
    }
}
