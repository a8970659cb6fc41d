// Helpers for the tests: library strings and filepaths made from .NET strings, as the rest of the
// program makes them from its own C strings.
internal static unsafe class Native
{
    internal static std.NativeString* String(string text)
    {
        var native = (std.NativeString*)Module1.@new(28u);
        fixed (byte* bytes = System.Text.Encoding.Default.GetBytes(text + "\0"))
        {
            Module1.InitNativeString(native, (sbyte*)bytes);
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
