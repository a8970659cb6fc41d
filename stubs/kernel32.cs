// Stand-in for kernel32: global memory, interlocked arithmetic, the tick count, the ANSI to UTF-16
// conversion, and the file-system calls (folders, delete, move, attributes, FindFirstFile), written
// over .NET. Paths may use either separator.
internal partial class Module1
{
    private static readonly System.Collections.Generic.Dictionary<int, System.Collections.Generic.Queue<string[]>> FindHandles = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Queue<string[]>>();
    private static int NextFindHandle = 1;
    private static readonly System.Collections.Generic.Dictionary<nint, int> GlobalLockCounts = new System.Collections.Generic.Dictionary<nint, int>();

    internal static unsafe void* GlobalAlloc(uint flags, uint bytes)
    {
        return @new(bytes);
    }

    /// <summary>
    /// The handle is the block itself. Each lock is counted, and GlobalUnlock returns the locks
    /// still held, 0 once the block is unlocked.
    /// </summary>
    internal static unsafe void* GlobalLock(void* memory)
    {
        GlobalLockCounts.TryGetValue((nint)memory, out int count);
        GlobalLockCounts[(nint)memory] = count + 1;
        return memory;
    }

    internal static unsafe int GlobalUnlock(void* memory)
    {
        if (!GlobalLockCounts.TryGetValue((nint)memory, out int count))
        {
            return 0;
        }
        if (count == 1)
        {
            GlobalLockCounts.Remove((nint)memory);
        }
        else
        {
            GlobalLockCounts[(nint)memory] = count - 1;
        }
        return count - 1;
    }

    internal static unsafe void* GlobalFree(void* memory)
    {
        delete(memory);
        return null;
    }

    internal static unsafe int InterlockedExchangeAdd(int* addend, int value)
    {
        return System.Threading.Interlocked.Add(ref *addend, value) - value;
    }

    internal static unsafe int InterlockedIncrement(int* addend)
    {
        return System.Threading.Interlocked.Increment(ref *addend);
    }

    internal static uint GetTickCount()
    {
        return (uint)System.Environment.TickCount;
    }

    /// <summary>
    /// Code page 3 is this thread's ANSI code page, here the system default. A null buffer of size 0
    /// asks for the length; too small a buffer, or no input, gives 0.
    /// </summary>
    internal static unsafe int MultiByteToWideChar(uint codePage, uint flags, sbyte* source, int count, char* destination, int size)
    {
        if (count == 0)
        {
            return 0;
        }
        int length = System.Text.Encoding.Default.GetCharCount((byte*)source, count);
        if (destination == null && size == 0)
        {
            return length;
        }
        if (size < length)
        {
            return 0;
        }
        return System.Text.Encoding.Default.GetChars((byte*)source, count, destination, size);
    }

    private static unsafe string ToHostPath(sbyte* path)
    {
        return new string(path).Replace('\\', System.IO.Path.DirectorySeparatorChar);
    }

    private static bool PathExists(string path)
    {
        return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
    }

    /// <summary>
    /// The parent of a path that ends in a separator is that of the folder it names.
    /// </summary>
    private static bool ParentExists(string path)
    {
        string parent = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar));
        return parent == null || System.IO.Directory.Exists(parent);
    }

    internal static unsafe int CreateDirectoryA(sbyte* pathName, _SECURITY_ATTRIBUTES* securityAttributes)
    {
        string path = ToHostPath(pathName);
        if (PathExists(path) || !ParentExists(path))
        {
            return 0;
        }
        System.IO.Directory.CreateDirectory(path);
        return 1;
    }

    internal static unsafe int DeleteFileA(sbyte* fileName)
    {
        string path = ToHostPath(fileName);
        // A read-only file is refused and stays.
        if (!System.IO.File.Exists(path) || (GetAttributes(path) & 0x1u) != 0u)
        {
            return 0;
        }
        System.IO.File.Delete(path);
        return 1;
    }

    internal static unsafe int MoveFileA(sbyte* existingFileName, sbyte* newFileName)
    {
        string source = ToHostPath(existingFileName);
        string target = ToHostPath(newFileName);
        if (!PathExists(source) || PathExists(target) || !ParentExists(target))
        {
            return 0;
        }
        if (System.IO.Directory.Exists(source))
        {
            System.IO.Directory.Move(source, target);
        }
        else
        {
            System.IO.File.Move(source, target);
        }
        return 1;
    }

    private static uint GetAttributes(string path)
    {
        // The read-only (0x1), hidden (0x2) and folder (0x10) bits; a file with none is normal (0x80).
        uint attributes = (uint)System.IO.File.GetAttributes(path) & 0x13u;
        return attributes == 0u ? 0x80u : attributes;
    }

    internal static unsafe uint GetFileAttributesA(sbyte* fileName)
    {
        string path = ToHostPath(fileName);
        return PathExists(path) ? GetAttributes(path) : uint.MaxValue;
    }

    /// <summary>
    /// Fills a WIN32_FIND_DATAA from the next entry (name, path): attributes at 0, the name at 44.
    /// No entry left gives 0.
    /// </summary>
    private static unsafe int FillFindData(System.Collections.Generic.Queue<string[]> entries, void* findData)
    {
        if (entries.Count == 0)
        {
            return 0;
        }
        string[] entry = entries.Dequeue();
        byte* data = (byte*)findData;
        for (int i = 0; i < 320; i++)
        {
            data[i] = 0;
        }
        *(uint*)data = GetAttributes(entry[1]);
        byte[] name = System.Text.Encoding.Default.GetBytes(entry[0]);
        System.Runtime.InteropServices.Marshal.Copy(name, 0, (nint)(data + 44), System.Math.Min(name.Length, 259));
        return 1;
    }

    /// <summary>
    /// The pattern is a folder and a mask such as "*". As on Windows, the "." and ".." entries come
    /// first. A missing folder gives INVALID_HANDLE_VALUE (-1).
    /// </summary>
    internal static unsafe void* FindFirstFileA(sbyte* fileName, void* findData)
    {
        string pattern = ToHostPath(fileName);
        string folder = System.IO.Path.GetDirectoryName(pattern);
        if (string.IsNullOrEmpty(folder))
        {
            folder = ".";
        }
        if (!System.IO.Directory.Exists(folder))
        {
            return (void*)-1;
        }
        var entries = new System.Collections.Generic.Queue<string[]>();
        entries.Enqueue(new[] { ".", folder });
        entries.Enqueue(new[] { "..", folder });
        foreach (string path in System.IO.Directory.GetFileSystemEntries(folder, System.IO.Path.GetFileName(pattern)))
        {
            entries.Enqueue(new[] { System.IO.Path.GetFileName(path), path });
        }
        int handle = NextFindHandle++;
        FindHandles[handle] = entries;
        FillFindData(entries, findData);
        return (void*)handle;
    }

    internal static unsafe int FindNextFileA(void* findFile, void* findData)
    {
        return FindHandles.TryGetValue((int)findFile, out var entries) ? FillFindData(entries, findData) : 0;
    }

    internal static unsafe int FindClose(void* findFile)
    {
        return FindHandles.Remove((int)findFile) ? 1 : 0;
    }
}
