/*
 * Wraps raw memory layouts in native-style helpers. These cover Win32 message boxes, clipboard
 * text, class cursors and memory fonts, plus thin holders and swaps for WMI interface pointers and
 * node and iterator helpers for a hashed list. Date, time and duration values are read and written
 * at fixed field offsets, with Gregorian day counting and comparisons that stop at a chosen detail
 * level. A fixed-size page pool, a '/'-separated path segment iterator, file path flag readers and
 * a lazily seeded random generator follow. The module start resets static state and loads under a
 * handle holder; _atexit_m_appdomain fills the encoded exit lists under a lock, and RunExitList
 * empties them newest first.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// The new buffer is sized from the length at offset 4 of _other and takes a copy of its bytes;
    /// self takes that length and frees its old buffer, so it never shares storage with _other.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static memory.raw_buffer* AssignBuffer(memory.raw_buffer* self, memory.raw_buffer* _other)
    {
        // The copy goes into a fresh buffer before the old one is deleted, so assigning a buffer
        // to itself still reads live memory. Deleting first would leave _other pointing at freed
        // bytes when both are the same. A length of 0 asks AllocateBytes for zero bytes and copies
        // nothing.
        sbyte* buffer = (sbyte*)AllocateBytes((uint)(*(int*)((nint)_other + 4)));
        memcpy(buffer, *(void**)_other, (uint)(*(int*)((nint)_other + 4)));
        delete(*(void**)self);
        *(sbyte**)self = buffer;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        return self;
    }

    /// <summary>
    /// Passes 0 as the flags, which is COINIT_MULTITHREADED, and drops the HRESULT, so nothing here
    /// records whether a matching CoUninitialize is owed; InitComGuard keeps that record.
    /// </summary>
    internal unsafe static void InitializeCom()
    {
        CoInitializeEx(0, 0U);
    }

    /// <summary>
    /// Style 64 is MB_ICONINFORMATION with only an OK button. An empty _title is passed as null, so
    /// the system's default caption shows instead of a blank one.
    /// </summary>
    internal unsafe static void ShowInfoMessage(std.NativeString *_message, std.NativeString *_title, WindowHandle* _hwnd, [MarshalAs(UnmanagedType.U1)] bool _beep)
    {
        sbyte* title;
        if (IsEmpty(_title))
        {
            title = null;
        }
        else
        {
            title = GetCString(_title);
        }
        MessageBox(_hwnd, GetCString(_message), title, 64u);
    }

    /// <summary>
    /// Style 48 is MB_ICONEXCLAMATION with only an OK button; it handles an empty _title the same
    /// way as ShowInfoMessage.
    /// </summary>
    internal unsafe static void ShowWarningMessage(std.NativeString *_message, std.NativeString *_title, WindowHandle* _hwnd, [MarshalAs(UnmanagedType.U1)] bool _beep)
    {
        sbyte* title;
        if (IsEmpty(_title))
        {
            title = null;
        }
        else
        {
            title = GetCString(_title);
        }
        MessageBox(_hwnd, GetCString(_message), title, 48u);
    }

    /// <summary>
    /// Style 33 combines MB_OKCANCEL with MB_ICONQUESTION. Only IDOK (1) yields true, so Cancel,
    /// Escape or a failed call, which returns 0, all read as a refusal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ConfirmOkCancel(std.NativeString *_message, std.NativeString *_title, WindowHandle* _hwnd)
    {
        sbyte* title;
        if (IsEmpty(_title))
        {
            title = null;
        }
        else
        {
            title = GetCString(_title);
        }
        return MessageBox(_hwnd, GetCString(_message), title, 33u) == 1;
    }

    /// <summary>
    /// Style 36 combines MB_YESNO with MB_ICONQUESTION. Only IDYES (6) yields true; No or a failed
    /// call gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AskYesNo(std.NativeString *_message, std.NativeString *_title, WindowHandle* _hwnd)
    {
        sbyte* title;
        if (IsEmpty(_title))
        {
            title = null;
        }
        else
        {
            title = GetCString(_title);
        }
        return MessageBox(_hwnd, GetCString(_message), title, 36u) == 6;
    }

    /// <summary>
    /// Reads the window handle at offset 12 and the cursor at offset 8, both filled by
    /// LoadColorCursor. Index -12 is GCL_HCURSOR, so the cursor becomes the class cursor for every
    /// window of that class. SetCursor shows it at once, without waiting for the next mouse move.
    /// </summary>
    internal unsafe static void ApplyCursorToWindow(platform.color_cursor *self)
    {
        SetClassLongA(*(int*)((nint)self + 12), -12, *(int*)((nint)self + 8));
        SetCursor(*(int*)((nint)self + 8));
    }

    /// <summary>
    /// Records the resource owner, the id, the loaded cursor and the window at offsets 0, 4, 8 and
    /// 12. Type 2 is IMAGE_CURSOR, loaded at 32 by 32 pixels with no flags. A failed load leaves 0
    /// at offset 8, which DisposeCursor checks.
    /// </summary>
    internal unsafe static platform.color_cursor *LoadColorCursor(platform.color_cursor *self, platform.resources *_the_resources, short _cursor_resource_id, WindowHandle* _hhwnd)
    {
        *(platform.resources**)self = _the_resources;
        *(short*)((nint)self + 4) = _cursor_resource_id;
        void* instance = GetResourcesInstance(*(platform.resources**)self);
        void* cursor = LoadImageA(instance, (ushort)_cursor_resource_id, 2u, 32, 32, 0u);
        *(void**)((nint)self + 8) = cursor;
        *(WindowHandle**)((nint)self + 12) = _hhwnd;
        return self;
    }

    /// <summary>
    /// Destroys the cursor only when LoadColorCursor got one; the window and resource pointers are
    /// left untouched.
    /// </summary>
    internal unsafe static void DisposeCursor(platform.color_cursor *self)
    {
        if (*(int*)((nint)self + 8) != 0)
        {
            DestroyCursor(*(int*)((nint)self + 8));
        }
    }

    /// <summary>
    /// Removes the memory font whose handle sits at offset 0 of the wrapper.
    /// </summary>
    internal unsafe static void RemoveFontResource(platform.font_resource *self)
    {
        RemoveFontMemResourceEx(*(int*)self);
    }

    /// <summary>
    /// An empty string puts nothing on the clipboard and does not open it.
    /// </summary>
    internal unsafe static void CopyTextToClipboard(std.NativeString *_text)
    {
        if (!IsEmpty(_text))
        {
            // Flags 8194 are GMEM_MOVEABLE with GMEM_DDESHARE. Moveable memory must be locked to
            // get a pointer, hence the lock and unlock around the copy. The block is the length
            // plus 10 bytes, so the length plus 1 bytes copied below, terminator included, always
            // fit.
            void* memory = GlobalAlloc(8194u, GetLength(_text) + 10u);
            sbyte* buffer = (sbyte*)GlobalLock(memory);
            memcpy(buffer, GetCString(_text), GetLength(_text) + 1u);
            *(sbyte*)(buffer + (int)GetLength(_text)) = 0;
            GlobalUnlock(memory);
            OpenClipboard(0);
            EmptyClipboard();
            // Format 1 is CF_TEXT. Once the call succeeds the system owns the memory, so it must
            // not be freed here; when it fails, as while another program holds the clipboard, the
            // memory is still this module's and is freed.
            void* clipboardData = SetClipboardData(1u, memory);
            if (clipboardData == null)
            {
                GlobalFree(memory);
            }
            // CloseClipboard runs on both paths, so the clipboard is released whether or not the
            // data was accepted.
            CloseClipboard();
        }
    }

    /// <summary>
    /// The WMI object holder keeps only the interface pointer at offset 0, so this and
    /// GetWbemObject read the same value.
    /// </summary>
    internal unsafe static IWbemClassObject *GetWmiObject(platform.WbemObjectHandle *self)
    {
        return *(IWbemClassObject**)self;
    }

    /// <summary>
    /// Copies the single int at offset 0, which is the iterator's whole state here.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static Container.NodeContainer2.node_iterator *AssignNodeIterator(Container.NodeContainer2.node_iterator *self, Container.NodeContainer2.node_iterator *_other)
    {
        *(int*)self = *(int*)_other;
        return self;
    }

    /// <summary>
    /// Positions the caller's iterator on the node stored at offset 20 of the map and registers it
    /// with that map. It then returns the same iterator, so no new storage is made.
    /// </summary>
    internal unsafe static std.HashMap.HashNode *GetListEnd(std.HashMap *self, std.HashMap.HashNode *iterator)
    {
        InitListIterator(iterator, *(std.HashTreeNode._Node**)((nint)self + 20), self);
        return iterator;
    }

    internal unsafe static sbyte* GetCharPointer(std.CharSequence *self)
    {
        // A CharSequence is read through the NativeString layout from offset 0, so its text comes
        // back the same way.
        return GetCString((std.NativeString*)self);
    }

    /// <summary>
    /// A node's first field lies at the node's own address, so the cast alone yields a pointer to
    /// that field.
    /// </summary>
    internal unsafe static std.HashTreeNode._Node** GetNodePointer(std.HashTreeNode._Node *_Pnode)
    {
        return (std.HashTreeNode._Node**)_Pnode;
    }

    internal unsafe static std.HashMap.HashNode *InitListIterator(std.HashMap.HashNode *self, std.HashTreeNode._Node *_Pnode, std.HashMap *_Plist)
    {
        InitNodeCursor((std.HashMap.HashIterator*)self, _Pnode, _Plist);
        return self;
    }

    /// <summary>
    /// Order matters here. The base is reset before anything is stored, and the node goes to offset
    /// 4, where GetCursorNode reads it. Only then is the cursor attached to its container. A null
    /// container reports an invalid parameter before the attach.
    /// </summary>
    internal unsafe static std.HashMap.HashIterator *InitNodeCursor(std.HashMap.HashIterator *self, std.HashTreeNode._Node *_Pnode, std.HashMap *_Plist)
    {
        ResetIteratorBase((std.IteratorBase*)self);
        *(std.HashTreeNode._Node**)((nint)self + 4) = _Pnode;
        if (_Plist == null)
        {
            _invalid_parameter_noinfo();
        }
        AttachIteratorToContainer((std._Iterator_base_aux*)self, (std._Container_base_aux*)_Plist);
        return self;
    }

    internal unsafe static std.IteratorBase *ResetIteratorBase(std.IteratorBase *self)
    {
        ResetIteratorRoot((std.IteratorRoot*)self);
        return self;
    }

    internal unsafe static std.IteratorRoot *ResetIteratorRoot(std.IteratorRoot *self)
    {
        InitIteratorBase((std._Iterator_base_aux*)self);
        return self;
    }

    /// <summary>
    /// Returns the address of the field at offset 4 of the node, next to the one GetNodePointer
    /// reaches at offset 0.
    /// </summary>
    internal unsafe static std.HashTreeNode._Node** GetNodeNextPointer(std.HashTreeNode._Node *_Pnode)
    {
        return (std.HashTreeNode._Node**)((nint)_Pnode + 4);
    }

    internal unsafe static std.HashTreeNode._Node *GetCursorNode(std.HashMap.HashIterator *self)
    {
        return *(std.HashTreeNode._Node**)((nint)self + 4);
    }

    /// <summary>
    /// The node's filepath value begins at offset 8, after the fields at 0 and 4.
    /// </summary>
    internal unsafe static files.filepath* GetFilePathAt(std.HashTreeNode._Node *_Pnode)
    {
        return (files.filepath*)((nint)_Pnode + 8);
    }

    /// <summary>
    /// The allocator sits at offset 16 of the map; the limit comes from GetMaxAllocCount and does
    /// not depend on the map's contents.
    /// </summary>
    internal unsafe static uint GetListMaxSize(std.HashMap *self)
    {
        return GetMaxAllocCount((std.AllocatorHandle*)((nint)self + 16));
    }

    /// <summary>
    /// Constructs a copy of _Val in place at _Ptr; the allocator handle itself is not read.
    /// </summary>
    internal unsafe static void SetFilePathAt(std.AllocatorHandle *self, files.filepath* _Ptr, files.filepath* _Val)
    {
        ConstructFilePath(_Ptr, _Val);
    }

    internal unsafe static void FreeNodes(std.HashTreeAllocator *self, std.HashTreeNode._Node *_Ptr, uint __unnamed001)
    {
        delete(_Ptr);
    }

    /// <summary>
    /// Asks AllocateNodeArray for _Count nodes with a null hint; the allocator object is not read.
    /// </summary>
    internal unsafe static std.HashTreeNode._Node *AllocateNodes(std.HashTreeAllocator *self, uint _Count)
    {
        return AllocateNodeArray(_Count, null);
    }

    internal unsafe static void ConstructNode(std.HashTreeBase *self, std.HashTreeNode._Node **_Ptr, std.HashTreeNode._Node **_Val)
    {
        ConstructNodeAt(_Ptr, _Val);
    }

    internal unsafe static void DestroyNode(std.HashTreeBase *self, std.HashTreeNode._Node **_Ptr)
    {
        DestroyNodeAt(_Ptr);
    }

    /// <summary>
    /// Returns 71582788 as the maximum element count.
    /// </summary>
    internal unsafe static uint GetMaxAllocCount(std.AllocatorHandle *self)
    {
        uint maxCount = 71582788u;
        uint count;
        if (maxCount > 0U)
        {
            count = maxCount;
        }
        else
        {
            count = 1u;
        }
        return count;
    }

    internal unsafe static void ConstructNodeAt(std.HashTreeNode._Node **_Ptr, std.HashTreeNode._Node **_Val)
    {
        std.HashTreeNode._Node** slot = (std.HashTreeNode._Node**)@new(4u, _Ptr);
        if (slot != null)
        {
            *(int*)slot = *(int*)_Val;
        }
    }

    internal unsafe static void DestroyNodeAt(std.HashTreeNode._Node **_Ptr)
    {
    }

    /// <summary>
    /// The flag starts cleared. It is set only for S_OK (0) or S_FALSE (1, already initialised on
    /// this thread), the two results that each need one matching CoUninitialize. A failure such as
    /// a mode change leaves it 0.
    /// </summary>
    internal unsafe static platform.com_init *InitComGuard(platform.com_init *self)
    {
        *(sbyte*)self = 0;
        int hresult = CoInitializeEx(0, 0U);
        if (hresult == 0 || hresult == 1)
        {
            *(sbyte*)self = 1;
        }
        return self;
    }

    /// <summary>
    /// Calls CoUninitialize only when InitComGuard set the flag, so a failed initialisation is
    /// never followed by an extra uninit.
    /// </summary>
    internal unsafe static void UninitComGuard(platform.com_init *self)
    {
        if (*(byte*)self != 0)
        {
            CoUninitialize();
        }
    }

    /// <summary>
    /// Assignment is an exchange. Self gets _other's pointer and _other gets self's old one, so no
    /// interface pointer is duplicated or dropped.
    /// </summary>
    internal unsafe static void AssignLocator(platform.WbemLocatorHandle *self, platform.WbemLocatorHandle *_other)
    {
        SwapLocator((IWbemLocator**)self, (IWbemLocator**)_other);
    }

    /// <summary>
    /// Stores the pointer as given; any pointer already held is overwritten with no other action.
    /// </summary>
    internal unsafe static platform.WbemLocatorHandle *SetLocator(platform.WbemLocatorHandle *self, IWbemLocator *_the_handle)
    {
        *(IWbemLocator**)self = _the_handle;
        return self;
    }

    internal unsafe static IWbemLocator *GetLocator(platform.WbemLocatorHandle *self)
    {
        return *(IWbemLocator**)self;
    }

    /// <summary>
    /// Like AssignLocator, this exchanges the two services pointers rather than copying one.
    /// </summary>
    internal unsafe static void AssignServices(platform.WbemServicesHandle *self, platform.WbemServicesHandle *_other)
    {
        SwapServices((IWbemServices**)self, (IWbemServices**)_other);
    }

    internal unsafe static platform.WbemServicesHandle *SetServices(platform.WbemServicesHandle *self, IWbemServices *_the_handle)
    {
        *(IWbemServices**)self = _the_handle;
        return self;
    }

    internal unsafe static IWbemServices *GetServices(platform.WbemServicesHandle *self)
    {
        return *(IWbemServices**)self;
    }

    /// <summary>
    /// Reads the same offset-0 pointer as GetServices.
    /// </summary>
    internal unsafe static IWbemServices *GetServicesHandle(platform.WbemServicesHandle *self)
    {
        return *(IWbemServices**)self;
    }

    /// <summary>
    /// Overwrites the enumerator pointer at offset 0 and returns the holder for chaining.
    /// </summary>
    internal unsafe static platform.WbemEnumHandle *SetEnumerator(platform.WbemEnumHandle *self, IEnumWbemClassObject *_the_handle)
    {
        *(IEnumWbemClassObject**)self = _the_handle;
        return self;
    }

    internal unsafe static IEnumWbemClassObject *GetEnumerator(platform.WbemEnumHandle *self)
    {
        return *(IEnumWbemClassObject**)self;
    }

    /// <summary>
    /// Also an exchange, so after assignment _other holds self's previous object pointer.
    /// </summary>
    internal unsafe static void AssignWbemObject(platform.WbemObjectHandle *self, platform.WbemObjectHandle *_other)
    {
        SwapWbemObject((IWbemClassObject**)self, (IWbemClassObject**)_other);
    }

    internal unsafe static platform.WbemObjectHandle *SetWbemObject(platform.WbemObjectHandle *self, IWbemClassObject *_the_handle)
    {
        *(IWbemClassObject**)self = _the_handle;
        return self;
    }

    internal unsafe static IWbemClassObject *GetWbemObject(platform.WbemObjectHandle *self)
    {
        return *(IWbemClassObject**)self;
    }

    /// <summary>
    /// The address test skips the work when both sides name the same slot.
    /// </summary>
    internal unsafe static void SwapLocator(IWbemLocator** _Left, IWbemLocator** _Right)
    {
        if (_Left != _Right)
        {
            IWbemLocator* temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }

    internal unsafe static void SwapServices(IWbemServices** _Left, IWbemServices** _Right)
    {
        if (_Left != _Right)
        {
            IWbemServices* temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }

    internal unsafe static void SwapWbemObject(IWbemClassObject** _Left, IWbemClassObject** _Right)
    {
        if (_Left != _Right)
        {
            IWbemClassObject* temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
    }

    /// <summary>
    /// The duration layout is days at 0, seconds at 4, minutes at 8, hours at 12, the fraction at
    /// 16 and the total in thousandths of a second at 24. Hours and seconds are not stored in
    /// reading order.
    /// </summary>
    internal unsafe static int GetDurationDays(datetime.duration *self)
    {
        return *(int*)self;
    }

    internal unsafe static int GetDurationHours(datetime.duration *self)
    {
        return *(int*)((nint)self + 12);
    }

    internal unsafe static int GetDurationMinutes(datetime.duration *self)
    {
        return *(int*)((nint)self + 8);
    }

    internal unsafe static int GetDurationSeconds(datetime.duration *self)
    {
        return *(int*)((nint)self + 4);
    }

    internal unsafe static int GetDurationFraction(datetime.duration *self)
    {
        return *(int*)((nint)self + 16);
    }

    /// <summary>
    /// The time layout is seconds at 0, minutes at 4, hours at 8 and the fraction at 12; a datetime
    /// keeps one of these at its offset 12.
    /// </summary>
    internal unsafe static int GetTimeSeconds(datetime.TimeOfDay *self)
    {
        return *(int*)self;
    }

    internal unsafe static int GetTimeMinutes(datetime.TimeOfDay *self)
    {
        return *(int*)((nint)self + 4);
    }

    internal unsafe static int GetTimeHours(datetime.TimeOfDay *self)
    {
        return *(int*)((nint)self + 8);
    }

    internal unsafe static int GetTimeFraction(datetime.TimeOfDay *self)
    {
        return *(int*)((nint)self + 12);
    }

    /// <summary>
    /// The date layout is day at 0, month at 4 and year at 8, 12 bytes in all, which is why a
    /// datetime's time part starts at offset 12.
    /// </summary>
    internal unsafe static int GetDateYear(datetime.CalendarDate *self)
    {
        return *(int*)((nint)self + 8);
    }

    internal unsafe static int GetDateMonth(datetime.CalendarDate *self)
    {
        return *(int*)((nint)self + 4);
    }

    internal unsafe static int GetDateDay(datetime.CalendarDate *self)
    {
        return *(int*)self;
    }

    /// <summary>
    /// Level 7 is above every cut-off the compare helpers test, so the comparison runs down to the
    /// fraction. Equal values give false, so this is a strict before.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsDatetimeBefore(datetime.datetime *self, datetime.datetime *_other)
    {
        return CompareDatetimes(self, _other, 7u) < 0;
    }

    /// <summary>
    /// Copies all five parts and the 64-bit total at 24, so the copy stays consistent without
    /// recomputing anything.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static datetime.duration* AssignDuration(datetime.duration *self, datetime.duration *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)_other + 12);
        *(int*)((nint)self + 16) = *(int*)((nint)_other + 16);
        *(long*)((nint)self + 24) = *(long*)((nint)_other + 24);
        return self;
    }

    /// <summary>
    /// Performs the same field copy as AssignDuration, for building a new duration from an existing
    /// one.
    /// </summary>
    internal unsafe static datetime.duration *CopyDuration(datetime.duration *self, datetime.duration *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)_other + 12);
        *(int*)((nint)self + 16) = *(int*)((nint)_other + 16);
        *(long*)((nint)self + 24) = *(long*)((nint)_other + 24);
        return self;
    }

    /// <summary>
    /// Converts a frame count to thousandths of a second before splitting it. For example, 66150
    /// frames at 44100 gives 1500, which StoreDurationFraction turns into 1 second and 500.
    /// Multiplying before dividing keeps precision; integer division drops any remainder. A
    /// _sample_rate of 0 throws DivideByZeroException.
    /// </summary>
    internal unsafe static datetime.duration *SetDurationFromFrames(datetime.duration *self, long _frames, int _sample_rate)
    {
        StoreDurationFraction(self, _frames * 1000 / _sample_rate);
        return self;
    }

    internal unsafe static datetime.duration *SetDurationFromFraction(datetime.duration *self, long _iFractionSeconds)
    {
        StoreDurationFraction(self, _iFractionSeconds);
        return self;
    }

    /// <summary>
    /// Stores the parts exactly as given, without normalising, and computes the total from them.
    /// For example, 1 day, 2 h, 3 min, 4 s and 5 gives 86,400,000 + 7,200,000 + 180,000 + 4,000 + 5
    /// = 93,784,005. Out-of-range parts such as 90 minutes are kept and still counted in the total.
    /// </summary>
    internal unsafe static datetime.duration *SetDurationFromParts(datetime.duration *self, int _iDays, int _iHours, int _iMinutes, int _iSeconds, int _iFractionSeconds)
    {
        *(int*)self = _iDays;
        *(int*)((nint)self + 4) = _iSeconds;
        *(int*)((nint)self + 8) = _iMinutes;
        *(int*)((nint)self + 12) = _iHours;
        *(int*)((nint)self + 16) = _iFractionSeconds;
        *(long*)((nint)self + 24) = (long)_iDays * 86400000 + (long)_iHours * 3600000 + (long)_iMinutes * 60000 + (long)_iSeconds * 1000 + _iFractionSeconds;
        return self;
    }

    internal unsafe static void ResetDuration(datetime.duration *self)
    {
    }

    /// <summary>
    /// Splits a total in thousandths of a second into parts, each taking what the larger unit left.
    /// For example, 93,784,005 gives 1 day with remainder 7,384,005, then 2 hours with 184,005,
    /// then 3 minutes with 4,005, then 4 seconds and 5. A negative total gives negative or zero
    /// parts, since division truncates toward zero. The total itself is stored unchanged at 24.
    /// </summary>
    internal unsafe static void StoreDurationFraction(datetime.duration *self, long _iFractionSeconds)
    {
        *(long*)((nint)self + 24) = _iFractionSeconds;
        *(int*)self = (int)(_iFractionSeconds / 86400000);
        _iFractionSeconds -= * (int*)((nint)self + 0) * 86400000L;
        *(int*)((nint)self + 12) = (int)(_iFractionSeconds / 3600000);
        _iFractionSeconds -= * (int*)((nint)self + 12) * 3600000L;
        *(int*)((nint)self + 8) = (int)(_iFractionSeconds / 60000);
        _iFractionSeconds -= * (int*)((nint)self + 8) * 60000L;
        *(int*)((nint)self + 4) = (int)(_iFractionSeconds / 1000);
        _iFractionSeconds -= * (int*)((nint)self + 4) * 1000L;
        *(int*)((nint)self + 16) = (int)_iFractionSeconds;
    }

    /// <summary>
    /// Compares from days down and returns the first nonzero difference. The detail level cuts the
    /// walk short: 3 stops after days, 4 after hours, 5 after minutes and 6 after seconds, while
    /// any other value reaches the fraction. The sign gives the order, and the size is the
    /// difference in that unit only, so 3 h against 1 h with equal days gives 2. The total at 24 is
    /// not used.
    /// </summary>
    internal unsafe static int CompareDurations(datetime.duration *self, datetime.duration *_OtherDate, uint _dwDetailLevel)
    {
        int difference = GetDurationDays(self) - GetDurationDays(_OtherDate);
        int result;
        if (difference != 0 || _dwDetailLevel == 3u)
        {
            result = difference;
        }
        else
        {
            difference = GetDurationHours(self) - GetDurationHours(_OtherDate);
            if (difference != 0 || _dwDetailLevel == 4u)
            {
                result = difference;
            }
            else
            {
                difference = GetDurationMinutes(self) - GetDurationMinutes(_OtherDate);
                if (difference != 0 || _dwDetailLevel == 5u)
                {
                    result = difference;
                }
                else
                {
                    difference = GetDurationSeconds(self) - GetDurationSeconds(_OtherDate);
                    if (difference != 0 || _dwDetailLevel == 6u)
                    {
                        result = difference;
                    }
                    else
                    {
                        result = GetDurationFraction(self) - GetDurationFraction(_OtherDate);
                    }
                }
            }
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static datetime.TimeOfDay* AssignTime(datetime.TimeOfDay *self, datetime.TimeOfDay *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)_other + 12);
        return self;
    }

    internal unsafe static datetime.TimeOfDay *CopyTime(datetime.TimeOfDay *self, datetime.TimeOfDay *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        *(int*)((nint)self + 12) = *(int*)((nint)_other + 12);
        return self;
    }

    /// <summary>
    /// Splits thousandths of a second into hours, minutes, seconds and fraction. For example,
    /// 3,723,456 gives 1 hour with remainder 123,456, then 2 minutes with 3,456, then 3 seconds and
    /// 456. Hours do not wrap at 24, so 90,000,000 gives 25 hours.
    /// </summary>
    internal unsafe static datetime.TimeOfDay *SetTimeFromFraction(datetime.TimeOfDay *self, long _iFractionSeconds)
    {
        *(int*)((nint)self + 8) = (int)(_iFractionSeconds / 3600000);
        _iFractionSeconds -= * (int*)((nint)self + 8) * 3600000L;
        *(int*)((nint)self + 4) = (int)(_iFractionSeconds / 60000);
        _iFractionSeconds -= * (int*)((nint)self + 4) * 60000L;
        *(int*)self = (int)(_iFractionSeconds / 1000);
        _iFractionSeconds -= * (int*)((nint)self + 0) * 1000L;
        *(int*)((nint)self + 12) = (int)_iFractionSeconds;
        return self;
    }

    /// <summary>
    /// The arguments run hours first, while storage runs seconds first; values are stored without
    /// range checks.
    /// </summary>
    internal unsafe static datetime.TimeOfDay *SetTimeFromParts(datetime.TimeOfDay *self, int _iHours, int _iMinutes, int _iSeconds, int _iFractionSeconds)
    {
        *(int*)self = _iSeconds;
        *(int*)((nint)self + 4) = _iMinutes;
        *(int*)((nint)self + 8) = _iHours;
        *(int*)((nint)self + 12) = _iFractionSeconds;
        return self;
    }

    internal unsafe static void ResetTime(datetime.TimeOfDay *self)
    {
    }

    /// <summary>
    /// Uses the same cut-off scheme as CompareDurations, without a day step. Level 4 stops after
    /// hours, 5 after minutes and 6 after seconds; other values reach the fraction.
    /// </summary>
    internal unsafe static int CompareTimes(datetime.TimeOfDay *self, datetime.TimeOfDay *_OtherDate, uint _dwDetailLevel)
    {
        int difference = GetTimeHours(self) - GetTimeHours(_OtherDate);
        int result;
        if (difference != 0 || _dwDetailLevel == 4u)
        {
            result = difference;
        }
        else
        {
            difference = GetTimeMinutes(self) - GetTimeMinutes(_OtherDate);
            if (difference != 0 || _dwDetailLevel == 5u)
            {
                result = difference;
            }
            else
            {
                difference = GetTimeSeconds(self) - GetTimeSeconds(_OtherDate);
                if (difference != 0 || _dwDetailLevel == 6u)
                {
                    result = difference;
                }
                else
                {
                    result = GetTimeFraction(self) - GetTimeFraction(_OtherDate);
                }
            }
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal unsafe static datetime.CalendarDate* AssignDate(datetime.CalendarDate *self, datetime.CalendarDate *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        return self;
    }

    internal unsafe static datetime.CalendarDate *CopyDate(datetime.CalendarDate *self, datetime.CalendarDate *_other)
    {
        *(int*)self = *(int*)_other;
        *(int*)((nint)self + 4) = *(int*)((nint)_other + 4);
        *(int*)((nint)self + 8) = *(int*)((nint)_other + 8);
        return self;
    }

    internal unsafe static datetime.CalendarDate *SetDateFromDaysSince(datetime.CalendarDate *self, int _iDays, int iSinceYear)
    {
        FillDateFromDays(self, _iDays, iSinceYear);
        return self;
    }

    /// <summary>
    /// Counts days from 1 January of _since_year up to self: whole years first, then whole months
    /// of self's year, then the day minus one. The year loop leaves year equal to self's year,
    /// which the month loop needs for February. For example, 1 March 2024 counted from 2023 gives
    /// 365 + 31 + 29 + 0 = 425. If _since_year is after self's year, no years are added and the
    /// months are counted in _since_year.
    /// </summary>
    internal unsafe static int ComputeDayOfYear(datetime.CalendarDate *self, int _since_year)
    {
        int days = 0;
        int year;
        for (year = _since_year; year < GetDateYear(self); year++)
        {
            days += GetDaysInYear(year);
        }
        int month;
        for (month = 1; month < GetDateMonth(self); month++)
        {
            days += GetDaysInMonth(month, year);
        }
        days += GetDateDay(self) - 1;
        return days;
    }

    /// <summary>
    /// Reverses ComputeDayOfYear: it takes off whole years while enough days remain, then whole
    /// months, and the rest plus one is the day. For example, 425 from 2023 takes 365 for 2023,
    /// leaving 60 in 2024, then 31 for January and 29 for February, leaving 0, so 1 March 2024.
    /// Zero gives 1 January of iSinceYear. A negative count skips both loops and yields a January
    /// day of 0 or less.
    /// </summary>
    internal unsafe static void FillDateFromDays(datetime.CalendarDate *self, int _iDays, int iSinceYear)
    {
        int remaining = _iDays;
        *(int*)((nint)self + 8) = iSinceYear;
        int daysInMonth;
        // The year field advances inside the loop, so each pass measures the next year, leap years
        // included.
        for (int daysInYear = GetDaysInYear(iSinceYear); remaining >= daysInYear; daysInYear = GetDaysInYear(*(int*)((nint)self + 8)))
        {
            remaining -= daysInYear;
            *(int*)((nint)self + 8) = *(int*)((nint)self + 8) + 1;
        }
        daysInMonth = GetDaysInMonth(1, *(int*)((nint)self + 8));
        *(int*)((nint)self + 4) = 1;
        while (remaining >= daysInMonth)
        {
            remaining -= daysInMonth;
            *(int*)((nint)self + 4) = *(int*)((nint)self + 4) + 1;
            daysInMonth = GetDaysInMonth(*(int*)((nint)self + 4), *(int*)((nint)self + 8));
        }
        *(int*)self = remaining + 1;
    }

    internal unsafe static datetime.CalendarDate *SetDateFromParts(datetime.CalendarDate *self, int _iDay, int _iMonth, int _iYear)
    {
        *(int*)self = _iDay;
        *(int*)((nint)self + 4) = _iMonth;
        *(int*)((nint)self + 8) = _iYear;
        return self;
    }

    internal unsafe static void ResetDate(datetime.CalendarDate *self)
    {
    }

    /// <summary>
    /// Follows the Gregorian rule: a year divisible by 4 is a leap year unless it is divisible by
    /// 100, unless it is also divisible by 400. So 2024 and 2000 have 366 days and 1900 has 365.
    /// </summary>
    internal static int GetDaysInYear(int _iYear)
    {
        int days;
        if (_iYear % 4 != 0)
        {
            days = 365;
        }
        else if (_iYear % 100 != 0)
        {
            days = 366;
        }
        else if (_iYear % 400 != 0)
        {
            days = 365;
        }
        else
        {
            days = 366;
        }
        return days;
    }

    /// <summary>
    /// 31 or 30 days, and February 29 in a year that GetDaysInYear gives 366.
    /// </summary>
    internal static int GetDaysInMonth(int _iMonth, int _iYear)
    {
        int days;
        if (_iMonth == 2)
        {
            days = GetDaysInYear(_iYear) == 366 ? 29 : 28;
        }
        else if (_iMonth == 4 || _iMonth == 6 || _iMonth == 9 || _iMonth == 11)
        {
            days = 30;
        }
        else
        {
            days = 31;
        }
        return days;
    }

    /// <summary>
    /// Compares year, then month, then day, and returns the first nonzero difference. Level 1 stops
    /// after the year and 2 after the month; every other level reaches the day. For example, 10
    /// March against 25 March of the same year gives -15.
    /// </summary>
    internal unsafe static int CompareDates(datetime.CalendarDate *self, datetime.CalendarDate *_OtherDate, uint _dwDetailLevel)
    {
        int difference = GetDateYear(self) - GetDateYear(_OtherDate);
        int result;
        if (difference != 0 || _dwDetailLevel == 1u)
        {
            result = difference;
        }
        else
        {
            difference = GetDateMonth(self) - GetDateMonth(_OtherDate);
            if (difference != 0 || _dwDetailLevel == 2u)
            {
                result = difference;
            }
            else
            {
                result = GetDateDay(self) - GetDateDay(_OtherDate);
            }
        }
        return result;
    }

    /// <summary>
    /// Counts from 1 January of the year before, then rebuilds the date from that count plus _days,
    /// so month and year boundaries carry over. For example, 31 December 2024 gives 365 + 335 + 30
    /// = 730, and plus 1 that is 731, which is 1 January 2025. Because the base is the previous
    /// year, a negative _days reaches back at most to that year's first day.
    /// </summary>
    internal unsafe static void AddDaysToDate(datetime.CalendarDate *self, int _days)
    {
        int dayOfYear = ComputeDayOfYear(self, GetDateYear(self) - 1);
        FillDateFromDays(self, dayOfYear + _days, GetDateYear(self) - 1);
    }

    /// <summary>
    /// Copies the date part from offset 0 and the time part from offset 12, matching the 12-byte
    /// date layout.
    /// </summary>
    internal unsafe static datetime.datetime* CopyDatetime(datetime.datetime *self, datetime.datetime *_other)
    {
        CopyDate((datetime.CalendarDate*)self, (datetime.CalendarDate*)_other);
        datetime.datetime* otherTime;
        if (_other != null)
        {
            otherTime = (datetime.datetime*)((nint)_other + 12);
        }
        else
        {
            otherTime = null;
        }
        CopyTime((datetime.TimeOfDay*)((nint)self + 12), (datetime.TimeOfDay*)otherTime);
        return self;
    }

    /// <summary>
    /// The date is compared first at the same level, and levels up to 3 stop there, so level 3
    /// ignores the time entirely. Higher levels go on to CompareTimes, which uses 4 to 6 as its own
    /// cut-offs.
    /// </summary>
    internal unsafe static int CompareDatetimes(datetime.datetime *self, datetime.datetime *_OtherDateTime, uint _dwDetailLevel)
    {
        datetime.datetime* otherTime;
        int result;
        int dateDifference = CompareDates((datetime.CalendarDate*)self, (datetime.CalendarDate*)_OtherDateTime, _dwDetailLevel);
        if (dateDifference != 0 || _dwDetailLevel <= 3u)
        {
            result = dateDifference;
        }
        else
        {
            if (_OtherDateTime != null)
            {
                otherTime = (datetime.datetime*)((nint)_OtherDateTime + 12);
            }
            else
            {
                otherTime = null;
            }
            result = CompareTimes((datetime.TimeOfDay*)((nint)self + 12), (datetime.TimeOfDay*)otherTime, _dwDetailLevel);
        }
        return result;
    }

    /// <summary>
    /// Counts whole calendar days from _since_date to self, and returns 0 unless _since_date is
    /// strictly before self at full detail. It walks forward: the rest of the start month, the rest
    /// of that year, whole years, whole months of self's year, then the day difference. For
    /// example, 20 November 2023 to 10 February 2024 adds 11, then 31, 31 and 10 - 1, giving 82.
    /// The same date with a later time gives 0.
    /// </summary>
    internal unsafe static int CountDaysSince(datetime.datetime *self, datetime.datetime *_since_date)
    {
        int result;
        int month;
        int year;
        int days;
        int day;
        if (IsDatetimeBefore(_since_date, self))
        {
            days = 0;
            year = GetDateYear((datetime.CalendarDate*)_since_date);
            month = GetDateMonth((datetime.CalendarDate*)_since_date);
            day = GetDateDay((datetime.CalendarDate*)_since_date);
            if (year < GetDateYear((datetime.CalendarDate*)self))
            {
                // Counts the days left in the start month, the start day included. Setting day to
                // 1 then makes the final subtraction measure from a month's first day; for
                // example, 20 November adds 30 - 20 + 1 = 11.
                days += (GetDaysInMonth(month, year) - day);
                days++;
                day = 1;
                month++;
                if (month == 13)
                {
                    month = 1;
                    year++;
                }
                // Finishes the start year month by month, but only when the step above did not
                // already land on January.
                if (year < GetDateYear((datetime.CalendarDate*)self) && month != 1)
                {
                    for (; month != 13; month++)
                    {
                        days += GetDaysInMonth(month, year);
                    }
                    month = 1;
                    year++;
                }
                if (year < GetDateYear((datetime.CalendarDate*)self))
                {
                    for (; year != GetDateYear((datetime.CalendarDate*)self); year++)
                    {
                        days += GetDaysInYear(year);
                    }
                }
            }
            // Adds whole months of self's year, from the current month up to self's month; when
            // they are equal, nothing is added.
            if (month < GetDateMonth((datetime.CalendarDate*)self))
            {
                for (; month != GetDateMonth((datetime.CalendarDate*)self); month++)
                {
                    days += GetDaysInMonth(month, year);
                }
            }
            days += (GetDateDay((datetime.CalendarDate*)self) - day);
            result = days;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// 0 is the unlocked value that cay waits for.
    /// </summary>
    internal unsafe static synchronization.spin_lock *InitSpinLock(synchronization.spin_lock *self)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// Spins until the lock word goes from 0 to 1.
    /// </summary>
    internal unsafe static void cay(int *_lock)
    {
        // CompareExchange writes 1 only if the word is 0 and returns the old value, so the loop
        // ends exactly when this thread made the change. Thread.Yield gives up the time slice
        // between tries.
        while (System.Threading.Interlocked.CompareExchange(ref *_lock, 1, 0) != 0)
        {
            System.Threading.Thread.Yield();
        }
    }

    /// <summary>
    /// Offset 8 is fixed at 16. Offset 16 is that plus _size_per_page, rounded up to a multiple of
    /// 16 by adding 15 and masking with -16, so 16 + 20 + 15 = 51 gives 48. Offset 24 is that
    /// stride times _memory_block_size plus 52, so 48 with 4 blocks gives 244. AddMemoryPage runs
    /// once per pre-allocated block, after every field is set.
    /// </summary>
    internal unsafe static memory.const_size_memory *InitFixedSizeMemory(memory.const_size_memory *self, uint _size_per_page, uint _memory_block_size, uint _pre_allocated_memory_blocks)
    {
        *(int*)self = 0;
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 16;
        *(int*)((nint)self + 12) = (int)_size_per_page;
        *(int*)((nint)self + 16) = (* (int*)((nint)self + 8) + (int)_size_per_page + 15 & -16);
        *(int*)((nint)self + 20) = (int)_memory_block_size;
        *(int*)((nint)self + 24) = (* (int*)((nint)self + 16) * *(int*)((nint)self + 20) + 52);
        *(int*)((nint)self + 28) = 0;
        *(int*)((nint)self + 32) = 0;
        *(int*)((nint)self + 36) = 0;
        while (_pre_allocated_memory_blocks != 0U)
        {
            AddMemoryPage(self);
            _pre_allocated_memory_blocks -= 1u;
        }
        return self;
    }

    internal unsafe static void DestroyFixedSizeMemory(memory.const_size_memory *self)
    {
        FreeAllBlocks(self);
    }

    /// <summary>
    /// Pages are linked through each page's first word, so the next link is read before the page is
    /// deleted. Each freed page subtracts the size at offset 24 from the running total at offset
    /// 32. Offsets 4 and 36 are zeroed once the list is empty.
    /// </summary>
    internal unsafe static void FreeAllBlocks(memory.const_size_memory *self)
    {
        while (*(int*)self != 0)
        {
            void* page = *(void**)self;
            *(int*)self = *(int*)page;
            delete(page);
            *(int*)((nint)self + 32) = (* (int*)((nint)self + 32) - * (int*)((nint)self + 24));
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 36) = 0;
    }

    internal unsafe static void DestroyFixedSizeMemoryPool(memory.const_size_memory_pool *self)
    {
        DestroyFixedSizeMemory((memory.const_size_memory*)self);
    }

    /// <summary>
    /// The A suffix selects the ANSI entry point, so paths are byte strings in the current code
    /// page; each of these wrappers returns nonzero on success.
    /// </summary>
    internal unsafe static int CreateDirectory(sbyte *lpPathName, _SECURITY_ATTRIBUTES *lpSecurityAttributes)
    {
        return CreateDirectoryA(lpPathName, lpSecurityAttributes);
    }

    internal unsafe static int DeleteFile(sbyte *lpFileName)
    {
        return DeleteFileA(lpFileName);
    }

    internal unsafe static int MoveFile(sbyte *lpExistingFileName, sbyte *lpNewFileName)
    {
        return MoveFileA(lpExistingFileName, lpNewFileName);
    }

    /// <summary>
    /// _time64 returns seconds since the Unix epoch and also writes them to _Time when it is not
    /// null.
    /// </summary>
    internal unsafe static long GetCurrentTime64(long *_Time)
    {
        return _time64(_Time);
    }

    /// <summary>
    /// Only the copied path string at offset 0 is freed; the two int offsets need no cleanup.
    /// </summary>
    internal unsafe static void ResetUrlIterator(strings.url_iterator *self)
    {
        FreeNativeString((std.NativeString*)self);
    }

    /// <summary>
    /// The iterator is finished when the segment start at 28 equals its end at 32, that is, when
    /// the current segment is empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsUrlIteratorAtEnd(strings.url_iterator *self)
    {
        return *(int*)((nint)self + 28) == *(int*)((nint)self + 32);
    }

    /// <summary>
    /// Character 47 is '/'. The next segment starts at the first non-slash at or after the old end,
    /// and runs to the next slash or to the end of the string. With "/a/bc", opening gives start 1
    /// and end 2, "a". The next step gives start 3 and end 5, "bc". The step after finds end equal
    /// to the length and sets start to 5, so the walk is finished. An empty string or trailing
    /// slashes end it at once.
    /// </summary>
    internal unsafe static void AdvanceUrlIterator(strings.url_iterator *self)
    {
        if (*(int*)((nint)self + 32) == (int)GetLength((std.NativeString*)self))
        {
            *(int*)((nint)self + 28) = *(int*)((nint)self + 32);
        }
        else
        {
            *(int*)((nint)self + 28) = (int)FindFirstNotOf((std.NativeString*)self, 47, (uint)(*(int*)((nint)self + 32)));
            if (*(int*)((nint)self + 28) == *(int*)StringNpos)
            {
                *(int*)((nint)self + 28) = *(int*)((nint)self + 32);
            }
            else
            {
                *(int*)((nint)self + 32) = (int)FindCharFrom((std.NativeString*)self, 47, (uint)(*(int*)((nint)self + 28)));
                if (*(int*)((nint)self + 32) == *(int*)StringNpos)
                {
                    *(int*)((nint)self + 32) = (int)GetLength((std.NativeString*)self);
                }
            }
        }
    }

    internal unsafe static strings.url_iterator *NextUrlIterator(strings.url_iterator *self)
    {
        AdvanceUrlIterator(self);
        return self;
    }

    /// <summary>
    /// Opens the iterator on a copy of _path, at its first segment.
    /// </summary>
    internal unsafe static strings.url_iterator *InitUrlIterator(strings.url_iterator *self, std.NativeString *_path)
    {
        InitNativeString((std.NativeString*)self, GetCString(_path));
        *(int*)((nint)self + 28) = 0;
        *(int*)((nint)self + 32) = 0;
        // Start and end are zeroed before advancing, so the first search begins at index 0 and any
        // leading slashes are skipped.
        AdvanceUrlIterator(self);
        return self;
    }

    /// <summary>
    /// Constructs result from the current segment, the characters from offset 28 up to 32.
    /// </summary>
    internal unsafe static std.NativeString *GetUrlSegment(strings.url_iterator *self, std.NativeString *result)
    {
        // The new string takes everything from the start offset to the terminator. EraseFrom then
        // cuts it to end minus start characters, so "/a/bc" with start 3 and end 5 keeps 2, "bc".
        InitNativeString(result, GetCString((std.NativeString*)self) + *(int*)((nint)self + 28));
        EraseFrom(result, (uint)(*(int*)((nint)self + 32) - *(int*)((nint)self + 28)));
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsFilePathReadOnly(files.filepath *self)
    {
        // Bit 0 of the flag word at offset 56 marks read-only.
        return (*(int*)((nint)self + 56) & 1) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsFilePathFolder(files.filepath *self)
    {
        // Bit value 2 marks a folder. IsFilePathFile tests the same bit, so every path is exactly
        // one of the two.
        return (*(int*)((nint)self + 56) & 2) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsFilePathFile(files.filepath *self)
    {
        return (*(int*)((nint)self + 56) & 2) == 0;
    }

    /// <summary>
    /// The name string begins at offset 28, after the path string at 0 and before the flags at 56.
    /// </summary>
    internal unsafe static std.NativeString *GetFilePathName(files.filepath *self)
    {
        return (std.NativeString*)((nint)self + 28);
    }

    internal unsafe static std.NativeString *GetFileNameText(files.file_name *self)
    {
        return (std.NativeString*)self;
    }

    /// <summary>
    /// RandomSeeded is static and shared by every generator. Only the first generator passed here
    /// is seeded with 5489, and later calls leave state untouched.
    /// </summary>
    internal unsafe static MTRand_int32 *EnsureRandomSeeded(MTRand_int32 *self)
    {
        if (!RandomSeeded)
        {
            InitMersenneState(self, 5489u);
        }
        RandomSeeded = true;
        return self;
    }

    internal unsafe static void ResetRandomCore(MTRand_int32 *self)
    {
    }

    internal unsafe static MTRand *EnsureGeneratorSeeded(MTRand *self)
    {
        EnsureRandomSeeded((MTRand_int32*)self);
        return self;
    }

    internal unsafe static void ResetGenerator(MTRand *self)
    {
        ResetRandomCore((MTRand_int32*)self);
    }

    /// <summary>
    /// Multiplying by 2.3283064365386963E-10, which is 1 divided by 2^32, maps the 32-bit value
    /// into [0, 1). 0 gives 0 and 4,294,967,295 gives just under 1.
    /// </summary>
    internal unsafe static double NextDouble(MTRand *self)
    {
        return NextRandomUInt32((MTRand_int32*)self) * 2.3283064365386963E-10;
    }

    /// <summary>
    /// Both strings and the flag word change places, so _other is left holding self's old values.
    /// </summary>
    internal unsafe static void SwapFilePaths(files.filepath *self, files.filepath *_other)
    {
        SwapNativeStrings((std.NativeString*)self, (std.NativeString*)_other);
        SwapNativeStrings((std.NativeString*)((nint)self + 28), (std.NativeString*)((nint)_other + 28));
        SwapInts((int*)((nint)self + 56), (int*)((nint)_other + 56));
    }

    /// <summary>
    /// Each string is assigned separately and then the flags are copied, so self ends with the same
    /// path, name and flag word, while _other is unchanged.
    /// </summary>
    internal unsafe static files.filepath *AssignFilePath(files.filepath *self, files.filepath *_other)
    {
        AssignNativeString((std.NativeString*)self, (std.NativeString*)_other);
        AssignNativeString((std.NativeString*)((nint)self + 28), (std.NativeString*)((nint)_other + 28));
        *(int*)((nint)self + 56) = *(int*)((nint)_other + 56);
        return self;
    }

    /// <summary>
    /// Folder-not-found and file-not-found teardown both pass through the file path error to the
    /// base file error.
    /// </summary>
    internal unsafe static void ResetFolderNotFoundError(files.error.folder_not_found *self)
    {
        ResetFilePathError((files.error.file_path*)self);
    }

    internal unsafe static void ResetFilePathError(files.error.file_path *self)
    {
        ResetFileError((files.error.FileError*)self);
    }

    internal unsafe static void ResetFileNotFoundError(files.error.file_not_found *self)
    {
        ResetFilePathError((files.error.file_path*)self);
    }

    internal static uint __native_dllmain_reason = uint.MaxValue;
    internal static uint __native_vcclrit_reason = uint.MaxValue;
    /// <summary>
    /// asb moves this from __uninitialized to __initialized only once, however often it is called.
    /// </summary>
    internal static __enative_startup_state __native_startup_state;
    /// <summary>
    /// The exit lists: the app domain's and the module's (begin py, end pz, capacity px), each
    /// pointer and entry stored encoded. pi, pk and pt mark the process, the default domain and
    /// the native start as initialised, pj the whole load; pl counts loads; oz marks exit handling
    /// pending, oo lets one caller run it and ou records that it ran; qa is the lock object's GC
    /// handle and qb its holders; ru is the facet list. The lists are typed void*, since Mono
    /// cannot load a pointer to a function pointer.
    /// </summary>
    internal unsafe static void *__onexitbegin_app_domain;
    internal unsafe static void *__onexitend_app_domain;
    internal static uint __exit_list_size_app_domain;
    internal unsafe static void *py;
    internal unsafe static void *pz;
    internal static uint px;
    internal static bool pi;
    internal static bool pj;
    internal static bool pk;
    internal static bool pt;
    internal static bool ou;
    internal static int pl;
    internal static int oo;
    internal static int oz;
    internal static int qa;
    internal static int qb;
    internal static b.Progress.State pc;
    internal static b.Progress.State ox;
    internal static b.Progress.State pg;
    internal static b.Progress.State os;
    internal unsafe static std._Fac_node *ru;

    /// <summary>
    /// The module's start, as the C++ module's constructor was: the static set-ups, then the load.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal unsafe static void StartModule()
    {
        ClearExitPending();
        ClearExitCount();
        ClearExitDone();
        ResetLoadProgress();
        ResetUnloadProgress();
        ResetInitProgress();
        ResetRegisterProgress();
        b.LanguageSupport support;
        InitializeHandleHolder(&support);
        // The holder set up above is released in finally, so it is freed whether LoadCppModule
        // returns or throws.
        try
        {
            LoadCppModule(&support);
        }
        finally
        {
            ReleaseHandleHolder(&support);
        }
    }

    /// <summary>
    /// The stages of the load, each storing its failure message first: the exit lists, the default
    /// domain's native start and the registration of OnProcessExit. Exit handling is then pending.
    /// </summary>
    internal unsafe static void asp(b.LanguageSupport *support)
    {
        SetHandleMessage((g*)support, "The C++ module failed to load during process initialization.\n");
        _initatexit_m();
        _initatexit_app_domain();
        // pi turns true only after both exit lists are set up, so a failure there leaves it false.
        pi = true;
        InitializeDefaultAppDomain(support);
        RegisterExitHandler(support);
        oz = 1;
        // pj is set last, so it is true only when every earlier stage returned without throwing.
        pj = true;
    }

    /// <summary>
    /// The default domain's native start.
    /// </summary>
    internal static void asb()
    {
        // Only the first call changes the state and sets pt; pk is set on every call.
        if (__native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initialized;
            pt = true;
        }
        pk = true;
    }

    /// <summary>
    /// The default domain's uninitialisation: the process exit work.
    /// </summary>
    internal unsafe static void ass()
    {
        // ou is set after RunProcessExit returns, so it stays false if that work throws.
        RunProcessExit(null);
        ou = true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool arx()
    {
        // ary returns the negation of this.
        return AppDomain.CurrentDomain.IsDefaultAppDomain();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ary()
    {
        return !arx();
    }

    /// <summary>
    /// The same handler is attached to both ProcessExit and DomainUnload, so it is called for
    /// whichever of the two events is raised.
    /// </summary>
    internal static void can(EventHandler handler)
    {
        AppDomain.CurrentDomain.ProcessExit += handler;
        AppDomain.CurrentDomain.DomainUnload += handler;
    }

    /// <summary>
    /// The cause is kept as the inner exception, so the original error and its stack stay
    /// reachable.
    /// </summary>
    internal static void cak(string message, Exception innerException)
    {
        throw new Exception(message, innerException);
    }

    /// <summary>
    /// The load failure and the cleanup failure both become inner exceptions of one
    /// AggregateException.
    /// </summary>
    internal static void cam(Exception innerException, Exception nestedException)
    {
        throw new AggregateException("The C++ module failed to load, and so did its cleanup.", innerException, nestedException);
    }

    /// <summary>
    /// The handle keeps value alive until ath frees it. Its integer form is stored in qa, where 0
    /// means no handle.
    /// </summary>
    internal static void atf(object value)
    {
        qa = (int)GCHandle.ToIntPtr(GCHandle.Alloc(value));
    }

    internal static object atg()
    {
        // 0 stands for no handle, so no lookup is attempted.
        if (qa == 0)
        {
            return null;
        }
        return GCHandle.FromIntPtr(new IntPtr(qa)).Target;
    }

    internal static void ath()
    {
        // qa is zeroed after freeing, so a second call does nothing rather than freeing the handle
        // twice.
        if (qa != 0)
        {
            GCHandle.FromIntPtr(new IntPtr(qa)).Free();
            qa = 0;
        }
    }

    /// <summary>
    /// A facet node owns its facet.
    /// </summary>
    internal unsafe static void auj(std._Fac_node *node)
    {
        // The facet pointer is read from offset 4 of the node and deleted; the node itself is left
        // alone.
        delete((void*)*(int*)((nint)node + 4));
    }

    /// <summary>
    /// Appends pf to the app domain's exit list, doubling the list when it is full. Returns 0 when
    /// added, -1 when there is no list.
    /// </summary>
    internal unsafe static int _atexit_m_appdomain(delegate*<void> pf)
    {
        // -1 is also returned when TryEnterLock does not succeed.
        int result = -1;
        if (TryEnterLock())
        {
            try
            {
                if (__onexitbegin_app_domain != null)
                {
                    void** begin = (void**)_decode_pointer(__onexitbegin_app_domain);
                    void** end = (void**)_decode_pointer(__onexitend_app_domain);
                    // Pointer subtraction counts entries, not bytes.
                    uint count = (uint)(end - begin);
                    // A full list doubles, so 4 entries at capacity 4 get room for 8. The end
                    // pointer is rebuilt from the new base, since ReAllocHGlobal may move the
                    // block.
                    if (count == __exit_list_size_app_domain)
                    {
                        __exit_list_size_app_domain = count * 2u;
                        begin = (void**)Marshal.ReAllocHGlobal((nint)begin, (nint)(count * 2u * (uint)sizeof(void*))).ToPointer();
                        end = begin + count;
                    }
                    *end = _encode_pointer(pf);
                    // Both pointers are re-encoded after the write, so the stored end moves past
                    // the entry just added.
                    __onexitbegin_app_domain = _encode_pointer(begin);
                    __onexitend_app_domain = _encode_pointer(end + 1);
                    result = 0;
                }
            }
            finally
            {
                // The lock is released in finally, so an exception while growing the list does not
                // leave it held.
                TryExitLock();
            }
        }
        return result;
    }

    /// <summary>
    /// Runs a list once, newest first: it is taken off before its functions run, then freed, and
    /// its hold on the lock object ends.
    /// </summary>
    internal unsafe static void RunExitList(ref void *encodedBegin, ref void *encodedEnd)
    {
        if (encodedBegin == null)
        {
            return;
        }
        void** begin = (void**)_decode_pointer(encodedBegin);
        void** end = (void**)_decode_pointer(encodedEnd);
        // The stored pointers are cleared before any function runs. A function that triggers
        // another run, or any later call, then finds null and returns without running the list
        // twice.
        encodedBegin = null;
        encodedEnd = null;
        // Walking back from the end runs the newest registration first, in the same order as
        // atexit.
        while (end != begin)
        {
            end--;
            ((delegate*<void>)_decode_pointer(*end))();
        }
        Marshal.FreeHGlobal((nint)begin);
        DecrementLockDepth();
    }

    internal unsafe static void _app_exit_callback()
    {
        // The app domain list and the module list run through the same routine; only the pair of
        // encoded pointers differs.
        RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }

    internal unsafe static void _exit_callback()
    {
        RunExitList(ref py, ref pz);
    }
}
