using System;
using System.Collections.Generic;
using Xunit;

public unsafe class ModuleTests
{
    private static readonly List<string> Ran = new List<string>();

    private static void First()
    {
        Ran.Add("first");
    }

    private static void Second()
    {
        Ran.Add("second");
    }

    [Fact]
    public void ExitFunctionsRunOnceNewestFirstAtExit()
    {
        // The module's start (finished, should another test's thread have begun it) has built both
        // exit lists and is waiting for the exit.
        System.Runtime.CompilerServices.RuntimeHelpers.RunModuleConstructor(typeof(Module1).Module.ModuleHandle);
        Assert.True(Module1.IsInitialized());
        Assert.True(Module1.__onexitbegin_app_domain != null && Module1.py != null);
        Module1._AtModuleExit_m(&First);
        Module1._AtModuleExit_m(&Second);
        for (int i = 0; i < 40; i++)
        {
            Module1.RegisterFacet((std.locale.facet*)Module1.@new(4u));
        }
        Assert.Empty(Ran);
        // Two functions and, once for all facets, the facet tidy.
        long entries = ((long)Module1._decode_pointer(Module1.__onexitend_app_domain) - (long)Module1._decode_pointer(Module1.__onexitbegin_app_domain)) / sizeof(void*);
        Assert.Equal(3, entries);

        Module1.OnProcessExit(null, EventArgs.Empty);
        Assert.Equal(new[] { "second", "first" }, Ran);
        Assert.True(Module1.ru == null);
        Assert.False(Module1.HasLockObject());
        Module1.OnProcessExit(null, EventArgs.Empty);
        Module1._app_exit_callback();
        Assert.Equal(2, Ran.Count);
    }
}
