internal partial class Module1
{
    /// <summary>
    /// Only paths that pass IsFilePathReadOnly are checked; any other path returns false without
    /// asking the OS. Otherwise GetFileAttributesA is called on the path string at offset 0. Its
    /// failure value 0xFFFFFFFF (INVALID_FILE_ATTRIBUTES) means the path could not be found or
    /// read, so any other value counts as existing, and that includes folders.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FileExists(files.filepath* self)
    {
        if (!IsFilePathReadOnly(self))
        {
            return false;
        }
        uint attributes = GetFileAttributesA(GetCString((std.NativeString*)self));
        return attributes != uint.MaxValue;
    }

    /// <summary>
    /// Both the cannot-resolve and the duplicate-name errors begin with the file_path error part.
    /// Resetting either one only hands that part to ResetFilePathError.
    /// </summary>
    internal static unsafe void ResetCannotResolveFileError(files.error.cannot_resolve_file* self)
    {
        ResetFilePathError((files.error.file_path*)self);
    }

    internal static unsafe void ResetDuplicateNameError(files.error.duplicate_name* self)
    {
        ResetFilePathError((files.error.file_path*)self);
    }

    /// <summary>
    /// Cuts the string at its last '.' (46), so "report.txt" becomes "report" and "a.tar.gz"
    /// becomes "a.tar". A string with no dot is left unchanged.
    /// </summary>
    internal static unsafe void StripFileExtension(std.NativeString* _the_file_name)
    {
        // npos comes from the shared StringNpos value. It is both the search start, meaning the
        // whole string is searched from the end, and the not-found result.
        uint npos = *(uint*)StringNpos;
        uint dotIndex = FindLastOf(_the_file_name, 46, npos);
        if (dotIndex != npos)
        {
            EraseFrom(_the_file_name, dotIndex);
        }
    }

    /// <summary>
    /// A StringRef is a data pointer at offset 0 and a length at offset 4. It points at the
    /// caller's characters, so they must outlive it. This form takes the length as given, so the
    /// text need not end in a nul.
    /// </summary>
    internal static unsafe strings.StringRef* InitStringWithLength(strings.StringRef* self, sbyte* _reference, uint _length)
    {
        *(sbyte**)self = _reference;
        *(uint*)((byte*)self + 4) = _length;
        return self;
    }

    /// <summary>
    /// Here the length is measured with GetCStringLength, so _reference must be nul-terminated, and
    /// the terminator is not counted.
    /// </summary>
    internal static unsafe strings.StringRef* InitStringFromCString(strings.StringRef* self, sbyte* _reference)
    {
        *(sbyte**)self = _reference;
        *(uint*)((byte*)self + 4) = (uint)GetCStringLength(_reference);
        return self;
    }

    internal static unsafe sbyte* GetStringData(strings.StringRef* self)
    {
        return *(sbyte**)self;
    }

    internal static unsafe uint GetStringLength(strings.StringRef* self)
    {
        return *(uint*)((byte*)self + 4);
    }

    /// <summary>
    /// Orders by length first and compares bytes only when the lengths are equal. The unsigned
    /// difference cast to int gives the sign: lengths 3 and 5 give 0xFFFFFFFE, which is -2, so the
    /// shorter string sorts first. Two empty strings return 0 before CompareMemory is called, so
    /// their data pointers are never read.
    /// </summary>
    internal static unsafe int CompareStrings(strings.StringRef* _LeftString, strings.StringRef* _RightString)
    {
        int lengthDifference = (int)(GetStringLength(_LeftString) - GetStringLength(_RightString));
        if (lengthDifference != 0)
        {
            return lengthDifference;
        }
        if (GetStringLength(_LeftString) == 0u)
        {
            return 0;
        }
        return CompareMemory(GetStringData(_LeftString), GetStringData(_RightString), GetStringLength(_LeftString));
    }

    /// <summary>
    /// The swap is skipped when both pointers are the same address.
    /// </summary>
    internal static unsafe void SwapInts(int* _Left, int* _Right)
    {
        if (_Left != _Right)
        {
            int temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }

    internal static unsafe sbyte* FindLastChar(sbyte* _Str, int _Ch)
    {
        return ReverseFindChar(_Str, _Ch);
    }

    /// <summary>
    /// An _Aux_cont is one word holding the container it belongs to. SetContainerOwner fills it and
    /// GetContainerOwner reads it back.
    /// </summary>
    internal static unsafe std._Aux_cont* SetContainerOwner(std._Aux_cont* self, std._Container_base_aux* _Pcont)
    {
        *(std._Container_base_aux**)self = _Pcont;
        return self;
    }

    internal static unsafe std._Container_base_aux* GetContainerOwner(std._Aux_cont* self)
    {
        return *(std._Container_base_aux**)self;
    }

    /// <summary>
    /// An iterator's first word is its container's owner word, whose target is the container.
    /// </summary>
    internal static unsafe std._Container_base_aux* GetIteratorContainer(std._Iterator_base_aux* self)
    {
        return GetContainerOwner(*(std._Aux_cont**)self);
    }

    internal static unsafe std._Container_base_aux* ReturnContainerBase(std._Container_base_aux* self)
    {
        return self;
    }

    internal static unsafe void ResetContainerBase(std._Container_base_aux* self)
    {
    }

    /// <summary>
    /// Compares the iterators' first words, the owner words through which they reach their
    /// container. Two iterators are therefore equal here when they belong to the same container,
    /// not when they sit at the same element.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorsEqual(std._Iterator_base_aux* self, std._Iterator_base_aux* _Other)
    {
        return *(void**)self == *(void**)_Other;
    }

    /// <summary>
    /// A null first word means the iterator is attached to no container. The checked list and
    /// vector iterator methods below report such iterators through _invalid_parameter_noinfo.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IteratorHasTarget(std._Iterator_base_aux* self)
    {
        return *(void**)self != null;
    }

    /// <summary>
    /// Base File layout used throughout: a mode int at offset 8 and a 64-bit size at offset 16.
    /// Each file kind below places its own fields from offset 24.
    /// </summary>
    internal static unsafe int GetFileMode(files.File* self)
    {
        return *(int*)((byte*)self + 8);
    }

    internal static unsafe long GetFileSize(files.File* self)
    {
        return *(long*)((byte*)self + 16);
    }

    internal static unsafe void* AllocateMemory(memory.standard_memory* self, uint _size)
    {
        return @new(_size);
    }

    /// <summary>
    /// The size argument is ignored; only the block pointer reaches delete.
    /// </summary>
    internal static unsafe void FreeMemory(memory.standard_memory* self, void* _data_block, uint _size)
    {
        delete(_data_block);
    }

    internal static unsafe void InitializeStandardMemory(memory.standard_memory* self)
    {
    }

    internal static unsafe uint GetMaxAllocationSize(memory.standard_memory* self)
    {
        return 0u;
    }

    internal static unsafe uint GetMemoryUsage(memory.standard_memory* self)
    {
        return 0u;
    }

    /// <summary>
    /// basic_node layout: the previous link is at offset 4 and the next link at offset 8.
    /// </summary>
    internal static unsafe Container.basic_node* GetNextNode(Container.basic_node* self)
    {
        return *(Container.basic_node**)((byte*)self + 8);
    }

    internal static unsafe Container.basic_node* GetPrevNode(Container.basic_node* self)
    {
        return *(Container.basic_node**)((byte*)self + 4);
    }

    internal static unsafe void SetNextNode(Container.basic_node* self, Container.basic_node* _next_node)
    {
        *(Container.basic_node**)((byte*)self + 8) = _next_node;
    }

    internal static unsafe void SetPrevNode(Container.basic_node* self, Container.basic_node* _prev_node)
    {
        *(Container.basic_node**)((byte*)self + 4) = _prev_node;
    }

    /// <summary>
    /// Joins the two neighbours past this node, but leaves the node's own links as they were, so it
    /// still points at its old neighbours. A node linked only to itself, such as an empty sentinel,
    /// is unchanged.
    /// </summary>
    internal static unsafe void UnlinkNode(Container.basic_node* self)
    {
        SetNextNode(GetPrevNode(self), GetNextNode(self));
        SetPrevNode(GetNextNode(self), GetPrevNode(self));
    }

    /// <summary>
    /// The two neighbours must already be adjacent. The node's own links are set first, then the
    /// neighbours are pointed at it. With prev A and next B, afterwards A.next and B.prev are both
    /// the node. Passing the same node as both neighbours builds a two-node ring.
    /// </summary>
    internal static unsafe void LinkNodeBetween(Container.basic_node* self, Container.basic_node* _prev_node, Container.basic_node* _next_node)
    {
        SetPrevNode(self, _prev_node);
        SetNextNode(self, _next_node);
        SetNextNode(_prev_node, self);
        SetPrevNode(_next_node, self);
    }

    /// <summary>
    /// InterlockedExchangeAdd returns the value from before the add, so adding _add_value again
    /// gives the new value. The sum wraps modulo 2^32, as the stored counter does.
    /// </summary>
    internal static unsafe uint InterlockedAddAndGet(uint* _value, uint _add_value)
    {
        uint previous = (uint)InterlockedExchangeAdd((int*)_value, (int)_add_value);
        return previous + _add_value;
    }

    /// <summary>
    /// A reference_counter_ex is a single uint count at offset 0, which AddReference and
    /// ReleaseReference update atomically.
    /// </summary>
    internal static unsafe memory.reference_counter_ex* InitReferenceCounter(memory.reference_counter_ex* self, uint _reference_count)
    {
        *(uint*)self = _reference_count;
        return self;
    }

    internal static unsafe void ResetReferenceCounter(memory.reference_counter_ex* self)
    {
    }

    /// <summary>
    /// The new count returned by InterlockedAddAndGet is discarded.
    /// </summary>
    internal static unsafe void AddReference(memory.reference_counter_ex* self, uint _reference_count)
    {
        InterlockedAddAndGet((uint*)self, _reference_count);
    }

    /// <summary>
    /// Subtraction is done as an atomic add of the negated count: releasing 1 adds 0xFFFFFFFF,
    /// which wraps to count minus 1. Nothing here reacts when the count reaches zero.
    /// </summary>
    internal static unsafe void ReleaseReference(memory.reference_counter_ex* self, uint _reference_count)
    {
        InterlockedAddAndGet((uint*)self, (uint)(-(int)_reference_count));
    }

    internal static unsafe uint GetReferenceCount(memory.reference_counter_ex* self)
    {
        return *(uint*)self;
    }

    /// <summary>
    /// paged_memory_vector layout used here: page-table begin at 4, page-table end at 8, element
    /// size at 16 and reference counter at 20.
    /// </summary>
    internal static unsafe uint GetVectorSize(memory.paged_memory_vector* self)
    {
        return *(uint*)((byte*)self + 16);
    }

    internal static unsafe uint GetVectorRefCount(memory.paged_memory_vector* self)
    {
        return GetReferenceCount((memory.reference_counter_ex*)((byte*)self + 20));
    }

    /// <summary>
    /// The vector's counter is the reference_counter_ex embedded at offset 20. Each add or release
    /// moves it by exactly one.
    /// </summary>
    internal static unsafe void AddVectorReference(memory.paged_memory_vector* self)
    {
        AddReference((memory.reference_counter_ex*)((byte*)self + 20), 1u);
    }

    internal static unsafe void ReleaseVectorReference(memory.paged_memory_vector* self)
    {
        ReleaseReference((memory.reference_counter_ex*)((byte*)self + 20), 1u);
    }

    /// <summary>
    /// directory_iterator layout: the folder's filepath at 0; the WIN32_FIND_DATAA record at 60,
    /// with dwFileAttributes first and cFileName 44 bytes in, so at 104; the find handle at 380;
    /// the has-entry byte at 384; and a second flag byte at 385. IsAtEnd and HasCurrentEntry are
    /// exact opposites on the byte at 384.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsAtEnd(files.directory_iterator* self)
    {
        return *((byte*)self + 384) == 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasCurrentEntry(files.directory_iterator* self)
    {
        return *((byte*)self + 384) != 0;
    }

    /// <summary>
    /// Reads the byte at 385, which OpenDirectoryIterator clears to 0.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSecondaryFlagSet(files.directory_iterator* self)
    {
        return *((byte*)self + 385) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNotDirectory(files.directory_iterator* self)
    {
        return !IsDirectoryAttribute(self);
    }

    /// <summary>
    /// Tests bit 16, FILE_ATTRIBUTE_DIRECTORY, in the dwFileAttributes word of the current find
    /// record.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDirectoryAttribute(files.directory_iterator* self)
    {
        return (*(int*)((byte*)self + 60) & 16) != 0;
    }

    /// <summary>
    /// Returns self so that a step can be chained. The has-entry byte is updated inside
    /// MoveToNextEntry.
    /// </summary>
    internal static unsafe files.directory_iterator* AdvanceDirectoryIterator(files.directory_iterator* self)
    {
        MoveToNextEntry(self);
        return self;
    }

    /// <summary>
    /// shared_ifile keeps a 64-bit size at offset 8.
    /// </summary>
    internal static unsafe long GetSharedFileSize(files.shared_ifile* self)
    {
        return *(long*)((byte*)self + 8);
    }

    /// <summary>
    /// A files_collector is the HashMap list itself, so begin and end come straight from that list
    /// and are written into the caller's result.
    /// </summary>
    internal static unsafe std.HashMap.HashNode* GetCollectorBegin(files.files_collector* self, std.HashMap.HashNode* result)
    {
        GetListBegin((std.HashMap*)self, result);
        return result;
    }

    internal static unsafe std.HashMap.HashNode* GetCollectorEnd(files.files_collector* self, std.HashMap.HashNode* result)
    {
        GetListEnd((std.HashMap*)self, result);
        return result;
    }

    /// <summary>
    /// GetTickCount gives milliseconds since system start as a 32-bit value, which wraps to 0 after
    /// about 49.7 days.
    /// </summary>
    internal static uint GetSystemTickCount()
    {
        return GetTickCount();
    }

    /// <summary>
    /// cannot_open_file begins with the FileError part, and ResetFileError releases that part's
    /// message string.
    /// </summary>
    internal static unsafe void ResetCannotOpenFileError(files.error.cannot_open_file* self)
    {
        ResetFileError((files.error.FileError*)self);
    }

    /// <summary>
    /// Only the mode is copied. The size at offset 16 is set to 0 rather than copied, so the
    /// assigned file reports size 0 until something sets it.
    /// </summary>
    internal static unsafe files.File* AssignFileState(files.File* self, files.File* _other)
    {
        *(int*)((byte*)self + 8) = *(int*)((byte*)_other + 8);
        *(long*)((byte*)self + 16) = 0L;
        return self;
    }

    /// <summary>
    /// The two objects trade their mode and size fields. Every swap of the file kinds below starts
    /// with this base part.
    /// </summary>
    internal static unsafe void SwapFileBase(files.File* self, files.File* _other)
    {
        SwapInt32((int*)((byte*)self + 8), (int*)((byte*)_other + 8));
        SwapInt64((long*)((byte*)self + 16), (long*)((byte*)_other + 16));
    }

    /// <summary>
    /// Returns 0 whatever self holds; GetSharedFilePosition takes its value from here.
    /// </summary>
    internal static unsafe long GetDefaultFileOffset(files.File* self)
    {
        return 0L;
    }

    /// <summary>
    /// Swaps the three 28-byte strings at offsets 0, 28 and 56. AssignFileName below assigns the
    /// same three instead.
    /// </summary>
    internal static unsafe void SwapFileNames(files.file_name* self, files.file_name* _other)
    {
        SwapNativeStrings((std.NativeString*)self, (std.NativeString*)_other);
        SwapNativeStrings((std.NativeString*)((byte*)self + 28), (std.NativeString*)((byte*)_other + 28));
        SwapNativeStrings((std.NativeString*)((byte*)self + 56), (std.NativeString*)((byte*)_other + 56));
    }

    /// <summary>
    /// Assigns the full name at 0, the base name at 28 and the extension at 56 one by one, each
    /// being its own 28-byte NativeString.
    /// </summary>
    internal static unsafe files.file_name* AssignFileName(files.file_name* self, files.file_name* _other)
    {
        AssignNativeString((std.NativeString*)self, (std.NativeString*)_other);
        AssignNativeString((std.NativeString*)((byte*)self + 28), (std.NativeString*)((byte*)_other + 28));
        AssignNativeString((std.NativeString*)((byte*)self + 56), (std.NativeString*)((byte*)_other + 56));
        return self;
    }

    /// <summary>
    /// The full name at 0 is derived, so each setter stores its own part and then calls
    /// RebuildFileName. With base "report" and extension "txt", the full name becomes "report.txt".
    /// </summary>
    internal static unsafe void SetFileBaseName(files.file_name* self, std.NativeString* _file_name)
    {
        AssignNativeString((std.NativeString*)((byte*)self + 28), _file_name);
        RebuildFileName(self);
    }

    internal static unsafe void SetFileExtension(files.file_name* self, std.NativeString* _file_extension)
    {
        AssignNativeString((std.NativeString*)((byte*)self + 56), _file_extension);
        RebuildFileName(self);
    }

    /// <summary>
    /// The base becomes a copy of the current full name, not of a separate argument. Then the new
    /// extension is stored and the full name rebuilt. With full name "a.txt" and extension "bak",
    /// the base becomes "a.txt" and the full name "a.txt.bak".
    /// </summary>
    internal static unsafe void SetFileNameAndExtension(files.file_name* self, std.NativeString* _file_extension)
    {
        AssignNativeString((std.NativeString*)((byte*)self + 28), (std.NativeString*)self);
        AssignNativeString((std.NativeString*)((byte*)self + 56), _file_extension);
        RebuildFileName(self);
    }

    /// <summary>
    /// Rebuilds only when CompareNativeStrings reports a difference between the stored extension
    /// and the argument. An equal extension leaves all three strings untouched.
    /// </summary>
    internal static unsafe void UpdateExtensionIfChanged(files.file_name* self, std.NativeString* _file_extension)
    {
        if (CompareNativeStrings((std.NativeString*)((byte*)self + 56), _file_extension) != 0)
        {
            SetFileExtension(self, _file_extension);
        }
    }

    /// <summary>
    /// Runs the same test as UpdateExtensionIfChanged on the stored extension at 56. A difference,
    /// however, leads to SetFileNameAndExtension, so the current full name also becomes the base.
    /// </summary>
    internal static unsafe void UpdateNameIfChanged(files.file_name* self, std.NativeString* _file_extension)
    {
        if (CompareNativeStrings((std.NativeString*)((byte*)self + 56), _file_extension) != 0)
        {
            SetFileNameAndExtension(self, _file_extension);
        }
    }

    /// <summary>
    /// resource_file fields after the base part: a module handle at 24, a NativeString at 28, and
    /// two uints at 56 and 60. All are swapped field by field.
    /// </summary>
    internal static unsafe void SwapResourceFiles(files.resource_file* self, files.resource_file* _Other)
    {
        SwapFileBase((files.File*)self, (files.File*)_Other);
        SwapModuleHandles((HINSTANCE__**)((byte*)self + 24), (HINSTANCE__**)((byte*)_Other + 24));
        SwapNativeStrings((std.NativeString*)((byte*)self + 28), (std.NativeString*)((byte*)_Other + 28));
        SwapUInt32((uint*)((byte*)self + 56), (uint*)((byte*)_Other + 56));
        SwapUInt32((uint*)((byte*)self + 60), (uint*)((byte*)_Other + 60));
    }

    /// <summary>
    /// The data size is a 32-bit value at offset 96, widened to long, so it is never negative.
    /// </summary>
    internal static unsafe long GetResourceDataSize(files.resource_file* self)
    {
        return *(uint*)((byte*)self + 96);
    }

    /// <summary>
    /// hd_file holds a 60-byte filepath at 24 and, right after it, a pointer-sized handle at 84.
    /// Swapping moves both between the objects.
    /// </summary>
    internal static unsafe void SwapHdFiles(files.hd_file* self, files.hd_file* _other)
    {
        SwapFileBase((files.File*)self, (files.File*)_other);
        SwapFilePaths((files.filepath*)((byte*)self + 24), (files.filepath*)((byte*)_other + 24));
        SwapVoidPointers((void**)((byte*)self + 84), (void**)((byte*)_other + 84));
    }

    /// <summary>
    /// Only the pointers to the paged vectors are swapped, so each object takes over the other's
    /// vector without copying any pages.
    /// </summary>
    internal static unsafe void SwapMemoryFiles(files.memory_file* self, files.memory_file* _other)
    {
        SwapFileBase((files.File*)self, (files.File*)_other);
        SwapPagedMemoryVectorPointers((memory.paged_memory_vector**)((byte*)self + 24), (memory.paged_memory_vector**)((byte*)_other + 24));
    }

    /// <summary>
    /// Runs the vector's destructor, then frees the object itself only when bit 0 of _flags is set;
    /// with that bit clear, the memory stays with the caller. self is returned either way, and
    /// after a free it no longer points at live memory.
    /// </summary>
    internal static unsafe void* DestroyPagedVector(memory.paged_memory_vector* self, uint _flags)
    {
        DestroyPagedMemoryVector(self);
        if ((_flags & 1u) != 0u)
        {
            delete(self);
        }
        return (void*)self;
    }

    /// <summary>
    /// The memory file's size is the element size at offset 16 of its paged vector. The vector
    /// pointer at 24 is dereferenced, so it has to be set.
    /// </summary>
    internal static unsafe long GetMemoryFileSize(files.memory_file* self)
    {
        return GetVectorSize(*(memory.paged_memory_vector**)((byte*)self + 24));
    }

    /// <summary>
    /// mem_ref_file fields after the base part: a byte pointer at 24 and a 32-bit length at 28. The
    /// length is what GetMemRefFileSize reports.
    /// </summary>
    internal static unsafe void SwapMemRefFiles(files.mem_ref_file* self, files.mem_ref_file* _Other)
    {
        SwapFileBase((files.File*)self, (files.File*)_Other);
        SwapBytePointers((byte**)((byte*)self + 24), (byte**)((byte*)_Other + 24));
        SwapUInt32((uint*)((byte*)self + 28), (uint*)((byte*)_Other + 28));
    }

    internal static unsafe long GetMemRefFileSize(files.mem_ref_file* self)
    {
        return *(uint*)((byte*)self + 28);
    }

    /// <summary>
    /// Same layout as mem_ref_file: a byte pointer at 24 and a 32-bit length at 28, which
    /// GetConstMemRefFileSize widens to long.
    /// </summary>
    internal static unsafe void SwapConstMemRefFiles(files.const_mem_ref_file* self, files.const_mem_ref_file* _Other)
    {
        SwapFileBase((files.File*)self, (files.File*)_Other);
        SwapBytePointerValues((byte**)((byte*)self + 24), (byte**)((byte*)_Other + 24));
        SwapUInt32((uint*)((byte*)self + 28), (uint*)((byte*)_Other + 28));
    }

    internal static unsafe long GetConstMemRefFileSize(files.const_mem_ref_file* self)
    {
        return *(uint*)((byte*)self + 28);
    }

    /// <summary>
    /// sub_file fields: a pointer to another File at 24, and 64-bit values at 32 and 40. The value
    /// at 40 is what GetSubFileOffset reports.
    /// </summary>
    internal static unsafe void SwapSubFiles(files.sub_file* self, files.sub_file* _Other)
    {
        SwapFileBase((files.File*)self, (files.File*)_Other);
        SwapFileHandlePointers((files.File**)((byte*)self + 24), (files.File**)((byte*)_Other + 24));
        SwapInt64((long*)((byte*)self + 32), (long*)((byte*)_Other + 32));
        SwapInt64((long*)((byte*)self + 40), (long*)((byte*)_Other + 40));
    }

    internal static unsafe long GetSubFileOffset(files.sub_file* self)
    {
        return *(long*)((byte*)self + 40);
    }

    /// <summary>
    /// Skips any name starting with '.' (46), which covers the "." and ".." entries and every
    /// dot-named file. It also skips any entry with bit 2, FILE_ATTRIBUTE_HIDDEN, set.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDotOrHidden(files.directory_iterator* self)
    {
        if (*(sbyte*)((byte*)self + 104) == 46)
        {
            return true;
        }
        return (*(int*)((byte*)self + 60) & 2) != 0;
    }

    /// <summary>
    /// Same shape as sub_file, except that the pointer at 24 is a shared_ifile.
    /// </summary>
    internal static unsafe void SwapSharedFileAccess(files.shared_file_access* self, files.shared_file_access* _other)
    {
        SwapFileBase((files.File*)self, (files.File*)_other);
        SwapSharedFilePointers((files.shared_ifile**)((byte*)self + 24), (files.shared_ifile**)((byte*)_other + 24));
        SwapInt64((long*)((byte*)self + 32), (long*)((byte*)_other + 32));
        SwapInt64((long*)((byte*)self + 40), (long*)((byte*)_other + 40));
    }

    /// <summary>
    /// Adds the 64-bit value at 32 to the shared file's position. That position comes from
    /// GetDefaultFileOffset, which is 0, so the result equals the value at 32. The shared_ifile
    /// pointer at 24 is still dereferenced along the way.
    /// </summary>
    internal static unsafe long GetSharedFileAccessPosition(files.shared_file_access* self)
    {
        return GetSharedFilePosition(*(files.shared_ifile**)((byte*)self + 24)) + *(long*)((byte*)self + 32);
    }

    internal static unsafe long GetSharedFileAccessOffset(files.shared_file_access* self)
    {
        return *(long*)((byte*)self + 40);
    }

    /// <summary>
    /// Deletes the File that the handle holds, then sets the handle to null.
    /// </summary>
    internal static unsafe void ReleaseSharedFile(files.shared_ifile* self)
    {
        ReleaseSharedFileHandle((std.SharedFileHandle*)self);
    }

    internal static unsafe files.files_collector* InitFilesCollector(files.files_collector* self)
    {
        InitHashMap((std.HashMap*)self);
        return self;
    }

    /// <summary>
    /// Frees every stored path node, the head node and the owner word. The collector cannot be used
    /// again until InitFilesCollector runs.
    /// </summary>
    internal static unsafe void ClearFilesCollector(files.files_collector* self)
    {
        DestroyHashMap((std.HashMap*)self);
    }

    /// <summary>
    /// A folder is walked to three levels: its own files, its subfolders and theirs. A plain path
    /// is added unless it is already present.
    /// </summary>
    internal static unsafe void AddFilePath(files.files_collector* self, files.filepath* _file_path)
    {
        if (IsFilePathFolder(_file_path))
        {
            AddFolderFiles(self, _file_path, 3);
        }
        else
        {
            AddFileIfNotPresent(self, _file_path);
        }
    }

    /// <summary>
    /// The duplicate test is a linear scan over all stored paths, so adding n paths costs on the
    /// order of n squared comparisons.
    /// </summary>
    internal static unsafe void AddFileIfNotPresent(files.files_collector* self, files.filepath* _file_path)
    {
        if (!ContainsFilePath(self, _file_path))
        {
            InsertFilePath((std.HashMap*)self, _file_path);
        }
    }

    /// <summary>
    /// The filepath from a path: the path string at 0, the name after its last separator of either
    /// kind at 28, and the flags at 56 (1 read-only, 2 folder).
    /// </summary>
    internal static unsafe files.filepath* InitFilepath(files.filepath* self, sbyte* _path, int _flags)
    {
        // The later of the two last separators wins. A missing separator is null, which compares
        // below any real pointer, so when only one kind is present that one is chosen; for
        // C:\data/x.txt the name is "x.txt".
        sbyte* slash = FindLastChar(_path, 47);
        sbyte* backslash = FindLastChar(_path, 92);
        sbyte* separator = slash > backslash ? slash : backslash;
        InitNativeString((std.NativeString*)self, _path);
        // With no separator the name is the whole path, and a path ending in a separator gives an
        // empty name.
        InitNativeString((std.NativeString*)((byte*)self + 28), separator != null ? separator + 1 : _path);
        *(int*)((byte*)self + 56) = _flags;
        return self;
    }

    /// <summary>
    /// A deep copy: both strings are rebuilt from the other object's C strings and the flags are
    /// copied. Because the copy goes through C strings, each string ends at its first nul
    /// character.
    /// </summary>
    internal static unsafe files.filepath* ConstructFilePath(files.filepath* self, files.filepath* _other)
    {
        InitNativeString((std.NativeString*)self, GetCString((std.NativeString*)_other));
        InitNativeString((std.NativeString*)((byte*)self + 28), GetCString((std.NativeString*)((byte*)_other + 28)));
        *(int*)((byte*)self + 56) = *(int*)((byte*)_other + 56);
        return self;
    }

    /// <summary>
    /// Frees the path and name strings; the flags need no release.
    /// </summary>
    internal static unsafe void ReleaseFilepath(files.filepath* self)
    {
        FreeNativeString((std.NativeString*)self);
        FreeNativeString((std.NativeString*)((byte*)self + 28));
    }

    /// <summary>
    /// Copy-constructs the 60-byte elements from _First up to _Last at _Dest, and returns the end of
    /// the copies.
    /// </summary>
    internal static unsafe files.filepath* CopyFilepathsUninitialized(files.filepath* _First, files.filepath* _Last, files.filepath* _Dest, std.AllocatorHandle* _Al)
    {
        // _Al is not used. Each step moves both pointers on by the 60-byte filepath size, so
        // copying 3 elements returns _Dest plus 180 bytes. Equal _First and _Last copy nothing and
        // return _Dest.
        for (; _First != _Last; _First = (files.filepath*)((byte*)_First + 60))
        {
            ConstructFilePath(_Dest, _First);
            _Dest = (files.filepath*)((byte*)_Dest + 60);
        }
        return _Dest;
    }

    /// <summary>
    /// Element i is built at _First plus i*60 as a copy of _Val. A _Count of 0 builds nothing.
    /// </summary>
    internal static unsafe void FillFilepaths(files.filepath* _First, uint _Count, files.filepath* _Val, std.AllocatorHandle* _Al)
    {
        for (uint index = 0u; index < _Count; index++)
        {
            ConstructFilePath((files.filepath*)((byte*)_First + index * 60u), _Val);
        }
    }

    /// <summary>
    /// The full name at 0 is the base at 28, then a dot and the extension at 56 when there is one.
    /// </summary>
    internal static unsafe void RebuildFileName(files.file_name* self)
    {
        std.NativeString* baseName = (std.NativeString*)((byte*)self + 28);
        std.NativeString* extension = (std.NativeString*)((byte*)self + 56);
        // Erasing from 0 empties the full name, so the rebuild starts from nothing.
        EraseFrom((std.NativeString*)self, 0u);
        AppendChars((std.NativeString*)self, GetCString(baseName), GetLength(baseName));
        // An empty extension adds no dot, so base "README" gives "README", not "README.".
        if (!IsEmpty(extension))
        {
            sbyte dot = 46;
            AppendChars((std.NativeString*)self, &dot, 1u);
            AppendChars((std.NativeString*)self, GetCString(extension), GetLength(extension));
        }
    }

    /// <summary>
    /// Walks the folder with the directory iterator and adds its files, skipping '.'-names and
    /// hidden entries. _depth is how many folder levels are read: 1 reads the folder's own files,
    /// and each level more also reads the subfolders, one level less deep. AddFilePath passes 3.
    /// </summary>
    internal static unsafe void AddFolderFiles(files.files_collector* self, files.filepath* _folder, int _depth)
    {
        files.directory_iterator iterator;
        OpenDirectoryIterator(&iterator, _folder);
        // The entry name is read in place from cFileName inside the iterator's find record, so it
        // changes each time the iterator advances.
        sbyte* name = (sbyte*)((byte*)&iterator + 104);
        sbyte separator = 47;
        while (HasCurrentEntry(&iterator))
        {
            if (!IsDotOrHidden(&iterator))
            {
                std.NativeString path;
                // The entry path is the folder path, then '/', then the entry name. A folder given
                // with backslashes still gets '/' joined on.
                InitNativeString(&path, GetCString((std.NativeString*)_folder));
                AppendChars(&path, &separator, 1u);
                AppendChars(&path, name, GetCStringLength(name));
                files.filepath entry;
                // Flags: attribute bit 1 (FILE_ATTRIBUTE_READONLY) becomes filepath flag 1, and a
                // directory adds flag 2, so a read-only folder gets 3.
                InitFilepath(&entry, GetCString(&path), (*(int*)((byte*)&iterator + 60) & 1) | (IsDirectoryAttribute(&iterator) ? 2 : 0));
                FreeNativeString(&path);
                // Files are added at every level, but folders are entered only while _depth is
                // above 1, so at depth 1 subfolders are skipped. Each recursion opens its own
                // iterator and find handle.
                if (IsFilePathFile(&entry))
                {
                    AddFileIfNotPresent(self, &entry);
                }
                else if (_depth > 1)
                {
                    AddFolderFiles(self, &entry, _depth - 1);
                }
                // The entry is released only after any recursion, because the recursive call works
                // with this entry's path.
                ReleaseFilepath(&entry);
            }
            AdvanceDirectoryIterator(&iterator);
        }
        // Closes the find handle only when it is valid, and frees the iterator's copy of the
        // folder path.
        CloseDirectoryIterator(&iterator);
    }

    /// <summary>
    /// Opens the folder: its filepath at 0, the first entry in the WIN32_FIND_DATAA at 60 through
    /// the find handle at 380, and the has-entry byte at 384.
    /// </summary>
    internal static unsafe files.directory_iterator* OpenDirectoryIterator(files.directory_iterator* self, files.filepath* _folder)
    {
        // The iterator keeps its own copy of the folder path at offset 0, which
        // CloseDirectoryIterator releases.
        ConstructFilePath((files.filepath*)self, _folder);
        std.NativeString pattern;
        InitNativeString(&pattern, GetCString((std.NativeString*)_folder));
        sbyte* mask = stackalloc sbyte[] { 47, 42 };
        // FindFirstFileA then fills the find record at 60 with the first entry on success and
        // stores its handle at 380.
        AppendChars(&pattern, mask, 2u);
        *(void**)((byte*)self + 380) = FindFirstFileA(GetCString(&pattern), (byte*)self + 60);
        // INVALID_HANDLE_VALUE is -1, so a failed search, for example on a missing folder, starts
        // with no current entry and the walk loop in AddFolderFiles does not run.
        FreeNativeString(&pattern);
        *((byte*)self + 384) = (byte)(*(int*)((byte*)self + 380) != -1 ? 1 : 0);
        *((byte*)self + 385) = 0;
        return self;
    }

    /// <summary>
    /// FindNextFileA returns nonzero when it filled the record with the next entry, and zero when
    /// there are no more entries or it failed. Either zero case ends the walk.
    /// </summary>
    internal static unsafe void MoveToNextEntry(files.directory_iterator* self)
    {
        *((byte*)self + 384) = (byte)(FindNextFileA(*(void**)((byte*)self + 380), (byte*)self + 60) != 0 ? 1 : 0);
    }

    internal static unsafe void CloseDirectoryIterator(files.directory_iterator* self)
    {
        // FindClose runs only on a handle that FindFirstFileA actually opened.
        if (*(int*)((byte*)self + 380) != -1)
        {
            FindClose(*(void**)((byte*)self + 380));
        }
        ReleaseFilepath((files.filepath*)self);
    }

    /// <summary>
    /// The owner word at 0 of a list or vector: an aux word from the allocator at 4 that points back
    /// at the container, so that its iterators find it.
    /// </summary>
    internal static unsafe void InitContainerOwner(std._Container_base_aux* self)
    {
        std._Aux_cont* owner = AllocateAuxContainer((std.AuxAllocator*)((byte*)self + 4), 1u);
        SetContainerOwner(owner, self);
        *(std._Aux_cont**)self = owner;
    }

    /// <summary>
    /// The list's constructor: the owner word, and a head node at 20 linked to itself.
    /// </summary>
    internal static unsafe std.HashMap* InitHashMap(std.HashMap* self)
    {
        // HashMap layout used here: owner word at 0, node allocator at 8, link constructor at 12,
        // path allocator handle at 16, head pointer at 20 and count at 24.
        InitContainerOwner((std._Container_base_aux*)self);
        std.HashTreeNode._Node* head = AllocateNodes((std.HashTreeAllocator*)((byte*)self + 8), 1u);
        // Both head links are built pointing at the head itself, so an empty list's begin equals
        // its end, and the count at 24 starts at 0.
        ConstructNode((std.HashTreeBase*)((byte*)self + 12), GetNodePointer(head), &head);
        ConstructNode((std.HashTreeBase*)((byte*)self + 12), GetNodeNextPointer(head), &head);
        *(std.HashTreeNode._Node**)((byte*)self + 20) = head;
        *(uint*)((byte*)self + 24) = 0u;
        return self;
    }

    internal static unsafe void DestroyHashMap(std.HashMap* self)
    {
        // The nodes and the head go first. Then the base parts release the owner word through
        // DestroyLkNode, DestroyLmNode, DestroyHashTreeNode and finally DestroyLnNode.
        ClearHashContainer(self);
        DestroyLkNode((std.LkNode*)self);
    }

    /// <summary>
    /// The base part's destructor: releases the owner word.
    /// </summary>
    internal static unsafe void DestroyLnNode(std.LnNode* self)
    {
        DeallocateAuxCont((std.AuxAllocator*)((byte*)self + 4), *(std._Aux_cont**)self, 1u);
        *(std._Aux_cont**)self = null;
    }

    /// <summary>
    /// Appends a copy of the path before the head (next at 0, prev at 4) and counts it.
    /// </summary>
    internal static unsafe void InsertFilePath(std.HashMap* self, files.filepath* _file_path)
    {
        // With head H and last node L, the new node N gets next H and prev L, then H.prev and
        // L.next become N. On an empty list L is H, so both of H's links end up at N.
        std.HashTreeNode._Node* head = *(std.HashTreeNode._Node**)((byte*)self + 20);
        std.HashTreeNode._Node* last = *GetNodeNextPointer(head);
        std.HashTreeNode._Node* node = AllocateNodes((std.HashTreeAllocator*)((byte*)self + 8), 1u);
        ConstructNode((std.HashTreeBase*)((byte*)self + 12), GetNodePointer(node), &head);
        ConstructNode((std.HashTreeBase*)((byte*)self + 12), GetNodeNextPointer(node), &last);
        SetFilePathAt((std.AllocatorHandle*)((byte*)self + 16), GetFilePathAt(node), _file_path);
        *GetNodeNextPointer(head) = node;
        *GetNodePointer(last) = node;
        *(uint*)((byte*)self + 24) = *(uint*)((byte*)self + 24) + 1u;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ContainsFilePath(files.files_collector* self, files.filepath* _file_path)
    {
        // Walks from begin to end and stops at the first stored path whose string at offset 0
        // compares equal. Only the path string is compared, not the name or the flags.
        std.HashMap.HashNode position;
        std.HashMap.HashNode end;
        GetCollectorBegin(self, &position);
        GetCollectorEnd(self, &end);
        while (HashIteratorsDiffer((std.HashMap.HashIterator*)&position, (std.HashMap.HashIterator*)&end))
        {
            if (CompareNativeStrings((std.NativeString*)GetIteratorFilePath((std.HashMap.HashIterator*)&position), (std.NativeString*)_file_path) == 0)
            {
                return true;
            }
            AdvanceHashIterator((std.HashMap.HashIterator*)&position);
        }
        return false;
    }

    internal static unsafe void ResetFileError(files.error.FileError* self)
    {
        // The message string sits at offset 4, as in err.exception.
        FreeNativeString((std.NativeString*)((byte*)self + 4));
    }

    /// <summary>
    /// Frees the message NativeString at offset 4 of the runtime_error, the same place
    /// ResetFileError uses.
    /// </summary>
    internal static unsafe void bvx(err.runtime_error* self)
    {
        FreeNativeString((std.NativeString*)((byte*)self + 4));
    }

    /// <summary>
    /// The page table: the page pointers from the one at 4 up to the one at 8. Each page is freed,
    /// then the table.
    /// </summary>
    internal static unsafe void DestroyPagedMemoryVector(memory.paged_memory_vector* self)
    {
        // Deletes each page pointer from the table start at 4 up to the table end at 8, then the
        // table array itself; an empty table deletes only the table. Both ends are set to null
        // afterwards.
        for (void** page = *(void***)((byte*)self + 4); page != *(void***)((byte*)self + 8); page++)
        {
            delete(*page);
        }
        delete(*(void**)((byte*)self + 4));
        *(void**)((byte*)self + 4) = null;
        *(void**)((byte*)self + 8) = null;
    }

    /// <summary>
    /// The position goes through GetDefaultFileOffset, which returns 0 for any file.
    /// </summary>
    internal static unsafe long GetSharedFilePosition(files.shared_ifile* self)
    {
        return GetDefaultFileOffset(GetSharedIfileFile((std.SharedFileHandle*)self));
    }

    /// <summary>
    /// The File is deleted first, then the handle is cleared so that it no longer refers to the
    /// freed object.
    /// </summary>
    internal static unsafe void ReleaseSharedFileHandle(std.SharedFileHandle* self)
    {
        delete(GetSharedIfileFile(self));
        SetSharedIfileFile(self, null);
    }

    /// <summary>
    /// An empty NodeContainer2 is its own sentinel node, with its previous and next links both
    /// pointing at itself.
    /// </summary>
    internal static unsafe Container.NodeContainer2* InitNodeContainer(Container.NodeContainer2* self)
    {
        InitBasicNode((Container.basic_node*)self, (Container.basic_node*)self, (Container.basic_node*)self);
        return self;
    }

    /// <summary>
    /// The attribute list's form: the sentinel head sits at offset 8 and points to itself.
    /// </summary>
    internal static unsafe Container.NodeContainer* InitNodeContainer(Container.NodeContainer* self)
    {
        Container.NodeContainer.item_node* head = (Container.NodeContainer.item_node*)((byte*)self + 8);
        SetPrevNode(head, head);
        SetNextNode(head, head);
        return self;
    }

    /// <summary>
    /// Empty means the sentinel's next link leads back to the sentinel.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsNodeContainerEmpty(Container.NodeContainer* self)
    {
        return GetNextNode((Container.NodeContainer.item_node*)((byte*)self + 8)) == (Container.NodeContainer.item_node*)((byte*)self + 8);
    }

    internal static unsafe Container.basic_node* InitBasicNode(Container.basic_node* self, Container.basic_node* _prev_node, Container.basic_node* _next_node)
    {
        SetPrevNode(self, _prev_node);
        SetNextNode(self, _next_node);
        return self;
    }

    /// <summary>
    /// Begin is the sentinel's next node and end is the sentinel itself, so on an empty container
    /// both are the sentinel.
    /// </summary>
    internal static unsafe Container.NodeContainer2.node_iterator* GetBeginIterator(Container.NodeContainer2* self, Container.NodeContainer2.node_iterator* result)
    {
        SetIteratorNode(result, GetNextNode((Container.basic_node*)self));
        return result;
    }

    internal static unsafe Container.NodeContainer2.node_iterator* GetEndIterator(Container.NodeContainer2* self, Container.NodeContainer2.node_iterator* result)
    {
        SetIteratorNode(result, (Container.basic_node*)self);
        return result;
    }

    /// <summary>
    /// MemoryBlock layout used here: reference counter at 4, index range start at 8, range end at
    /// 12 and element storage at 16.
    /// </summary>
    internal static unsafe void AddIndexedReference(memory.MemoryBlock* self, uint _iReferenceCount)
    {
        AddReference((memory.reference_counter_ex*)((byte*)self + 4), _iReferenceCount);
    }

    /// <summary>
    /// The range is half-open: with start 10 and end 20, index 10 is inside and 20 is not. A start
    /// equal to the end holds no index.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsIndexInRange(memory.MemoryBlock* self, uint _iIndex)
    {
        return _iIndex >= *(uint*)((byte*)self + 8) && _iIndex < *(uint*)((byte*)self + 12);
    }

    internal static unsafe uint GetRangeStart(memory.MemoryBlock* self)
    {
        return *(uint*)((byte*)self + 8);
    }

    internal static unsafe uint GetRangeEnd(memory.MemoryBlock* self)
    {
        return *(uint*)((byte*)self + 12);
    }

    internal static unsafe uint GetRangeElementCount(memory.MemoryBlock* self)
    {
        return GetElementStorageCount((memory.ElementStorage*)((byte*)self + 16));
    }

    /// <summary>
    /// Returns the address of the inline element pointer array, which sits 12 bytes into the
    /// storage at 16, so at offset 28 of the block.
    /// </summary>
    internal static unsafe sbyte** GetRangeElementsPointer(memory.MemoryBlock* self)
    {
        return GetElementStorageElements((memory.ElementStorage*)((byte*)self + 16));
    }

    internal static unsafe uint GetBlockStartIndex(memory.ElementBlock* self)
    {
        return *(uint*)((byte*)self + 4);
    }

    internal static unsafe uint GetBlockEndIndex(memory.ElementBlock* self)
    {
        return *(uint*)((byte*)self + 8);
    }

    /// <summary>
    /// Element pointers are 4 bytes each, starting at offset 16, so index 3 is read from offset 28.
    /// The index is used as given.
    /// </summary>
    internal static unsafe sbyte* GetBlockElementAt(memory.ElementBlock* self, uint _index)
    {
        return *(sbyte**)((byte*)self + 16 + _index * 4u);
    }

    internal static unsafe memory.ElementHandle* SetElementHandle(memory.ElementHandle* self, memory.MemoryBlock* _element_pointer)
    {
        *(memory.MemoryBlock**)self = _element_pointer;
        return self;
    }

    /// <summary>
    /// Drops one reference on the block when the handle holds one; a null handle does nothing. The
    /// handle still points at the block afterwards.
    /// </summary>
    internal static unsafe void ReleaseElementHandle(memory.ElementHandle* self)
    {
        memory.MemoryBlock* block = *(memory.MemoryBlock**)self;
        if (block != null)
        {
            ReleaseIndexedReference(block, 1u);
        }
    }

    /// <summary>
    /// Reads the MemoryBlock pointer stored at offset 12 of the node the iterator is on.
    /// GetIteratorTarget reads the same field.
    /// </summary>
    internal static unsafe memory.MemoryBlock* GetIteratorElement(Container.NodeContainer2.node_iterator* self)
    {
        return GetIhNode(*(Container.IhNode**)self);
    }

    internal static unsafe memory.MemoryBlock* GetIteratorTarget(Container.NodeContainer2.node_iterator* self)
    {
        return GetIhNodeCopy(*(Container.IhNode**)self);
    }

    /// <summary>
    /// Follows the next link at offset 8 of the current node. From the last node this reaches the
    /// sentinel, which is the end iterator.
    /// </summary>
    internal static unsafe Container.NodeContainer2.node_iterator* AdvanceNodeIterator(Container.NodeContainer2.node_iterator* self)
    {
        *(Container.basic_node**)self = GetNextNode(*(Container.basic_node**)self);
        return self;
    }

    /// <summary>
    /// Two iterators differ when their node pointers differ.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool NodeIteratorsDiffer(Container.NodeContainer2.node_iterator* self, Container.NodeContainer2.node_iterator* _other)
    {
        return *(void**)self != *(void**)_other;
    }

    internal static unsafe std.SharedFileHandle* SetSharedIfileFile(std.SharedFileHandle* self, files.File* _Ptr)
    {
        *(files.File**)self = _Ptr;
        return self;
    }

    internal static unsafe files.File* GetSharedIfileFile(std.SharedFileHandle* self)
    {
        return ReadSharedIfileFile(self);
    }

    /// <summary>
    /// Begin is the head's next link at offset 0, wrapped in an iterator attached to this list.
    /// </summary>
    internal static unsafe std.HashMap.HashNode* GetListBegin(std.HashMap* self, std.HashMap.HashNode* result)
    {
        std.HashTreeNode._Node* head = *(std.HashTreeNode._Node**)((byte*)self + 20);
        InitListIterator(result, *(std.HashTreeNode._Node**)GetNodePointer(head), self);
        return result;
    }

    /// <summary>
    /// The iterator must be attached to a container, and its node at offset 4 must not be the head,
    /// because the head is the end position and holds no path. Either failure is reported through
    /// _invalid_parameter_noinfo.
    /// </summary>
    internal static unsafe files.filepath* GetIteratorFilePath(std.HashMap.HashIterator* self)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        std.HashTreeNode._Node* node = *(std.HashTreeNode._Node**)((byte*)self + 4);
        if (node == *(std.HashTreeNode._Node**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)self) + 20))
        {
            _invalid_parameter_noinfo();
        }
        return GetFilePathAt(node);
    }

    /// <summary>
    /// Makes the same two checks as GetIteratorFilePath, so stepping past the end is reported. The
    /// step then follows the node's next link at offset 0.
    /// </summary>
    internal static unsafe std.HashMap.HashIterator* AdvanceHashIterator(std.HashMap.HashIterator* self)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        std.HashTreeNode._Node* node = *(std.HashTreeNode._Node**)((byte*)self + 4);
        if (node == *(std.HashTreeNode._Node**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)self) + 20))
        {
            _invalid_parameter_noinfo();
        }
        *(std.HashTreeNode._Node**)((byte*)self + 4) = *(std.HashTreeNode._Node**)GetNodePointer(node);
        return self;
    }

    /// <summary>
    /// Defined as not equal, so it inherits the checks in HashIteratorsEqual.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HashIteratorsDiffer(std.HashMap.HashIterator* self, std.HashMap.HashIterator* _Right)
    {
        return !HashIteratorsEqual(self, _Right);
    }

    /// <summary>
    /// FileVector layout: owner word at 0, allocator at 8, first element at 12, end of used
    /// elements at 16 and end of storage at 20. Begin wraps the pointer at 12, end the pointer at
    /// 16.
    /// </summary>
    internal static unsafe std.FileVectorCursor* GetVectorBegin(std.FileVector* self, std.FileVectorCursor* result)
    {
        InitVectorCursor(result, *(files.filepath**)((byte*)self + 12), (std._Container_base_aux*)self);
        return result;
    }

    internal static unsafe std.FileVectorCursor* GetVectorEnd(std.FileVector* self, std.FileVectorCursor* result)
    {
        InitVectorCursor(result, *(files.filepath**)((byte*)self + 16), (std._Container_base_aux*)self);
        return result;
    }

    /// <summary>
    /// Valid positions run from the first element up to, but not including, the used end at offset
    /// 16. The end position is reported through _invalid_parameter_noinfo.
    /// </summary>
    internal static unsafe files.filepath* GetVectorIteratorValue(std.ChunkIteratorHandle* self)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        files.filepath* current = *(files.filepath**)((byte*)self + 4);
        if (current >= *(files.filepath**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)self) + 16))
        {
            _invalid_parameter_noinfo();
        }
        return current;
    }

    /// <summary>
    /// After the same checks as GetVectorIteratorValue, the position moves one 60-byte filepath
    /// forward. It may reach the end position but cannot start from it.
    /// </summary>
    internal static unsafe std.ChunkIteratorHandle* AdvanceVectorIterator(std.ChunkIteratorHandle* self)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self))
        {
            _invalid_parameter_noinfo();
        }
        files.filepath* current = *(files.filepath**)((byte*)self + 4);
        if (current >= *(files.filepath**)((byte*)GetIteratorContainer((std._Iterator_base_aux*)self) + 16))
        {
            _invalid_parameter_noinfo();
        }
        *(files.filepath**)((byte*)self + 4) = (files.filepath*)((byte*)current + 60);
        return self;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VectorIteratorsDiffer(std.ChunkIteratorHandle* self, std.ChunkIteratorHandle* _Right)
    {
        return !VectorIteratorsEqual(self, _Right);
    }

    /// <summary>
    /// The base-part destructors chain down to DestroyLnNode, which frees the owner word;
    /// DestroyLlNode reaches it directly.
    /// </summary>
    internal static unsafe void DestroyLkNode(std.LkNode* self)
    {
        DestroyLmNode((std.LmNode*)self);
    }

    internal static unsafe void DestroyLlNode(std.LlNode* self)
    {
        DestroyLnNode((std.LnNode*)self);
    }

    internal static unsafe void DestroyLmNode(std.LmNode* self)
    {
        DestroyHashTreeNode((std.HashTreeNode*)self);
    }

    internal static unsafe void DestroyHashTreeNode(std.HashTreeNode* self)
    {
        DestroyLnNode((std.LnNode*)self);
    }

    /// <summary>
    /// The counterpart of AddIndexedReference, working on the same counter at offset 4.
    /// </summary>
    internal static unsafe void ReleaseIndexedReference(memory.MemoryBlock* self, uint _iReferenceCount)
    {
        ReleaseReference((memory.reference_counter_ex*)((byte*)self + 4), _iReferenceCount);
    }

    /// <summary>
    /// ElementStorage keeps its count at offset 8 and its element pointers inline from offset 12.
    /// </summary>
    internal static unsafe uint GetElementStorageCount(memory.ElementStorage* self)
    {
        return *(uint*)((byte*)self + 8);
    }

    /// <summary>
    /// Returns the address of the inline array, not a stored pointer.
    /// </summary>
    internal static unsafe sbyte** GetElementStorageElements(memory.ElementStorage* self)
    {
        return (sbyte**)((byte*)self + 12);
    }

    internal static unsafe void SwapElementHandles(memory.ElementHandle* self, memory.ElementHandle* _other)
    {
        SwapMemoryBlockPointers((memory.MemoryBlock**)self, (memory.MemoryBlock**)_other);
    }

    internal static unsafe Container.NodeContainer2.node_iterator* SetIteratorNode(Container.NodeContainer2.node_iterator* self, Container.basic_node* _the_node)
    {
        *(Container.basic_node**)self = _the_node;
        return self;
    }

    internal static unsafe files.File* ReadSharedIfileFile(std.SharedFileHandle* self)
    {
        return *(files.File**)self;
    }

    /// <summary>
    /// Frees all list nodes first, then destroys the head's two link fields, frees the head node
    /// and sets the head pointer at 20 to null. The list needs InitHashMap again before it can be
    /// used.
    /// </summary>
    internal static unsafe void ClearHashContainer(std.HashMap* self)
    {
        ClearHashNodes(self);
        std.HashTreeNode._Node* head = *(std.HashTreeNode._Node**)((byte*)self + 20);
        DestroyNode((std.HashTreeBase*)((byte*)self + 12), (std.HashTreeNode._Node**)GetNodePointer(head));
        DestroyNode((std.HashTreeBase*)((byte*)self + 12), (std.HashTreeNode._Node**)GetNodeNextPointer(head));
        FreeNodes((std.HashTreeAllocator*)((byte*)self + 8), head, 1u);
        *(std.HashTreeNode._Node**)((byte*)self + 20) = null;
    }

    internal static unsafe std.AllocatorHandle* GetAllocatorRef(std.AllocatorHandle* self)
    {
        return self;
    }

    /// <summary>
    /// Copies nothing and returns self, so allocator assignment leaves both sides as they were.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.AllocatorHandle* AssignAllocator(std.AllocatorHandle* self, std.AllocatorHandle* _other)
    {
        return self;
    }

    /// <summary>
    /// Comparing iterators from different containers, or one attached to no container, is reported
    /// through _invalid_parameter_noinfo. Otherwise equality is decided by the node pointer at
    /// offset 4.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HashIteratorsEqual(std.HashMap.HashIterator* self, std.HashMap.HashIterator* _Right)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self) || !IteratorsEqual((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return *(void**)((byte*)self + 4) == *(void**)((byte*)_Right + 4);
    }

    internal static unsafe uint GetVectorCount(std.FileVector* self)
    {
        byte* first = *(byte**)((byte*)self + 12);
        if (first == null)
        {
            return 0u;
        }
        // Measures from the first element to the pointer at offset 16, the end of the elements in
        // use. Each filepath takes 60 bytes, so 300 bytes give 5. A vector with no storage reports 0.
        return (uint)((*(byte**)((byte*)self + 16) - first) / 60);
    }

    internal static unsafe uint GetVectorCapacity(std.FileVector* self)
    {
        // Measures from the first element to the pointer at offset 20, which ReserveVector sets to
        // the end of the whole allocation, so right after ReserveVector it gives the room reserved.
        return (uint)((*(byte**)((byte*)self + 20) - *(byte**)((byte*)self + 12)) / 60);
    }

    /// <summary>
    /// All three pointers are cleared first, so a request of 0 leaves an empty vector with no
    /// storage and returns false, telling the caller that nothing was allocated.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ReserveVector(std.FileVector* self, uint _Capacity)
    {
        *(files.filepath**)((byte*)self + 12) = null;
        *(files.filepath**)((byte*)self + 16) = null;
        *(files.filepath**)((byte*)self + 20) = null;
        if (_Capacity == 0u)
        {
            return false;
        }
        // A request above GetVectorMaxSize goes to ThrowLengthError instead of
        // allocating.
        if (GetVectorMaxSize(self) < _Capacity)
        {
            ThrowLengthError();
        }
        else
        {
            // On success first and last both sit at the start, and the storage end is first plus
            // _Capacity*60; reserving 5 elements takes 300 bytes and puts the storage end 300
            // bytes in.
            files.filepath* first = AllocateFilepaths((std.AllocatorHandle*)((byte*)self + 8), _Capacity);
            *(files.filepath**)((byte*)self + 12) = first;
            *(files.filepath**)((byte*)self + 16) = first;
            *(files.filepath**)((byte*)self + 20) = (files.filepath*)((byte*)first + _Capacity * 60u);
        }
        return true;
    }

    /// <summary>
    /// The sized constructor: the owner word, then _Count copies of _Val.
    /// </summary>
    internal static unsafe std.FileVector* InitFileVector(std.FileVector* self, uint _Count, files.filepath* _Val)
    {
        // A _Count of 0 makes ReserveVector return false, so the vector stays empty with null
        // pointers. Otherwise the used end moves to just past the _Count copies.
        InitContainerOwner((std._Container_base_aux*)self);
        if (ReserveVector(self, _Count))
        {
            *(files.filepath**)((byte*)self + 16) = FillVectorRange(self, *(files.filepath**)((byte*)self + 12), _Count, _Val);
        }
        return self;
    }

    /// <summary>
    /// Destroys the elements in use, then frees the storage using the capacity worked out from the
    /// storage end; a vector with no storage skips both steps. All three pointers end up null, so a
    /// second call does nothing.
    /// </summary>
    internal static unsafe void FreeVectorStorage(std.FileVector* self)
    {
        files.filepath* first = *(files.filepath**)((byte*)self + 12);
        if (first != null)
        {
            DestroyVectorRange(self, first, *(files.filepath**)((byte*)self + 16));
            DeallocateFilepaths((std.AllocatorHandle*)((byte*)self + 8), first, (uint)((*(byte**)((byte*)self + 20) - (byte*)first) / 60));
        }
        *(files.filepath**)((byte*)self + 12) = null;
        *(files.filepath**)((byte*)self + 16) = null;
        *(files.filepath**)((byte*)self + 20) = null;
    }

    /// <summary>
    /// Returns the end of the filled range, which is _Ptr plus _Count*60 bytes.
    /// </summary>
    internal static unsafe files.filepath* FillVectorRange(std.FileVector* self, files.filepath* _Ptr, uint _Count, files.filepath* _Val)
    {
        FillFilepaths(_Ptr, _Count, _Val, (std.AllocatorHandle*)((byte*)self + 8));
        return (files.filepath*)((byte*)_Ptr + _Count * 60u);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VectorIteratorsEqual(std.ChunkIteratorHandle* self, std.ChunkIteratorHandle* _Right)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self) || !IteratorsEqual((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return *(void**)((byte*)self + 4) == *(void**)((byte*)_Right + 4);
    }

    internal static unsafe std.FileVectorCursor* InitVectorCursor(std.FileVectorCursor* self, files.filepath* _Ptr, std._Container_base_aux* _Pvector)
    {
        InitVectorIteratorAt((std.ChunkIteratorHandle*)self, _Ptr, _Pvector);
        return self;
    }

    internal static unsafe memory.MemoryBlock* GetIhNode(Container.IhNode* self)
    {
        return GetReferencedBlock((std.HashTreeNodeRef*)((byte*)self + 12));
    }

    internal static unsafe memory.MemoryBlock* GetIhNodeCopy(Container.IhNode* self)
    {
        return GetReferencedBlock((std.HashTreeNodeRef*)((byte*)self + 12));
    }

    /// <summary>
    /// Adds 31 and clears the low four bits, giving the smallest multiple of 16 that is at least
    /// _size plus 16: 0 gives 16, 1 gives 32, 16 gives 32 and 17 gives 48.
    /// </summary>
    internal static uint AlignSizeTo16(uint _size)
    {
        return (_size + 31u) & 0xFFFFFFF0u;
    }

    /// <summary>
    /// The head is reset to an empty ring and the count to 0 before any node is freed. The old
    /// chain is then walked from the saved first node, reading each next link before its node is
    /// freed, until the walk comes back to the head.
    /// </summary>
    internal static unsafe void ClearHashNodes(std.HashMap* self)
    {
        std.HashTreeNode._Node* head = *(std.HashTreeNode._Node**)((byte*)self + 20);
        std.HashTreeNode._Node* node = *(std.HashTreeNode._Node**)GetNodePointer(head);
        *(std.HashTreeNode._Node**)GetNodePointer(head) = head;
        *(std.HashTreeNode._Node**)GetNodeNextPointer(head) = head;
        *(uint*)((byte*)self + 24) = 0u;
        while (node != *(std.HashTreeNode._Node**)((byte*)self + 20))
        {
            std.HashTreeNode._Node* next = *(std.HashTreeNode._Node**)GetNodePointer(node);
            FreeListNode((std.HashTreeAllocator*)((byte*)self + 8), node);
            FreeNodes((std.HashTreeAllocator*)((byte*)self + 8), node, 1u);
            node = next;
        }
    }

    /// <summary>
    /// The count is not used; the whole block goes to delete.
    /// </summary>
    internal static unsafe void DeallocateFilepaths(std.AllocatorHandle* self, files.filepath* _Ptr, uint _count)
    {
        delete(_Ptr);
    }

    internal static unsafe files.filepath* AllocateFilepaths(std.AllocatorHandle* self, uint _Count)
    {
        return AllocateFilepathArray(_Count, (files.filepath*)null);
    }

    internal static unsafe void* AllocateBytes(uint _Count)
    {
        return @new(_Count);
    }

    /// <summary>
    /// Each list node takes 68 bytes, which is room for two 4-byte links and one 60-byte filepath.
    /// </summary>
    internal static unsafe std.HashTreeNode._Node* AllocateNodeArray(uint _Count, std.HashTreeNode._Node* __unnamed001)
    {
        return (std.HashTreeNode._Node*)@new(_Count * 68u);
    }

    /// <summary>
    /// Each filepath takes 60 bytes: two 28-byte strings and the flags int.
    /// </summary>
    internal static unsafe files.filepath* AllocateFilepathArray(uint _Count, files.filepath* __unnamed001)
    {
        return (files.filepath*)@new(_Count * 60u);
    }

    /// <summary>
    /// Each aux container takes one 4-byte word.
    /// </summary>
    internal static unsafe std._Aux_cont* AllocateAuxStorage(uint _Count, int __unnamed001)
    {
        return (std._Aux_cont*)@new(_Count * 4u);
    }

    internal static unsafe void DeallocateAuxCont(std.AuxAllocator* self, std._Aux_cont* _Ptr, uint _count)
    {
        delete(_Ptr);
    }

    internal static unsafe uint GetVectorMaxSize(std.FileVector* self)
    {
        return GetMaxAllocCount((std.AllocatorHandle*)((byte*)self + 8));
    }

    /// <summary>
    /// Destroys the filepaths from _First up to _Last, using the vector's allocator at offset 8.
    /// </summary>
    internal static unsafe void DestroyVectorRange(std.FileVector* self, files.filepath* _First, files.filepath* _Last)
    {
        DestroyFilepathRange(_First, _Last, (std.AllocatorHandle*)((byte*)self + 8), GetNonscalarIteratorTag(&_First, &_Last));
    }

    /// <summary>
    /// The position may be anywhere from the first element up to and including the used end at
    /// offset 16, so an end iterator is allowed. A null vector, or a position outside that span, is
    /// reported through _invalid_parameter_noinfo before the iterator is attached.
    /// </summary>
    internal static unsafe std.ChunkIteratorHandle* InitVectorIteratorAt(std.ChunkIteratorHandle* self, files.filepath* _Ptr, std._Container_base_aux* _Pvector)
    {
        ResetBaseIteratorHandle((std.BaseIteratorHandle*)self);
        if (_Pvector == null
            || *(files.filepath**)((byte*)_Pvector + 12) > _Ptr
            || _Ptr > *(files.filepath**)((byte*)_Pvector + 16))
        {
            _invalid_parameter_noinfo();
        }
        AttachIteratorToContainer((std._Iterator_base_aux*)self, _Pvector);
        *(files.filepath**)((byte*)self + 4) = _Ptr;
        return self;
    }

    /// <summary>
    /// The byte distance divided by 60 gives the element count: iterators 180 bytes apart are 3
    /// elements apart, and a self that lies before _Right gives a negative count.
    /// </summary>
    internal static unsafe int VectorIteratorDifference(std.ChunkIteratorHandle* self, std.ChunkIteratorHandle* _Right)
    {
        if (!IteratorHasTarget((std._Iterator_base_aux*)self) || !IteratorsEqual((std._Iterator_base_aux*)self, (std._Iterator_base_aux*)_Right))
        {
            _invalid_parameter_noinfo();
        }
        return (int)((*(byte**)((byte*)self + 4) - *(byte**)((byte*)_Right + 4)) / 60);
    }

    internal static unsafe memory.MemoryBlock* GetReferencedBlock(std.HashTreeNodeRef* self)
    {
        return *(memory.MemoryBlock**)self;
    }
}
