// The example: Example FROM TO PATH, with dates as yyyy-mm-dd. It prints the days from FROM to TO,
// the segments of PATH, and its last segment without the extension.
internal static unsafe class Program
{
    private static void ReadDate(string text, datetime.datetime* date)
    {
        string[] parts = text.Split('-');
        // The fields of yyyy-mm-dd are passed in reverse, day then month then year; input without
        // two dashes or with a non-numeric field throws here.
        Module1.SetDateFromParts((datetime.CalendarDate*)date, int.Parse(parts[2]), int.Parse(parts[1]), int.Parse(parts[0]));
        // The time of day sits 12 bytes into the datetime and is zeroed, so only the dates affect
        // the count.
        Module1.SetTimeFromParts((datetime.TimeOfDay*)((byte*)date + 12), 0, 0, 0, 0);
    }

    private static void ToNative(string text, std.NativeString* native)
    {
        // The appended NUL ends the C-style string, and the pinned bytes are valid only inside
        // this block.
        fixed (byte* bytes = System.Text.Encoding.Default.GetBytes(text + "\0"))
        {
            Module1.InitNativeString(native, (sbyte*)bytes);
        }
    }

    private static int Main(string[] args)
    {
        if (args.Length != 3)
        {
            System.Console.Error.WriteLine("usage: Example FROM TO PATH  (dates as yyyy-mm-dd)");
            return 2;
        }
        datetime.datetime from, to;
        ReadDate(args[0], &from);
        ReadDate(args[1], &to);
        // The later date goes first, so the count is TO minus FROM.
        System.Console.WriteLine("days: " + Module1.CountDaysSince(&to, &from));

        std.NativeString path, segment, name;
        ToNative(args[2], &path);
        // Name starts empty, so a path with no segments prints an empty name.
        ToNative("", &name);
        strings.url_iterator iterator;
        for (Module1.InitUrlIterator(&iterator, &path); !Module1.IsUrlIteratorAtEnd(&iterator); Module1.NextUrlIterator(&iterator))
        {
            Module1.GetUrlSegment(&iterator, &segment);
            System.Console.WriteLine("segment: " + Module1.ReadStdStringAsString(&segment));
            // Each segment overwrites name, leaving the last one after the loop.
            Module1.AssignNativeString(&name, &segment);
            Module1.FreeNativeString(&segment);
        }
        Module1.ResetUrlIterator(&iterator);
        Module1.StripFileExtension(&name);
        System.Console.WriteLine("name: " + Module1.ReadStdStringAsString(&name));
        Module1.FreeNativeString(&name);
        // Path is freed only after the iterator built from it is reset.
        Module1.FreeNativeString(&path);
        return 0;
    }
}
