internal partial class Module1 {
    /// <summary>
    /// uint.MaxValue marks __native_dllmain_reason as unset; every other value, including 0, counts
    /// as a recorded reason, and the Is* checks below compare it against 1 (process attach) and 0
    /// (process detach).
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasDllMainReason() {
        return __native_dllmain_reason != uint.MaxValue;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessAttach() {
        return __native_dllmain_reason == 1u;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsProcessDetach() {
        return __native_dllmain_reason == 0u;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasVcclritReason() {
        return __native_vcclrit_reason != uint.MaxValue;
    }
    /// <summary>
    /// Returns true in three cases: no DllMain reason is recorded, any vcclrit reason is recorded,
    /// or the DllMain reason is neither 1 nor 0. For example, reason 2 with no vcclrit reason gives
    /// true, and reason 1 with no vcclrit reason gives false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsAbnormalDllMainState() {
        if (__native_dllmain_reason == uint.MaxValue) {
            return true;
        }
        if (__native_vcclrit_reason != uint.MaxValue) {
            return true;
        }
        return __native_dllmain_reason != 1u && __native_dllmain_reason != 0u;
    }
    /// <summary>
    /// Ignores the cookie and returns 0; unlike RunProcessExit, which has the same signature, it
    /// changes none of the module's fields.
    /// </summary>
    internal static unsafe int NoOpCallback(void* cookie) {
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunExitCleanup() {
        // && binds tighter than ||, so this is (arx() && !pi) or (ary() && !pk && startup state is
        // __uninitialized). RunProcessExit clears both pi and pk, so after it runs the result
        // depends only on arx, ary and the startup state.
        return arx() && !pi || ary() && !pk && __native_startup_state == __enative_startup_state.__uninitialized;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInitialized() {
        return pj;
    }
    internal static void ClearExitPending() {
        // OnProcessExit does nothing while oz is 0, so this call disarms the exit handler.
        oz = 0;
    }
    internal static void ClearExitCount() {
        // OnProcessExit proceeds only when it swaps oo from 0 to 1, so zeroing oo lets the next
        // OnProcessExit call run its body again.
        oo = 0;
    }
    internal static void ClearExitDone() {
        ou = false;
    }
    internal static void ResetLoadProgress() {
        pc = b.Progress.State.Uninitialized;
    }
    internal static void ResetUnloadProgress() {
        ox = b.Progress.State.Uninitialized;
    }
    internal static void ResetInitProgress() {
        pg = b.Progress.State.Uninitialized;
    }
    internal static void ResetRegisterProgress() {
        os = b.Progress.State.Uninitialized;
    }
    internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* support) {
        // The failure text for this stage is stored before asb runs, so a later GetHandleMessage
        // on the same holder, as LoadCppModule's catch does, reports this stage. The holder must
        // already hold a GCHandle from AllocHandleHolder.
        SetHandleMessage((g*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        asb();
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void RegisterExitHandler(b.LanguageSupport* support) {
        SetHandleMessage((g*)support, "The C++ module failed to load during registration for the unload events.\n");
        // OnProcessExit is wrapped in an EventHandler and passed to can after the message is set,
        // so a failure inside can carries the unload-event text.
        can(new System.EventHandler(OnProcessExit));
    }
    internal static void RunAppExitCallback() {
        _app_exit_callback();
    }
    internal static unsafe int RunProcessExit(void* cookie) {
        // _exit_callback runs first and pi is cleared. _cexit and the reset of the startup state
        // run only when pt is set, and pt is cleared with them, so a second call skips _cexit.
        _exit_callback();
        pi = false;
        if (pt) {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            pt = false;
        }
        pk = false;
        return 0;
    }
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    internal static void OnProcessExit(object source, System.EventArgs arguments) {
        // Interlocked.Exchange lets only the first caller that finds oo at 0 through, whatever its
        // thread; later calls return at once until ClearExitCount zeroes oo.
        if (oz != 0 && System.Threading.Interlocked.Exchange(ref oo, 1) == 0) {
            // isLast is taken before the callback runs. The decrement pairs with the increment in
            // LoadCppModule: pl 2 becomes 1 and ass is skipped, while pl 1 becomes 0 and ass runs
            // after _app_exit_callback.
            bool isLast = System.Threading.Interlocked.Decrement(ref pl) == 0;
            _app_exit_callback();
            if (isLast) {
                ass();
            }
        }
    }
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void CleanupAfterFailedLoad(b.LanguageSupport* support, System.Exception innerException) {
        try {
            // Undoes the pl increment that LoadCppModule made, runs the app exit callback, and
            // calls ass only when this brought the count to 0.
            bool isLast = System.Threading.Interlocked.Decrement(ref pl) == 0;
            RunAppExitCallback();
            if (isLast) {
                ass();
            }
        } catch (System.Exception cleanupException) {
            // An exception thrown during cleanup goes to cam together with the original load
            // exception, so neither is dropped.
            cam(innerException, cleanupException);
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void LoadCppModule(b.LanguageSupport* support) {
        bool loadStarted = false;
        // pl is incremented in the finally of an empty try inside a constrained region, so a
        // thread abort cannot fall between the increment and setting loadStarted. The catch uses
        // that flag to decide whether there is a count to undo.
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            SetHandleMessage((g*)support, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try {
            } finally {
                System.Threading.Interlocked.Increment(ref pl);
                loadStarted = true;
            }
            asp(support);
        } catch (System.Exception loadException) {
            // If the exception came before the increment, for example from SetHandleMessage, pl
            // was never raised and must not be decremented.
            if (loadStarted) {
                CleanupAfterFailedLoad(support, loadException);
            }
            // cak receives the text last written to the holder. This is the method's own message
            // unless a later SetHandleMessage call, such as the one in InitializeDefaultAppDomain
            // or RegisterExitHandler, replaced it.
            cak(GetHandleMessage((g*)support), loadException);
        }
    }
    internal static unsafe b.LanguageSupport* InitializeHandleHolder(b.LanguageSupport* support) {
        AllocHandleHolder((g*)support);
        return support;
    }
    internal static unsafe void ReleaseHandleHolder(b.LanguageSupport* support) {
        FreeHandleHolder((g*)support);
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe g* AllocHandleHolder(g* holder) {
        // A GCHandle with a null target is allocated, and its IntPtr is stored as a 32-bit int in
        // the holder's first 4 bytes. It stays allocated until FreeHandleHolder frees it.
        System.IntPtr handlePointer = (nint)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)holder = (int)handlePointer.ToPointer();
        return holder;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeHandleHolder(g* holder) {
        // Rebuilds the GCHandle from the stored int, frees it and zeroes the slot. Converting a
        // zero IntPtr to a GCHandle throws InvalidOperationException, so the message methods must
        // not be called on a freed holder.
        nint handlePointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        handle.Free();
        *(int*)holder = 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe g* SetHandleMessage(g* holder, string message) {
        nint handlePointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        // Replaces the handle's target, so the holder keeps only the latest message.
        handle.Target = message;
        return holder;
    }
    internal static unsafe string GetHandleMessage(g* holder) {
        nint handlePointer = new System.IntPtr(*(int*)holder);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)handlePointer;
        // Returns null if no message has been set since AllocHandleHolder. The cast throws
        // InvalidCastException if the target is not a string.
        return (string)handle.Target;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetHandleValue() {
        // qa is read as a GCHandle IntPtr. A null qa gives null; otherwise the result is the boxed
        // GCHandle itself, not its target.
        if (qa != null) {
            nint handlePointer = new System.IntPtr(qa);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(handlePointer);
        }
        return null;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void SetHandleValue(object value) {
        qa = 0;
        atf(value);
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasLockObject() {
        return atg() != null;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void EnsureLockObject() {
        // A new object is installed only when none exists, and qb restarts at 0 with it. Every
        // call then adds 1, so two calls on a module with no lock object leave qb at 2.
        if (!HasLockObject()) {
            object lockObject = new object();
            qa = 0;
            atf(lockObject);
            qb = 0;
        }
        qb = qb + 1;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static void DecrementLockDepth() {
        // Each call undoes one EnsureLockObject, and ath runs when qb reaches 0. ReleaseLockDepth
        // performs the same steps.
        qb = qb - 1;
        if (qb == 0) {
            ath();
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterLock() {
        // Unlike TryEnterLock, there is no check for a lock object here. Monitor.Enter throws
        // ArgumentNullException when atg returns null, so EnsureLockObject must have run first.
        System.Threading.Monitor.Enter(atg());
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ExitLock() {
        System.Threading.Monitor.Exit(atg());
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterLock() {
        bool entered = false;
        // The result tells the caller whether the monitor was entered and therefore whether an
        // exit is owed.
        if (HasLockObject()) {
            System.Threading.Monitor.Enter(atg());
            entered = true;
        }
        return entered;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitLock() {
        bool exited = false;
        if (HasLockObject()) {
            System.Threading.Monitor.Exit(atg());
            exited = true;
        }
        return exited;
    }
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnsureLockObject() {
        // EnsureLockObject raises qb on every call, whatever this method returns.
        EnsureLockObject();
        return HasLockObject();
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ReleaseLockDepth() {
        qb = qb - 1;
        if (qb == 0) {
            ath();
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_m() {
        int result = 0;
        // 128 bytes at 4 bytes per function pointer give the 32 slots stored in px. py receives
        // the encoded pointer and pz the same value. The method returns 0 with nothing allocated
        // when no lock object can be ensured.
        if (TryEnsureLockObject()) {
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            py = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
            pz = py;
            px = 32u;
            result = 1;
        }
        return result;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int _initatexit_app_domain() {
        // Performs the same 128-byte, 32-slot setup with begin equal to end. Unlike _initatexit_m,
        // it returns 1 even when no lock object exists and nothing was allocated.
        if (TryEnsureLockObject()) {
            System.IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(buffer.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std._Container_base_aux* AssignContainerBase(std._Container_base_aux* target, std._Container_base_aux* source) {
        // Nothing is copied: the target comes back unchanged. AssignNativeSequence and
        // AssignFloatAllocator behave the same way.
        return target;
    }
    internal static unsafe sbyte* GetLogicErrorWhat(std.logic_error* error) {
        // The text is the C string of the NativeString at byte offset 12 inside the error;
        // GetRuntimeErrorWhat reads the same offset.
        return GetCString((NativeString*)((nint)error + 12));
    }
    internal static unsafe sbyte* GetRuntimeErrorWhat(std.runtime_error* error) {
        return GetCString((NativeString*)((nint)error + 12));
    }
    internal static unsafe void _AtModuleExit_m(delegate*<void> pf) {
        // Any nonzero result from _atexit_m_appdomain ends the process through abort, so a failed
        // registration does not return to the caller.
        if (_atexit_m_appdomain(pf) != 0) {
            abort();
        }
    }
    internal static unsafe std._Fac_node* InitFacetNode(std._Fac_node* node, std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg) {
        *(int*)node = (int)_Nextarg;
        *(int*)((nint)node + 4) = (int)_Facptrarg;
        return node;
    }
    internal static unsafe void _Fac_tidy_m() {
        std._Fac_node* node;
        int lockIndex;
        bool locked = false;
        lockIndex = 0;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try {
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // Lock index 0 is taken in the finally of an empty try, so taking it and setting
            // locked cannot be separated. The outer finally releases the lock only if it was
            // taken.
            try {
            } finally {
                cau(lockIndex);
                locked = true;
            }
            // ru moves to the next link at offset 0 before each node is destroyed, so the loop
            // ends with ru null. Flag 1 makes DestroyFacetNode delete the node as well.
            while (ru != null) {
                node = ru;
                ru = (std._Fac_node*)*(int*)ru;
                DestroyFacetNode(node, 1u);
            }
        } finally {
            if (locked) {
                cav(lockIndex);
            }
        }
    }
    internal static unsafe void* DestroyFacetNode(std._Fac_node* node, uint flags) {
        auj(node);
        // auj runs on every node; bit 0 of flags decides whether the node's memory is also
        // deleted.
        if ((flags & 1u) != 0u) {
            delete(node);
        }
        return (void*)node;
    }
    internal static unsafe void RegisterFacet(std.locale.facet* facet) {
        // _Fac_tidy_m is registered only while the list is empty, which happens on the first
        // registration and again after a tidy has emptied the list.
        if (ru == null) {
            _AtModuleExit_m((delegate*<void>)(&_Fac_tidy_m));
        }
        std._Fac_node* node = (std._Fac_node*)@new(8u);
        // New nodes go to the front: the old ru becomes the node's next link, so _Fac_tidy_m
        // destroys facets newest first.
        if (node != null) {
            *(int*)node = (int)ru;
            *(int*)((nint)node + 4) = (int)facet;
        }
        ru = node;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe NativeSequence* AssignNativeSequence(NativeSequence* target, NativeSequence* source) {
        return target;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle() {
        return typeof(b.ThisModule).Module.ModuleHandle;
    }
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken) {
        System.IntPtr functionPointer;
        System.RuntimeMethodHandle methodHandle;
        // The pointer passed in is read as a metadata method token, resolved within this module,
        // and the method's native entry point is returned.
        System.ModuleHandle module = GetThisModuleHandle();
        methodHandle = module.ResolveMethodHandle((int)(void*)methodToken);
        functionPointer = methodHandle.GetFunctionPointer();
        return (delegate*<void*>)functionPointer.ToPointer();
    }
    internal static unsafe void* @new(uint size, void* _Where) {
        // This placement form allocates nothing and returns the given place; the matching delete
        // does nothing.
        return _Where;
    }
    internal static unsafe void delete(void* block, void* place) {
    }
    internal static unsafe void LockSpinLock(synchronization.spin_lock* spinLock) {
        // cay works on the spin lock's first int; UnlockSpinLock releases the lock by writing 0 to
        // that same int.
        cay((int*)spinLock);
    }
    internal static unsafe void UnlockSpinLock(synchronization.spin_lock* spinLock) {
        *(int*)spinLock = 0;
    }
    /// <summary>
    /// The target takes the lock pointer and the source is zeroed, so ReleaseAutoLockSpinLock on
    /// the source unlocks nothing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe synchronization.auto_lock_spin_lock* MoveAutoLockSpinLock(synchronization.auto_lock_spin_lock* target, synchronization.auto_lock_spin_lock* _other) {
        *(int*)target = *(int*)_other;
        *(int*)_other = 0;
        return target;
    }
    internal static unsafe synchronization.auto_lock_spin_lock* AcquireAutoLockSpinLock(synchronization.auto_lock_spin_lock* autoLock, synchronization.spin_lock* _critical) {
        *(int*)autoLock = (int)_critical;
        LockSpinLock((synchronization.spin_lock*)*(int*)autoLock);
        return autoLock;
    }
    internal static unsafe void ReleaseAutoLockSpinLock(synchronization.auto_lock_spin_lock* autoLock) {
        // A zero pointer means the lock was moved away, so nothing is unlocked.
        if (*(int*)autoLock != 0) {
            UnlockSpinLock((synchronization.spin_lock*)*(int*)autoLock);
        }
    }
    internal static unsafe uint GetConstSize(memory.const_size_memory* pool) {
        // The int at offset 12 is the one block size that the free list serves; AllocatePoolBlock
        // and FreePoolBlock compare requested sizes against it.
        return (uint)(*(int*)((nint)pool + 12));
    }
    internal static unsafe void AddMemoryPage(memory.const_size_memory* pool) {
        *(int*)((nint)pool + 32) = *(int*)((nint)pool + 32) + *(int*)((nint)pool + 24);
        // The page size at offset 24 was already added to the total at offset 32. The new page is
        // pushed onto the page list headed by the pool's first int by storing the old head in the
        // page's first 4 bytes.
        void* page = @new((uint)(*(int*)((nint)pool + 24)));
        *(int*)page = *(int*)pool;
        *(int*)pool = (int)page;
        // (page + 19) & -16 is the first 16-byte boundary at least 4 bytes past the page start,
        // which leaves room for the page link. For example, page 0x1000 gives 0x1010, and page
        // 0x100C also gives 0x1010.
        sbyte* firstBlock = (sbyte*)((nint)page + 19 & -16);
        // The last block lies stride (offset 16) times count-1 (count at offset 20) past the
        // first. With stride 32 and count 4, blocks sit at first, +32, +64 and +96.
        sbyte* lastBlock = (sbyte*)((nint)firstBlock + *(int*)((nint)pool + 16) * (*(int*)((nint)pool + 20) - 1));
        sbyte* block = firstBlock;
        while ((nint)block != (nint)lastBlock) {
            memory.const_size_memory.memory_page_info* info = (memory.const_size_memory.memory_page_info*)block;
            *(int*)info = (int)((nint)block + *(int*)((nint)pool + 16));
            block = (sbyte*)((nint)block + *(int*)((nint)pool + 16));
        }
        // The last block links to the old free head at offset 4, and the head then becomes the
        // first block. The free count at offset 36 rises by the block count, so the new blocks are
        // handed out before older free ones.
        memory.const_size_memory.memory_page_info* lastInfo = (memory.const_size_memory.memory_page_info*)lastBlock;
        *(int*)lastInfo = *(int*)((nint)pool + 4);
        *(int*)((nint)pool + 4) = (int)firstBlock;
        *(int*)((nint)pool + 36) = *(int*)((nint)pool + 36) + *(int*)((nint)pool + 20);
    }
    internal static unsafe void* AllocateConstSizeBlock(memory.const_size_memory* pool) {
        *(int*)((nint)pool + 28) = *(int*)((nint)pool + 28) + *(int*)((nint)pool + 12);
        // The allocation counter at offset 28 has been raised by the block size. The free head at
        // offset 4 is then popped; a null head makes AddMemoryPage run and the pop repeat on the
        // fresh blocks.
        memory.const_size_memory.memory_page_info* info = (memory.const_size_memory.memory_page_info*)*(int*)((nint)pool + 4);
        void* block;
        if (info != null) {
            *(int*)((nint)pool + 4) = *(int*)info;
            *(int*)((nint)pool + 36) = *(int*)((nint)pool + 36) - 1;
            // The caller receives the block address plus the offset stored at offset 8;
            // FreeConstSizeBlock subtracts the same offset to find the link slot again.
            block = (void*)((nint)info + *(int*)((nint)pool + 8));
        } else {
            AddMemoryPage(pool);
            info = (memory.const_size_memory.memory_page_info*)*(int*)((nint)pool + 4);
            *(int*)((nint)pool + 4) = *(int*)info;
            *(int*)((nint)pool + 36) = *(int*)((nint)pool + 36) - 1;
            block = (void*)((nint)info + *(int*)((nint)pool + 8));
        }
        return block;
    }
    internal static unsafe void FreeConstSizeBlock(memory.const_size_memory* pool, void* _data_block) {
        *(int*)((nint)pool + 28) = *(int*)((nint)pool + 28) - *(int*)((nint)pool + 12);
        // _data_block must come from this pool's AllocateConstSizeBlock. It becomes the new free
        // head, and the method frees no pages.
        memory.const_size_memory.memory_page_info* info = (memory.const_size_memory.memory_page_info*)((nint)_data_block - *(int*)((nint)pool + 8));
        *(int*)info = *(int*)((nint)pool + 4);
        *(int*)((nint)pool + 4) = (int)info;
        *(int*)((nint)pool + 36) = *(int*)((nint)pool + 36) + 1;
    }
    internal static unsafe void* AllocatePoolBlock(memory.const_size_memory_pool* pool, uint _size) {
        void* block;
        // Only a request exactly equal to the block size uses the free list. Any other size goes
        // to @new and is added to both counters at offsets 40 and 44; with block size 32, a
        // 16-byte request is a separate heap allocation.
        if (_size == GetConstSize((memory.const_size_memory*)pool)) {
            block = AllocateConstSizeBlock((memory.const_size_memory*)pool);
        } else {
            *(int*)((nint)pool + 40) = *(int*)((nint)pool + 40) + (int)_size;
            *(int*)((nint)pool + 44) = *(int*)((nint)pool + 44) + (int)_size;
            block = @new(_size);
        }
        return block;
    }
    internal static unsafe void FreePoolBlock(memory.const_size_memory_pool* pool, void* _data_block, uint _size) {
        // The size must match the one used to allocate, because the size alone chooses between the
        // free list and delete.
        if (_size == GetConstSize((memory.const_size_memory*)pool)) {
            FreeConstSizeBlock((memory.const_size_memory*)pool, _data_block);
        } else {
            *(int*)((nint)pool + 40) = *(int*)((nint)pool + 40) - (int)_size;
            *(int*)((nint)pool + 44) = *(int*)((nint)pool + 44) - (int)_size;
            delete(_data_block);
        }
    }
    internal static unsafe void ResetXmlRuntimeError(xml.error.xml_runtime_error* error) {
        bvx((err.runtime_error*)error);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe xml.tag_attribute_ref_list* AssignTagAttributeRefList(xml.tag_attribute_ref_list* target, xml.tag_attribute_ref_list* _other) {
        awt((NodeContainer*)target, (NodeContainer*)_other);
        return target;
    }
    internal static unsafe void DestroyTagAttributeRefList(xml.tag_attribute_ref_list* list) {
        ClearNodes((NodeContainer*)list);
    }
    internal static unsafe int GetDialogFileSize(dialog_file_data* data) {
        // dialog_file_data is read at fixed offsets: strings at 4, 32 and 92, and this int at 88.
        return *(int*)((nint)data + 88);
    }
    internal static unsafe NativeString* GetDialogFileBuffer(dialog_file_data* data) {
        return (NativeString*)((nint)data + 4);
    }
    internal static unsafe NativeString* GetDialogFileTitle(dialog_file_data* data) {
        return (NativeString*)((nint)data + 32);
    }
    internal static unsafe NativeString* GetDialogFilePath(dialog_file_data* data) {
        return (NativeString*)((nint)data + 92);
    }
    internal static unsafe void ThrowSerialError(yellow.cryption.error.serial* error) {
        // The error is passed to bvx as an err.runtime_error. The product-code and
        // authorization-code variants below are cast to the serial type and routed through here.
        bvx((err.runtime_error*)error);
    }
    internal static unsafe void ThrowProductCodeInvalid(yellow.cryption.error.product_code_invalid* error) {
        ThrowSerialError((yellow.cryption.error.serial*)error);
    }
    internal static unsafe void ThrowAuthorizationCodeInvalid(yellow.cryption.error.authorization_code_invalid* error) {
        ThrowSerialError((yellow.cryption.error.serial*)error);
    }
    internal static unsafe uint GetWideCharCount(sbyte* _str, uint _count) {
        // Calling MultiByteToWideChar with a null buffer and size 0 yields the needed UTF-16
        // length, and 1 is added for the terminator. For example, three ASCII bytes give 3, so the
        // method returns 4.
        uint charCount = 0u;
        if (_count > int.MaxValue) {
            throw new System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        // Code page 3 is CP_THREAD_ACP. A zero result counts as an error only for a non-empty
        // input, so an empty input returns 1, room for the terminator alone.
        charCount = (uint)MultiByteToWideChar(3u, 0u, _str, (int)_count, null, 0);
        if (charCount == 0u && _count != 0u) {
            throw new System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        charCount = charCount + 1u;
        return charCount;
    }
    internal static unsafe void ConvertMultiByteToWide(char* _dest, uint _size, sbyte* _src, uint _count) {
        if (_size > int.MaxValue || _count > int.MaxValue) {
            throw new System.ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        uint written = (uint)MultiByteToWideChar(3u, 0u, _src, (int)_count, _dest, (int)_size);
        // _size counts the terminator, so a conversion that fills every slot is rejected. A
        // written count of 0 passes only when _size is 1, the value GetWideCharCount gives for an
        // empty string. With _size 4 and "abc", written is 3 and the 0 goes in slot 3.
        if (written >= _size || written == 0u && _size != 1u) {
            throw new System.ArgumentException("Conversion from MultiByte to WideChar failed.  Please check the content of the string and/or locale settings.");
        }
        *(short*)((nint)_dest + (int)(written * 2u)) = 0;
    }
    internal static unsafe string ReadStdStringAsString(NativeString* _from_obj) {
        return awi(GetCString(_from_obj), GetLength(_from_obj));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe StringRef* AssignStringView(StringRef* target, StringRef* _other) {
        *(int*)target = *(int*)_other;
        *(int*)((nint)target + 4) = *(int*)((nint)_other + 4);
        return target;
    }
    /// <summary>
    /// A StringRef is two 4-byte fields, copied by assignment and zeroed here. DestroyStringView
    /// frees nothing, so a view owns nothing it points to.
    /// </summary>
    internal static unsafe StringRef* InitStringView(StringRef* view) {
        *(int*)view = 0;
        *(int*)((nint)view + 4) = 0;
        return view;
    }
    internal static unsafe void DestroyStringView(StringRef* view) {
    }
    internal static unsafe NodeContainer.const_node_iterator* GetBeginConstIterator(NodeContainer* container, NodeContainer.const_node_iterator* iterator) {
        // The sentinel sits inside the container at offset 8. begin is the sentinel's next node
        // and end is the sentinel itself, so a sentinel linked to itself gives begin equal to end.
        SetIteratorNode(iterator, PeekNextNode((NodeContainer.item_node*)((nint)container + 8)));
        return iterator;
    }
    internal static unsafe NodeContainer.const_node_iterator* GetEndConstIterator(NodeContainer* container, NodeContainer.const_node_iterator* iterator) {
        SetIteratorNode(iterator, (NodeContainer.item_node*)((nint)container + 8));
        return iterator;
    }
    internal static unsafe void InsertTagAttributeRef(NodeContainer* container, xml.tag_attribute_ref* _data) {
        // Nodes are 24 bytes from axo. Linking between the sentinel's previous node and the
        // sentinel appends the new node at the tail.
        NodeContainer.item_node* node = axo(24u);
        InitNode(node, _data);
        LinkNodeBetween(node, GetPrevNode((NodeContainer.item_node*)((nint)container + 8)), (NodeContainer.item_node*)((nint)container + 8));
    }
    internal static unsafe void ClearNodes(NodeContainer* container) {
        NodeContainer.item_node* node = GetNextNode((NodeContainer.item_node*)((nint)container + 8));
        NodeContainer.item_node* current;
        NodeContainer.item_node* head = (NodeContainer.item_node*)((nint)container + 8);
        while ((nint)node != (nint)head) {
            current = node;
            // The next link is read before the node is unlinked, because the node's memory goes
            // back to axp afterwards. FreeNode only destroys the value, leaving the memory release
            // to axp.
            node = GetNextNode(node);
            UnlinkNode(current);
            FreeNode(current);
            axp(current, 24u);
        }
    }
    internal static unsafe NodeContainer.const_node_iterator* IncrementConstIterator(NodeContainer.const_node_iterator* iterator) {
        *(int*)iterator = (int)PeekNextNode((NodeContainer.item_node*)*(int*)iterator);
        return iterator;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsConstIteratorDifferent(NodeContainer.const_node_iterator* iterator, NodeContainer.const_node_iterator* _other) {
        // Iterators compare by node address alone.
        return *(int*)iterator != *(int*)_other;
    }
    internal static unsafe std.du* InitFromAdminAuthorization(std.du* holder, authorization.admin_authorization* _Ptr) {
        *(int*)holder = (int)_Ptr;
        return holder;
    }
    internal static unsafe std.dv* InitWideCharPtr(std.dv* holder, char* _Ptr) {
        *(int*)holder = (int)_Ptr;
        return holder;
    }
    /// <summary>
    /// The pointer is deleted only when nonzero, and the slot is not zeroed afterwards;
    /// ReleaseCharPtr works the same way.
    /// </summary>
    internal static unsafe void ReleaseWideCharPtr(std.dv* holder) {
        if (*(int*)holder != 0) {
            delete((void*)*(int*)holder);
        }
    }
    internal static unsafe char* GetWideCharPtr(std.dv* holder) {
        return (char*)*(int*)holder;
    }
    internal static unsafe std.dw* InitCharPtr(std.dw* holder, sbyte* _Ptr) {
        *(int*)holder = (int)_Ptr;
        return holder;
    }
    internal static unsafe void ReleaseCharPtr(std.dw* holder) {
        if (*(int*)holder != 0) {
            delete((void*)*(int*)holder);
        }
    }
    internal static unsafe sbyte* GetCharPtr(std.dw* holder) {
        return (sbyte*)*(int*)holder;
    }
    internal static unsafe sbyte* DetachCharPtr(std.dw* holder) {
        // The slot is zeroed before returning, so a later ReleaseCharPtr deletes nothing and the
        // caller now owns the pointer.
        sbyte* result;
        sbyte* pointer = (sbyte*)*(int*)holder;
        *(int*)holder = 0;
        result = pointer;
        return result;
    }
    internal static unsafe void DestroyNodeValue(NodeContainer.item_node* node) {
        // Node data starts at offset 8, after the prev link at 0 and the next link at 4, and avd
        // runs on it in place.
        avd((xml.tag_attribute_ref*)((nint)node + 8));
    }
    internal static unsafe memory.ef* GetEfPointer(memory.ef* value) {
        return value;
    }
    internal static unsafe void DestroyEf(memory.ef* value) {
    }
    internal static unsafe void FreeNode(NodeContainer.item_node* __p) {
        DestroyNode(__p, 0u);
    }
    internal static unsafe NodeContainer.item_node* GetNextNode(NodeContainer.item_node* node) {
        return (NodeContainer.item_node*)*(int*)((nint)node + 4);
    }
    internal static unsafe NodeContainer.item_node* PeekNextNode(NodeContainer.item_node* node) {
        return (NodeContainer.item_node*)*(int*)((nint)node + 4);
    }
    internal static unsafe NodeContainer.item_node* GetPrevNode(NodeContainer.item_node* node) {
        return (NodeContainer.item_node*)*(int*)node;
    }
    internal static unsafe void SetNextNode(NodeContainer.item_node* node, NodeContainer.item_node* _next_node) {
        *(int*)((nint)node + 4) = (int)_next_node;
    }
    internal static unsafe void SetPrevNode(NodeContainer.item_node* node, NodeContainer.item_node* _prev_node) {
        *(int*)node = (int)_prev_node;
    }
    internal static unsafe void UnlinkNode(NodeContainer.item_node* node) {
        // prev.next becomes node.next and next.prev becomes node.prev; the node's own links are
        // left unchanged.
        SetNextNode((NodeContainer.item_node*)*(int*)node, (NodeContainer.item_node*)*(int*)((nint)node + 4));
        SetPrevNode((NodeContainer.item_node*)*(int*)((nint)node + 4), (NodeContainer.item_node*)*(int*)node);
    }
    internal static unsafe void LinkNodeBetween(NodeContainer.item_node* node, NodeContainer.item_node* _prev_node, NodeContainer.item_node* _next_node) {
        // The new node's links are set before the neighbours point at it. _prev_node and
        // _next_node must be adjacent, or the nodes between them leave the chain.
        SetPrevNode(node, _prev_node);
        SetNextNode(node, _next_node);
        SetNextNode(_prev_node, node);
        SetPrevNode(_next_node, node);
    }
    internal static unsafe NodeContainer.const_node_iterator* SetIteratorNode(NodeContainer.const_node_iterator* iterator, NodeContainer.item_node* _the_node) {
        *(int*)iterator = (int)_the_node;
        return iterator;
    }
    internal static unsafe xml.tag_attribute_ref* GetIteratorData(NodeContainer.const_node_iterator* iterator) {
        return GetNodeData((NodeContainer.item_node*)*(int*)iterator);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe FloatAllocator* AssignFloatAllocator(FloatAllocator* target, FloatAllocator* source) {
        return target;
    }
    /// <summary>
    /// Bit 0 of flags also deletes the node; flag 0, as FreeNode passes, runs only the value
    /// cleanup.
    /// </summary>
    internal static unsafe void* DestroyNode(NodeContainer.item_node* node, uint flags) {
        DestroyNodeValue(node);
        if ((flags & 1u) != 0u) {
            delete(node);
        }
        return (void*)node;
    }
    internal static unsafe xml.tag_attribute_ref* GetNodeData(NodeContainer.item_node* node) {
        return (xml.tag_attribute_ref*)((nint)node + 8);
    }
    internal static unsafe NodeContainer.item_node* InitNode(NodeContainer.item_node* node, xml.tag_attribute_ref* _data) {
        *(int*)node = 0;
        *(int*)((nint)node + 4) = 0;
        // Both links start at 0, and avc copies _data into the node's data area at offset 8.
        avc((xml.tag_attribute_ref*)((nint)node + 8), _data);
        return node;
    }
    internal static unsafe NativeString* GetHdInfoTitle(platform.hd_info* info) {
        return (NativeString*)((nint)info + 28);
    }
    internal static unsafe NativeString* GetHdInfoPath(platform.hd_info* info) {
        return (NativeString*)((nint)info + 116);
    }
    internal static unsafe int SendMessage(WindowHandle* hWnd, uint Msg, uint wParam, int lParam) {
        // Calls go to the ANSI SendMessageA; MessageBox likewise calls MessageBoxA, so text
        // arguments are byte strings.
        return SendMessageA(hWnd, Msg, wParam, lParam);
    }
    internal static unsafe int MessageBox(WindowHandle* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType) {
        return MessageBoxA(hWnd, lpText, lpCaption, uType);
    }
    internal static unsafe std._Iterator_base_aux* InitIteratorBase(std._Iterator_base_aux* iterator) {
        *(int*)iterator = 0;
        return iterator;
    }
    /// <summary>
    /// The iterator copies the container's first int, and IsIteratorValid tests only whether that
    /// int is nonzero.
    /// </summary>
    internal static unsafe void AttachIteratorToContainer(std._Iterator_base_aux* iterator, std._Container_base_aux* _Pcont) {
        *(int*)iterator = *(int*)_Pcont;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsIteratorValid(std._Iterator_base_secure* iterator) {
        return *(int*)iterator != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFilepathWritable(files.filepath* path) {
        // Returns true when bit 0 of the int at offset 56 is clear: flags 0x2 give true and 0x3
        // give false.
        return (*(int*)((nint)path + 56) & 1) == 0;
    }
    internal static unsafe NativeString* GetFilepathString(files.filepath* path) {
        return (NativeString*)path;
    }
    internal static unsafe HINSTANCE__* GetResourcesInstance(platform.resources* resources) {
        return (HINSTANCE__*)*(int*)resources;
    }
    internal static void ThrowIfFailed(int hr) {
        // Negative HRESULTs are failures and go to _com_issue_error; zero and positive codes such
        // as S_FALSE (1) pass through.
        if (hr < 0) {
            _com_issue_error(hr);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _bstr_t* AssignBstr(_bstr_t* target, _bstr_t* source) {
        *(int*)target = *(int*)source;
        // The target takes the source's data pointer and its count is raised, so both share one
        // Data_t instead of each holding a copy.
        AddRefBstr(target);
        return target;
    }
    internal static unsafe void AddRefBstr(_bstr_t* value) {
        if (*(int*)value != 0) {
            AddRefData((_bstr_t.Data_t*)*(int*)value);
        }
    }
    internal static unsafe uint AddRefData(_bstr_t.Data_t* data) {
        // The count at offset 8 is raised atomically, but the value returned comes from a separate
        // read made afterwards.
        InterlockedIncrement((int*)((nint)data + 8));
        return (uint)(*(int*)((nint)data + 8));
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe _variant_t* AssignVariant(_variant_t* target, _variant_t* varSrc) {
        // VariantInit first puts the target in a valid empty state, because VariantCopy clears the
        // destination before copying. A failed HRESULT becomes an exception through ThrowIfFailed.
        VariantInit((tagVARIANT*)target);
        ThrowIfFailed(VariantCopy((tagVARIANT*)target, (tagVARIANT*)varSrc));
        return target;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWmiEnumeratorEnd(wmi.wmi_enumerator* enumerator) {
        // The end is reached when the object handle at offset 8 holds no object.
        return GetWmiObject((WbemObjectHandle*)((nint)enumerator + 8)) == null;
    }
    /// <summary>
    /// As in MoveAutoLockSpinLock, the source is zeroed so that only the target still refers to the
    /// critical section.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe synchronization.auto_lock_critical_section* AssignAutoLockCriticalSection(synchronization.auto_lock_critical_section* target, synchronization.auto_lock_critical_section* _other) {
        *(int*)target = *(int*)_other;
        *(int*)_other = 0;
        return target;
    }
}
