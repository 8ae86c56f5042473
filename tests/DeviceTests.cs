/*
 * Two device checks. Each push token is posted to the server once and then marked as synced. A
 * font asset is loaded on its first use and served from the cache after that, as the console log
 * shows.
 */
using System;
using System.IO;
using BRADENOR;
using BRADENOR.Droid;
using Ninject;
using Xunit;

public class PushTokenTests : AppHarness
{
    [Fact]
    public void EachNewTokenIsPushedOnceAndRememberedAsSynced()
    {
        Environment.SetEnvironmentVariable("BRADENOR_PUSH_TOKEN", "first-token");
        Launch();
        Run("token second-token");
        Assert.Equal(new[] { "first-token", "second-token" }, Server.Tokens);
        Assert.True(App.Kernel.Get<UserData>().IsTokenSynced);

        // Relaunching with a token the server already has posts nothing, so the count stays at
        // two.
        Environment.SetEnvironmentVariable("BRADENOR_PUSH_TOKEN", "second-token");
        Launch();
        Assert.Equal(2, Server.Tokens.Count);
    }
}

public class FontCacheTests : AppHarness
{
    [Fact]
    public void EachFontAssetIsLoadedOnceThenServedFromTheCache()
    {
        Launch();
        // The console is redirected only around the two reads, so the log holds just their lines,
        // and the finally block restores it even if the assert throws.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Assert.Same(AndroidFontCache.Instance.SemiboldFont, AndroidFontCache.Instance.SemiboldFont);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("FontCache: MISS AvenirNextLTPro-Demi.ttf" + Environment.NewLine + "FontCache: HIT AvenirNextLTPro-Demi.ttf" + Environment.NewLine, log.ToString());
    }
}
