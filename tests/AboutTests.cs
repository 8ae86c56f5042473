/*
 * Two tests drive the side menu to the About page. The first checks its texts and version line,
 * the video link, the share event and the way to the offline cache page. The second fills that
 * cache from the initial download through to the images.
 */
using System.IO;
using Xunit;

public class AboutTests : AppHarness
{
    [Fact]
    public void AboutShowsTextsVersionLinksShareAndTheCache()
    {
        Launch();
        Run("menu");
        Tap("About");
        Assert.Contains("Browse the product catalogue", Screen);
        Assert.Contains("BRADENOR 1.0.0", Screen);
        // Tap returns the screen after the tap, so the browser line proves the icon opened its
        // link.
        Assert.Contains("Browser: ", Tap("ic_youtube.png"));
        Assert.Contains("I/Analytics: event About / Click / Share", Tap("Share"));

        Tap("Offline cache");
        Assert.Contains("=== Offline cache ===", Screen);
    }
}

public class CacheTests : AppHarness
{
    [Fact]
    public void CachePageDownloadsTheInitialCacheThenEveryImage()
    {
        Launch();
        Run("menu");
        Tap("About");
        Tap("Offline cache");
        WaitFor("Initial Cache Downloaded.");
        Assert.Matches(@"Initial Cache Downloaded.\s*\n0/\d+ Images", Screen);

        // The initial cache was already downloaded, so with the server failing the exhibitions
        // still come up from saved answers.
        Server.Failing = true;
        Launch();
        Run("menu");
        Tap("Exhibitions");
        Assert.Contains("Live Design", Screen);
        Server.Failing = false;

        Run("menu");
        Tap("About");
        Tap("Offline cache");
        WaitFor("download images");
        Tap("download images");
        WaitFor("Cache is ready.");
        Assert.Contains("Cache is ready.", Screen);
        // Exactly one saved file ends with the news image's name, so that image was written once.
        Assert.Single(Directory.GetFiles(FilesDir, "*images.news-3.png"));
    }
}
