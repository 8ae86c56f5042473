/*
 * Tests of a product's Files tab and of the My files page. Tapping a file streams it to the
 * viewer, and a file's sheet downloads, opens, shares and deletes it. The tab menu downloads or
 * deletes all of them, and My files lists only what was saved, across a relaunch.
 */
using System.IO;
using System.Linq;
using Xunit;

public class FilesTests : AppHarness
{
    /// <summary>
    /// Finds a saved file by the end of its name, or null when none matches. Saved files are named
    /// with an id, an underscore and the title, so "_" plus the title picks out one of them.
    /// </summary>
    string FilePath(string name) => Directory.GetFiles(FilesDir).SingleOrDefault(f => Path.GetFileName(f).EndsWith(name));

    [Fact]
    public void FilesDownloadOpenShareUpdateAndDeleteFromTheirSheets()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("MegaPointe");
        Tap("Files");
        Tap("MegaPointe user manual");
        Assert.Contains("Toast: Opening file...", Screen);
        // The viewer opens once the body is in, which the screen does not wait for.
        Assert.Contains("megapointe-manual.pdf (1572864 bytes)", WaitFor("megapointe-manual.pdf"));

        Tap("ic_more_vert", on: "MegaPointe datasheet");
        Answer("Download");
        WaitFor("Downloaded");
        Assert.Matches(@"MegaPointe datasheet[^\n]*Downloaded", Screen);
        Assert.NotNull(FilePath("_MegaPointe datasheet"));
        // A downloaded file opens from its local path rather than from the server.
        Assert.Contains("PDF viewer: " + FilePath("_MegaPointe datasheet"), Tap("MegaPointe datasheet"));

        Tap("ic_more_vert", on: "MegaPointe datasheet");
        Assert.Contains("Share sheet: ", Answer("Share"));
        Tap("ic_more_vert", on: "MegaPointe datasheet");
        Answer("Delete");
        Answer("Yes");
        Assert.Null(FilePath("_MegaPointe datasheet"));

        Tap("Menu");
        Answer("Download all");
        // Waiting on the count of files that begin with 100 before looking for the update notice
        // keeps the check from racing the writes.
        WaitUntil(() => Directory.GetFiles(FilesDir, "100*").Length == 3);
        WaitFor("Update available");
        Assert.Equal(3, Directory.GetFiles(FilesDir, "100*").Length);
        Assert.Matches(@"DMX chart[^\n]*Update available", Screen);
        Tap("Menu");
        Answer("Delete all");
        Answer("Yes");
        // Delete all removes every one of the files it downloaded.
        Assert.Empty(Directory.GetFiles(FilesDir, "100*"));
    }
}

public class MyFilesTests : AppHarness
{
    [Fact]
    public void MyFilesListsEveryDownloadedFile()
    {
        LaunchToCategories();
        Run("menu");
        Tap("My files");
        // With nothing downloaded, the page shows its empty message.
        Assert.Contains("Nothing to show", Screen);

        Run("menu");
        Tap("Products");
        Tap("Moving Heads");
        Tap("MegaPointe");
        Tap("Files");
        Download("MegaPointe datasheet", 1);

        // The relaunch shows that the list comes from the saved records and not from the session.
        Launch();
        Run("menu");
        Tap("My files");
        Assert.Contains("MegaPointe datasheet", Screen);
        Assert.DoesNotContain("MegaPointe user manual", Screen);
        Assert.DoesNotContain("Nothing to show", Screen);
    }
}
