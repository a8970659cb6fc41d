// Stand-in for the C runtime (msvcr90) that the module imported: the heap (new, delete), memory and
// C-string functions, _time64, abort, the checked iterators' failure handler, _cexit, the pointer
// encoding of the exit lists and the numbered global locks, written over .NET.
internal partial class Module1
{
    private static readonly nint PointerCookie = (nint)(System.Environment.TickCount | 1);
    private static readonly object[] GlobalLocks = { new object(), new object(), new object(), new object(), new object(), new object(), new object(), new object() };

    internal static unsafe void* @new(uint size)
    {
        return (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((int)(size == 0u ? 1u : size));
    }

    internal static unsafe void delete(void* block)
    {
        if (block != null)
        {
            System.Runtime.InteropServices.Marshal.FreeHGlobal((nint)block);
        }
    }

    internal static unsafe void* memcpy(void* destination, void* source, uint count)
    {
        System.Buffer.MemoryCopy(source, destination, count, count);
        return destination;
    }

    /// <summary>
    /// memcmp: the sign comes from the first differing byte, compared as unsigned.
    /// </summary>
    internal static unsafe int CompareMemory(sbyte* left, sbyte* right, uint count)
    {
        for (uint i = 0u; i < count; i++)
        {
            if ((byte)left[i] != (byte)right[i])
            {
                return (byte)left[i] < (byte)right[i] ? -1 : 1;
            }
        }
        return 0;
    }

    internal static unsafe uint GetCStringLength(sbyte* text)
    {
        uint length = 0u;
        while (text[length] != 0)
        {
            length++;
        }
        return length;
    }

    /// <summary>
    /// strrchr: the last occurrence of the character, the terminator included, or null.
    /// </summary>
    internal static unsafe sbyte* ReverseFindChar(sbyte* text, int character)
    {
        sbyte* found = null;
        for (sbyte* position = text; ; position++)
        {
            if (*position == (sbyte)character)
            {
                found = position;
            }
            if (*position == 0)
            {
                return found;
            }
        }
    }

    internal static unsafe long _time64(long* time)
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        if (time != null)
        {
            *time = now;
        }
        return now;
    }

    internal static void abort()
    {
        System.Environment.Exit(3);
    }

    internal static void _invalid_parameter_noinfo()
    {
        throw new System.ArgumentException("Invalid parameter passed to a C runtime function.");
    }

    /// <summary>
    /// The C runtime's exit processing without ending the process: its streams are flushed.
    /// </summary>
    internal static void _cexit()
    {
        System.Console.Out.Flush();
    }

    internal static unsafe void* _encode_pointer(void* pointer)
    {
        return (void*)((nint)pointer ^ PointerCookie);
    }

    /// <summary>
    /// The encoding is an XOR with the process's cookie, so decoding repeats it.
    /// </summary>
    internal static unsafe void* _decode_pointer(void* pointer)
    {
        return _encode_pointer(pointer);
    }

    internal static void cau(int lockIndex)
    {
        System.Threading.Monitor.Enter(GlobalLocks[lockIndex]);
    }

    internal static void cav(int lockIndex)
    {
        System.Threading.Monitor.Exit(GlobalLocks[lockIndex]);
    }
}
