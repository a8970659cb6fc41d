using Xunit;

public unsafe class SmokeTests
{
    [Fact]
    public void StripsTheExtension()
    {
        std.NativeString* name = Native.String("report.lic");
        Module1.StripFileExtension(name);
        Assert.Equal("report", Native.Text(name));
        Native.Free(name);
    }
}
