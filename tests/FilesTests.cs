/*
 * Checks the file helpers against a real temporary folder that each test gets fresh and deletes
 * afterwards. They cover Win32-style file calls, filepath objects built from a string and a flag
 * word, and file names assembled from base and extension. They also cover the hash-based collector
 * that gathers paths, a checked vector of filepaths and the iterator that splits a path into
 * segments. Filepath objects are 60-byte blocks from Module1.@new that must be released and then
 * deleted. The collector's contents are read back through hash-map iterators with the folder
 * prefix cut off, and in the checks shown flag 2 marks a folder to walk and flag 1 means
 * read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

public unsafe class FilesTests : IDisposable
{
    /// <summary>
    /// A unique name per instance; xUnit creates the class anew for each test, so tests never share
    /// files.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));

    public FilesTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    private static files.filepath* Filepath(string path, int flags)
    {
        // InitFilepath keeps its own copy of the text, since the C string is deleted right after.
        var filepath = (files.filepath*)Module1.@new(60u);
        sbyte* chars = Native.CString(path);
        Module1.InitFilepath(filepath, chars, flags);
        Module1.delete(chars);
        return filepath;
    }

    private static void Free(files.filepath* filepath)
    {
        Module1.ReleaseFilepath(filepath);
        Module1.delete(filepath);
    }

    private List<string> Collected(files.files_collector* collector)
    {
        var paths = new List<string>();
        std.HashMap.HashNode position, end;
        Module1.GetCollectorBegin(collector, &position);
        for (Module1.GetCollectorEnd(collector, &end); Module1.HashIteratorsDiffer((std.HashMap.HashIterator*)&position, (std.HashMap.HashIterator*)&end); Module1.AdvanceHashIterator((std.HashMap.HashIterator*)&position))
        {
            // Paths come back as the folder, a separator and the relative part, so folder.Length +
            // 1 characters are cut.
            paths.Add(Native.Text((std.NativeString*)Module1.GetIteratorFilePath((std.HashMap.HashIterator*)&position)).Substring(folder.Length + 1));
        }
        return paths;
    }

    [Fact]
    public void FileSystemCallsSucceedAndFailAsWin32Does()
    {
        sbyte* sub = Native.CString(folder + "\\sub");
        sbyte* missing = Native.CString(folder + "/none/sub");
        // Results are 1 or 0 as Win32 gives them: creating an existing folder fails, as does
        // creating one whose parent is missing, while a trailing separator is accepted.
        Assert.Equal(1, Module1.CreateDirectory(sub, null));
        Assert.Equal(0, Module1.CreateDirectory(sub, null));
        Assert.Equal(0, Module1.CreateDirectory(missing, null));
        Assert.Equal(1, Module1.CreateDirectory(Native.CString(folder + "/trail/"), null));
        Assert.True(Directory.Exists(Path.Combine(folder, "trail")));
        File.WriteAllText(Path.Combine(folder, "a.lic"), "key");
        File.WriteAllText(Path.Combine(folder, "b.lic"), "key");
        sbyte* a = Native.CString(folder + "/a.lic");
        sbyte* b = Native.CString(folder + "/b.lic");
        sbyte* c = Native.CString(folder + "/sub/c.lic");
        // Moving onto an existing file fails; moving to a free name in an existing folder
        // succeeds, and a second move fails because the source is gone.
        Assert.Equal(0, Module1.MoveFile(a, b));
        Assert.Equal(1, Module1.MoveFile(a, c));
        Assert.Equal(0, Module1.MoveFile(a, c));
        Assert.True(File.Exists(Path.Combine(folder, "sub", "c.lic")));
        Assert.Equal(1, Module1.DeleteFile(c));
        Assert.Equal(0, Module1.DeleteFile(c));
        File.SetAttributes(Path.Combine(folder, "b.lic"), FileAttributes.ReadOnly);
        // A read-only file is not deleted.
        Assert.Equal(0, Module1.DeleteFile(b));
        Assert.True(File.Exists(Path.Combine(folder, "b.lic")));

        // FileExists asks the disk only for a path whose flag bit 1 is set.
        files.filepath* flagged = Filepath(folder + "/b.lic", 1);
        files.filepath* unflagged = Filepath(folder + "/b.lic", 0);
        files.filepath* gone = Filepath(folder + "/a.lic", 1);
        Assert.True(Module1.FileExists(flagged));
        Assert.False(Module1.FileExists(unflagged));
        Assert.False(Module1.FileExists(gone));
        Free(flagged);
        Free(unflagged);
        Free(gone);
    }

    [Fact]
    public void FilePathsAndNames()
    {
        files.filepath* path = Filepath("keys/old/report.lic", 2);
        files.filepath* other = Filepath("c:\\old\\x.txt", 1);
        // The name is the part after the last separator, whether / or \.
        Assert.Equal("report.lic", Native.Text(Module1.GetFilePathName(path)));
        Assert.Equal("x.txt", Native.Text(Module1.GetFilePathName(other)));
        Assert.True(Module1.IsFilePathFolder(path));
        Assert.False(Module1.IsFilePathFile(path));
        Assert.True(Module1.IsFilePathReadOnly(other));
        // Swapping exchanges the whole path, text and flags together, as the folder check on the
        // other object shows.
        Module1.SwapFilePaths(path, other);
        Assert.Equal("x.txt", Native.Text(Module1.GetFilePathName(path)));
        Assert.Equal("keys/old/report.lic", Native.Text(Module1.GetFilepathString(other)));
        Assert.True(Module1.IsFilePathFolder(other));
        Module1.AssignFilePath(path, other);
        Assert.Equal("keys/old/report.lic", Native.Text(Module1.GetFilepathString(path)));
        // Assignment copies the text into a separate buffer rather than sharing one.
        Assert.NotEqual((IntPtr)Module1.GetCString((std.NativeString*)path), (IntPtr)Module1.GetCString((std.NativeString*)other));
        Assert.Equal("report.lic", Native.Text(Module1.GetFilePathName(other)));
        Free(path);
        Free(other);

        // A file name is three 28-byte native strings in a row, each set to empty before use.
        var name = (files.file_name*)Module1.@new(84u);
        sbyte* empty = Native.CString("");
        for (int offset = 0; offset < 84; offset += 28)
        {
            Module1.InitNativeString((std.NativeString*)((byte*)name + offset), empty);
        }
        std.NativeString* baseName = Native.String("report");
        std.NativeString* extension = Native.String("lic");
        Module1.SetFileBaseName(name, baseName);
        Assert.Equal("report", Native.Text(Module1.GetFileNameText(name)));
        Module1.SetFileExtension(name, extension);
        // Once an extension is set, the text joins base and extension with a dot.
        Assert.Equal("report.lic", Native.Text(Module1.GetFileNameText(name)));
        std.NativeString* key = Native.String("key");
        // A different extension replaces the old one.
        Module1.UpdateExtensionIfChanged(name, key);
        Assert.Equal("report.key", Native.Text(Module1.GetFileNameText(name)));
        Native.Free(baseName);
        Native.Free(extension);
        Native.Free(key);
    }

    [Fact]
    public void CollectorKeepsEachFileOnceAndWalksFolders()
    {
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        Directory.CreateDirectory(Path.Combine(folder, ".git"));
        foreach (string file in new[] { "a.lic", ".hidden", "sub/b.lic", ".git/c.lic" })
        {
            File.WriteAllText(Path.Combine(folder, file), file);
        }
        var collector = (files.files_collector*)Module1.@new(28u);
        Module1.InitFilesCollector(collector);
        files.filepath* single = Filepath(folder + "/a.lic", 0);
        // Paths are keyed in a hash map, so adding the same path twice keeps one entry.
        Module1.AddFilePath(collector, single);
        Module1.AddFilePath(collector, single);
        Assert.Equal(new[] { "a.lic" }, Collected(collector));
        files.filepath* top = Filepath(folder, 2);
        // Walking the folder adds sub/b.lic but not a.lic again, and skips both the file and the
        // folder whose names start with a dot; nested paths use / as separator.
        Module1.AddFilePath(collector, top);
        Assert.Equal(new[] { "a.lic", "sub/b.lic" }, Collected(collector));
        Module1.ClearFilesCollector(collector);
        Module1.delete(collector);
        Free(single);
        Free(top);
    }

    [Fact]
    public void FolderWalkReadsThreeLevels()
    {
        Directory.CreateDirectory(Path.Combine(folder, "1", "2", "3"));
        foreach (string file in new[] { "0.txt", "1/1.txt", "1/2/2.txt", "1/2/3/3.txt" })
        {
            File.WriteAllText(Path.Combine(folder, file), file);
        }
        var collector = (files.files_collector*)Module1.@new(28u);
        Module1.InitFilesCollector(collector);
        files.filepath* top = Filepath(folder, 2);
        // The walk reaches files in the top folder and two levels below it, so 1/2/3/3.txt is left
        // out.
        Module1.AddFilePath(collector, top);
        List<string> paths = Collected(collector);
        // Hash order is not sorted order, so the list is sorted before comparing.
        paths.Sort(StringComparer.Ordinal);
        Assert.Equal(new[] { "0.txt", "1/1.txt", "1/2/2.txt" }, paths);
        Module1.ClearFilesCollector(collector);
        Module1.delete(collector);
        Free(top);
    }

    [Fact]
    public void VectorOfFilepathsHasCheckedIterators()
    {
        files.filepath* value = Filepath("keys/report.lic", 0);
        var vector = (std.FileVector*)Module1.@new(24u);
        // The vector starts with three copies of the filepath, each with the same name.
        Module1.InitFileVector(vector, 3u, value);
        var position = (std.FileVectorCursor*)Module1.@new(16u);
        // Both cursors are 8 bytes and share one 16-byte allocation, so only position is deleted
        // at the end.
        var end = (std.FileVectorCursor*)((byte*)position + 8);
        Module1.GetVectorBegin(vector, position);
        Module1.GetVectorEnd(vector, end);
        int count = 0;
        for (; Module1.VectorIteratorsDiffer((std.ChunkIteratorHandle*)position, (std.ChunkIteratorHandle*)end); Module1.AdvanceVectorIterator((std.ChunkIteratorHandle*)position))
        {
            Assert.Equal("report.lic", Native.Text(Module1.GetFilePathName(Module1.GetVectorIteratorValue((std.ChunkIteratorHandle*)position))));
            count++;
        }
        Assert.Equal(3, count);
        // Iterators are checked: stepping past the end raises ArgumentException rather than
        // reading outside the storage.
        Assert.Throws<ArgumentException>(() => Module1.AdvanceVectorIterator((std.ChunkIteratorHandle*)end));
        Module1.GetVectorBegin(vector, position);
        Module1.OffsetIterator(position, 2);
        // Position sits at index 2 and end at 3, so the difference is -1 one way and 1 the other.
        Assert.Equal(-1, Module1.VectorIteratorDifference((std.ChunkIteratorHandle*)position, (std.ChunkIteratorHandle*)end));
        Assert.Equal(1, Module1.VectorIteratorDifference((std.ChunkIteratorHandle*)end, (std.ChunkIteratorHandle*)position));
        Module1.OffsetIterator(position, 1);
        Assert.False(Module1.VectorIteratorsDiffer((std.ChunkIteratorHandle*)position, (std.ChunkIteratorHandle*)end));
        // From index 3, moving to 4 past the end or to -1 before the start both throw.
        Assert.Throws<ArgumentException>(() => Module1.OffsetIterator(position, 1));
        Assert.Throws<ArgumentException>(() => Module1.OffsetIterator(position, -4));
        Module1.FreeVectorStorage(vector);
        Assert.Equal(0u, Module1.GetVectorCount(vector));
        // After freeing, reserving sets capacity 5 without adding elements.
        Module1.ReserveVector(vector, 5u);
        Assert.Equal((0u, 5u), (Module1.GetVectorCount(vector), Module1.GetVectorCapacity(vector)));
        Module1.FreeVectorStorage(vector);
        Module1.DestroyLnNode((std.LnNode*)vector);
        Module1.delete(vector);
        Module1.delete(position);
        Free(value);
    }

    private static List<string> Segments(string text)
    {
        var segments = new List<string>();
        std.NativeString* path = Native.String(text);
        strings.url_iterator iterator;
        std.NativeString segment;
        // Each segment is copied into a fresh native string that must be freed before the next
        // step. Runs of separators, including leading and trailing ones, yield no empty segments.
        for (Module1.InitUrlIterator(&iterator, path); !Module1.IsUrlIteratorAtEnd(&iterator); Module1.NextUrlIterator(&iterator))
        {
            Module1.GetUrlSegment(&iterator, &segment);
            segments.Add(Native.Text(&segment));
            Module1.FreeNativeString(&segment);
        }
        Module1.ResetUrlIterator(&iterator);
        Native.Free(path);
        return segments;
    }

    [Fact]
    public void PathSegmentsSkipSeparatorRuns()
    {
        Assert.Equal(new[] { "a", "bc", "d" }, Segments("a//bc/d"));
        Assert.Empty(Segments("///"));
        // Spaces and dots inside a segment are kept.
        Assert.Equal(new[] { "keys", "a long segment name.lic" }, Segments("/keys/a long segment name.lic/"));
    }
}
