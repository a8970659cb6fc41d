// Helpers for the tests: the library's strings and C strings made from .NET strings, as the rest of
// the program makes them from its own.
internal static unsafe class Native
{
    internal static sbyte* CString(string text)
    {
        byte[] bytes = System.Text.Encoding.Default.GetBytes(text + "\0");
        var chars = (sbyte*)Module1.@new((uint)bytes.Length);
        System.Runtime.InteropServices.Marshal.Copy(bytes, 0, (System.IntPtr)chars, bytes.Length);
        return chars;
    }

    internal static std.NativeString* String(string text)
    {
        var native = (std.NativeString*)Module1.@new(28u);
        sbyte* chars = CString(text);
        Module1.InitNativeString(native, chars);
        Module1.delete(chars);
        return native;
    }

    internal static std.NativeString* Bytes(params byte[] bytes)
    {
        std.NativeString* native = String("");
        fixed (byte* data = bytes)
        {
            Module1.AppendChars(native, (sbyte*)data, (uint)bytes.Length);
        }
        return native;
    }

    internal static string Text(std.NativeString* native)
    {
        return Module1.ReadStdStringAsString(native);
    }

    internal static void Free(std.NativeString* native)
    {
        Module1.FreeNativeString(native);
        Module1.delete(native);
    }
}
