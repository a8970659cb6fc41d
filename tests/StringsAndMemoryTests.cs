/*
 * Covers string comparison and conversion, the fixed-size memory pool, reference counting, buffer
 * copies, the spin lock with its movable scoped holder, and the float vector with inline storage.
 * Most checks read the native structures at fixed byte offsets, in blocks allocated with
 * Module1.@new or on the stack.
 */
using System;
using System.Linq;
using System.Threading;
using Xunit;

public unsafe class StringsAndMemoryTests
{
    [Fact]
    public void ComparesStripsAndConvertsStrings()
    {
        sbyte* abc = Native.CString("abcz");
        strings.StringRef left, right;
        // left views the first three characters of "abcz", and right starts at offset 2, giving
        // "cz".
        Module1.InitStringWithLength(&left, abc, 3u);
        Module1.InitStringFromCString(&right, abc + 2);
        // Length before content: "abc" is longer than "cz", "cz" sorts after "ab".
        Assert.True(Module1.CompareStrings(&left, &right) > 0);
        Assert.True(Module1.CompareStringRefs(&right, &left) < 0);
        Module1.InitStringWithLength(&left, abc, 2u);
        // At equal length the content decides, and "ab" sorts before "cz".
        Assert.True(Module1.CompareStrings(&left, &right) < 0);
        Assert.Equal(0, Module1.CompareStringRefs(&left, &left));
        Module1.delete(abc);

        std.NativeString* z = Native.String("z");
        std.NativeString* aa = Native.String("aa");
        std.NativeString* ab = Native.String("ab");
        // Native strings also compare length first, so one-character "z" is less than "aa".
        Assert.True(Module1.CompareNativeStrings(z, aa) < 0);
        Assert.True(Module1.CompareNativeStrings(ab, aa) > 0);
        Assert.Equal(0, Module1.CompareNativeStrings(aa, aa));
        sbyte* upper = Native.CString("LICENCE");
        sbyte* lower = Native.CString("licencf");
        // Only the given count of characters is compared: the first six match without regard to
        // case, and the seventh, e against f, gives -1.
        Assert.Equal(0, Module1.CompareStringsIgnoreCase(upper, lower, 6u));
        Assert.Equal(-1, Module1.CompareStringsIgnoreCase(upper, lower, 7u));

        foreach (var (name, stripped) in new[] { ("a.tar.gz", "a.tar"), ("README", "README") })
        {
            std.NativeString* file = Native.String(name);
            // Only the last extension is removed, and a name without a dot is left alone.
            Module1.StripFileExtension(file);
            Assert.Equal(stripped, Native.Text(file));
            Native.Free(file);
        }
        Assert.Equal("aa", Module1.ReadStdStringAsString(aa));
        Native.Free(z);
        Native.Free(aa);
        Native.Free(ab);
    }

    [Fact]
    public void FixedSizePoolUsesItsFreeListAndGrowsByPages()
    {
        byte* pool = stackalloc byte[48];
        var memoryPool = (memory.const_size_memory_pool*)pool;
        // Blocks are 20 bytes, two to a page; offset 24 holds 148, the same amount that the total
        // at offset 32 gains with each page.
        Module1.InitFixedSizeMemory((memory.const_size_memory*)pool, 20u, 2u, 0u);
        Assert.Equal(148, *(int*)(pool + 24));
        Module1.AllocatePoolBlock(memoryPool, 20u);
        void* second = Module1.AllocatePoolBlock(memoryPool, 20u);
        Assert.Equal(148, *(int*)(pool + 32));
        // After two allocations, the free list head at offset 4 is empty.
        Assert.Equal(0, *(int*)(pool + 4));
        // The free list has run dry, so the third block comes with a second page.
        Module1.AllocatePoolBlock(memoryPool, 20u);
        Assert.Equal(296, *(int*)(pool + 32));
        Assert.Equal(60, *(int*)(pool + 28));
        Module1.FreePoolBlock(memoryPool, second, 20u);
        // A freed block goes to the front of the free list and is the next one handed out.
        Assert.Equal((IntPtr)second, (IntPtr)Module1.AllocatePoolBlock(memoryPool, 20u));

        // A request of another size bypasses the pages; offsets 40 and 44 track its 100 bytes, and
        // freeing it brings offset 40 back to 0.
        void* other = Module1.AllocatePoolBlock(memoryPool, 100u);
        Assert.Equal(100, *(int*)(pool + 40));
        Assert.Equal(100, *(int*)(pool + 44));
        Module1.FreePoolBlock(memoryPool, other, 100u);
        Assert.Equal(0, *(int*)(pool + 40));
        // Destroying the pool returns its pages and zeroes the head and the page totals.
        Module1.DestroyFixedSizeMemoryPool(memoryPool);
        Assert.Equal(0, *(int*)pool);
        Assert.Equal(0, *(int*)(pool + 32));
        Assert.Equal(0, *(int*)(pool + 36));
    }

    [Fact]
    public void CountsReferencesAndAllocates()
    {
        uint count;
        var counter = (memory.reference_counter_ex*)&count;
        Module1.InitReferenceCounter(counter, 1u);
        Module1.AddReference(counter, 2u);
        // 1 + 2 - 1 leaves 2; the interlocked add then returns the new value, 2 + 5 = 7.
        Module1.ReleaseReference(counter, 1u);
        Assert.Equal(2u, Module1.GetReferenceCount(counter));
        Assert.Equal(7u, Module1.InterlockedAddAndGet(&count, 5u));

        int* source = stackalloc int[2];
        int* target = stackalloc int[2];
        source[0] = (int)Native.CString("data");
        source[1] = 5;
        target[0] = (int)Native.CString("old");
        // A raw buffer is a data pointer and a size; assignment copies the 5 bytes, text plus
        // terminator, into a buffer of its own.
        Module1.AssignBuffer((memory.raw_buffer*)target, (memory.raw_buffer*)source);
        Assert.Equal((5, "data"), (target[1], new string((sbyte*)target[0])));
        Assert.NotEqual(source[0], target[0]);
        Module1.delete((void*)source[0]);
        Module1.delete((void*)target[0]);
    }

    [Fact]
    public void SpinLockWaitsForItsHolder()
    {
        var spinLock = (synchronization.spin_lock*)Module1.@new(4u);
        Module1.InitSpinLock(spinLock);
        synchronization.auto_lock_spin_lock holder, moved;
        // holder takes the lock, so the worker below spins until it is released.
        Module1.AcquireAutoLockSpinLock(&holder, spinLock);
        bool entered = false;
        var thread = new Thread(() =>
        {
            synchronization.auto_lock_spin_lock other;
            Module1.AcquireAutoLockSpinLock(&other, spinLock);
            Volatile.Write(ref entered, true);
            Module1.ReleaseAutoLockSpinLock(&other);
        });
        thread.Start();
        Thread.Sleep(200);
        Assert.False(Volatile.Read(ref entered));
        // After the move only the new holder unlocks: releasing the old one does nothing.
        Module1.MoveAutoLockSpinLock(&moved, &holder);
        Module1.ReleaseAutoLockSpinLock(&holder);
        Thread.Sleep(200);
        Assert.False(Volatile.Read(ref entered));
        Module1.ReleaseAutoLockSpinLock(&moved);
        Assert.True(thread.Join(5000));
        Assert.True(entered);
        // Once every holder is gone, the lock word is back to 0.
        Assert.Equal(0, *(int*)spinLock);
        Module1.delete(spinLock);
    }

    [Fact]
    public void FloatStringKeepsItsValuesOnTheHeap()
    {
        var floats = (std.FloatVector*)Module1.@new(28u);
        // Starting empty, the first values live inline at offset 4 of the object itself.
        Module1.ReallocateFloatVector(floats, false, 0u);
        Assert.Equal(0u, Module1.GetFloatVectorSize(floats));
        Module1.AppendFloatValues(floats, 2u, 1.5f);
        Assert.Equal((IntPtr)((byte*)floats + 4), (IntPtr)Module1.GetFloatAt(floats, 0u));
        // Growing to five values moves them to a heap buffer.
        Module1.AppendFloatValues(floats, 3u, 2.5f);
        Assert.Equal(5u, Module1.GetFloatVectorSize(floats));
        Assert.NotEqual((IntPtr)((byte*)floats + 4), (IntPtr)Module1.GetFloatAt(floats, 0u));
        // Index 5, equal to the size, is allowed and reads 0 after the last value.
        Assert.Equal(new[] { 1.5f, 1.5f, 2.5f, 2.5f, 2.5f, 0f }, new[] { 0u, 1u, 2u, 3u, 4u, 5u }.Select(i => *Module1.GetFloatAt(floats, i)));
        Module1.ResetFloatVector(floats);
        Assert.Equal(0u, Module1.GetFloatVectorSize(floats));
        Module1.delete(floats);
    }

    [Fact]
    public void CheckedIndexesGoToTheInvalidParameterHandler()
    {
        var floats = (std.FloatVector*)Module1.@new(28u);
        Module1.ReallocateFloatVector(floats, false, 0u);
        Module1.AppendFloatValues(floats, 1u, 1f);
        // Index 2 is beyond the size of 1, so the checked access goes to the invalid parameter
        // handler, which shows up here as ArgumentException.
        Assert.Throws<ArgumentException>(() => Module1.GetFloatAt(floats, 2u));
        Module1.delete(floats);
    }
}
