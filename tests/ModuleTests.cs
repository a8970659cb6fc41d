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

    private static void LoadWhileTheStartIsUnderWay()
    {
        Module1.__native_startup_state = __enative_startup_state.__initializing;
        var support = (b.LanguageSupport*)Module1.@new(4u);
        Module1.InitializeHandleHolder(support);
        Module1.LoadCppModule(support);
    }

    [Fact]
    public void FailedStageComesOutAsLoadException()
    {
        // In a domain of its own, where the module has started afresh.
        AppDomain domain = AppDomain.CreateDomain("load", null, AppDomain.CurrentDomain.SetupInformation);
        try
        {
            var failure = Assert.Throws<Exception>(() => domain.DoCallBack(LoadWhileTheStartIsUnderWay));
            Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", failure.Message);
            Assert.IsType<InvalidOperationException>(failure.InnerException);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }
}
