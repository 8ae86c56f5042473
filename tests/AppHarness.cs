using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android;
using BRADENOR;
using BRADENOR.Droid;
using Plugin.Calendars;
using Plugin.Permissions;
using Stubs.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the content stand-in on a free loopback port and a fresh files folder, and starts
/// the app as MainActivity does on the Android stand-in; the person's actions go through the screen.
/// </summary>
public abstract class AppHarness : IDisposable
{
    protected readonly ContentServer Server = ContentServer.Start();
    protected readonly string FilesDir = Path.Combine(Path.GetTempPath(), "bradenor-test-" + Guid.NewGuid().ToString("N"));
    protected string Screen;

    protected AppHarness()
    {
        Environment.SetEnvironmentVariable("BRADENOR_BASE_URL", Server.BaseUrl);
        Environment.SetEnvironmentVariable("BRADENOR_FILES_DIR", FilesDir);
        Environment.SetEnvironmentVariable("BRADENOR_PUSH_TOKEN", null);
        // A device starts each test's app afresh: no permission or event survives.
        CrossPermissions.Current = new CrossPermissions();
        CrossCalendars.Current = new CrossCalendars();
    }

    protected App App => (App)Xamarin.Forms.Application.Current;

    /// <summary>
    /// Starts the app as a new process does, so the static root page of an earlier start is gone.
    /// </summary>
    protected string Launch(params string[] args)
    {
        typeof(App).GetProperty(nameof(App.RootPage)).SetValue(null, null);
        Screen = AndroidDevice.Launch(typeof(MainActivity).Assembly, args);
        // App's InitDB runs unawaited, so the person waits a moment for the tables before using
        // favourites or files.
        WaitUntil(() => File.Exists(Path.Combine(FilesDir, ApiConst.ProductFilesDB)));
        return Run("wait 300");
    }

    protected string Run(string command) => Screen = AndroidDevice.Run(command);

    /// <summary>
    /// Taps the numbered element nearest before the text on the first screen line that holds it
    /// (and the other text, when given).
    /// </summary>
    protected string Tap(string text, string on = null)
    {
        var line = Screen.Split('\n').FirstOrDefault(l => l.Contains(text) && l.Contains(on ?? text)) ?? throw new Xunit.Sdk.XunitException($"'{text}' not on screen:\n{Screen}");
        var numbers = Regex.Matches(line.Substring(0, line.IndexOf(text)), @"\[(\d+)\]");
        var number = numbers.Count > 0 ? numbers[numbers.Count - 1] : Regex.Match(line, @"\[(\d+)\]");
        return Run("tap " + number.Groups[1].Value);
    }

    /// <summary>
    /// Lets the app work on, as a person waits, until the text shows.
    /// </summary>
    protected string WaitFor(string text) => WaitUntil(() => Screen.Contains(text));

    /// <summary>
    /// Lets the app work on until the condition holds (at most ten seconds), for work the screen
    /// does not show, such as a download's body or a database write.
    /// </summary>
    protected string WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 40 && !condition(); i++)
            Run("wait 250");
        return Screen;
    }

    /// <summary>
    /// Answers the open dialog with the choice that reads as the text.
    /// </summary>
    protected string Answer(string text)
    {
        var number = Array.IndexOf(SheetChoices(), text) + 1;
        Assert.True(number > 0, $"no answer '{text}' on screen:\n{Screen}");
        return Run("answer " + number);
    }

    /// <summary>
    /// The choices of the open dialog, in the order the screen numbers them.
    /// </summary>
    protected string[] SheetChoices() => Regex.Matches(Screen, @"^answer \d+: (.*?)\r?$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Downloads the file from its menu and waits for its record.
    /// </summary>
    protected void Download(string title, int records)
    {
        Tap("ic_more_vert", on: title);
        Answer("Download");
        WaitUntil(() => SavedRecords("File") == records);
    }

    /// <summary>
    /// The records the app saved in a table of its database: a finished download's file, a
    /// toggled favourite.
    /// </summary>
    protected int SavedRecords(string table)
    {
        try
        {
            using (var db = new SQLite.SQLiteConnection(Path.Combine(FilesDir, ApiConst.ProductFilesDB)))
                return db.ExecuteScalar<int>($"select count(*) from [{table}]");
        }
        catch (SQLite.SQLiteException)
        {
            return 0;
        }
    }

    /// <summary>
    /// Launches past the promo popup onto the categories grid.
    /// </summary>
    protected string LaunchToCategories()
    {
        Launch();
        return Screen.Contains("DISCOVER MORE") ? Tap("img:(embedded)") : Screen;
    }

    public void Dispose()
    {
        var crashes = AndroidDevice.Crashes.ToList();
        Server.Stop();
        try { Directory.Delete(FilesDir, true); } catch (IOException) { }
        Assert.Empty(crashes);
    }
}
