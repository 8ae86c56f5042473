/*
 * Checks the rules the page-level jobs rest on: the API's cache of answers per URL and its
 * fallback, the view-model factory's argument matching, tab switching, list order, file sheets,
 * sorting and storage figures in My files, the choice of the nearest show, the promo empty state,
 * download outcomes and the retry of a failed token push. Several tests read state the screen does
 * not show through the kernel or the root page. ShowExhibitions serves edited data from a second
 * server for one launch.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BRADENOR;
using Ninject;
using Stubs.Server;
using Xamarin.Forms;
using Xunit;
using ProductCategory = BRADENOR.Models.ProductCategory;

/// <summary>
/// The rules, branches and error paths that the jobs rest on, one group of related cases a test.
/// </summary>
public class RuleTests : AppHarness
{
    [Fact]
    public async Task ApiCachesGoodAnswersPerUrlAndFallsBackToThemWhenTheServerFails()
    {
        Launch();
        var api = App.Kernel.Get<IApi>();

        var live = await api.GetProductsForCategory(1);
        Assert.True(live.IsOK);
        // Traced on this URL, the cache name drops the scheme and lowers the case; ':', '?' and
        // '&' become '_', while '/' and '=' become '.'.
        var cacheFile = $"127.0.0.1_{Server.Port}.products_categoryid.1_";
        Assert.Equal(cacheFile, ((ApiBase)api).UrlToFileName(Server.BaseUrl + "products?categoryId=1&"));
        Assert.True(File.Exists(Path.Combine(FilesDir, cacheFile)));

        // With the server failing, the saved answer comes back as OK while the status code still
        // carries the server error.
        Server.Failing = true;
        var cached = await api.GetProductsForCategory(1);
        Assert.True(cached.IsOK);
        Assert.Equal(HttpStatusCode.InternalServerError, cached.StatusCode);
        Assert.Equal(live.Data.Select(p => p.Title), cached.Data.Select(p => p.Title));

        // Category 3 was never fetched, so there is no file to fall back on and the result fails
        // with no data.
        var uncached = await api.GetProductsForCategory(3);
        Assert.False(uncached.IsOK);
        Assert.Null(uncached.Data);
    }

    /// <summary>
    /// A derived category shows that matching by type also accepts subclasses.
    /// </summary>
    class FeaturedCategory : ProductCategory
    {
    }

    [Fact]
    public void ViewModelFactoryMatchesArgumentsByTypeAndElseBuildsWithoutThem()
    {
        Launch();
        var factory = App.Kernel.Get<IViewModelFactory>();
        var category = new ProductCategory { Id = 2, Title = "LED Wash" };
        var featured = new FeaturedCategory { Id = 3, Title = "Followspots" };

        // The view model takes the argument whose type fits its category, wherever that argument
        // stands and even after a null.
        Assert.Same(category, factory.GetViewModel<ProductListViewModel>(category).Category);
        Assert.Same(category, factory.GetViewModel<ProductListViewModel>("LED Wash", 2, category).Category);
        Assert.Same(featured, factory.GetViewModel<ProductListViewModel>(featured).Category);
        Assert.Same(category, factory.GetViewModel<ProductListViewModel>(null, category).Category);

        // With no argument that fits, the factory still builds the view model, and it gets a new
        // empty category with Id 0.
        var unmatched = factory.GetViewModel<ProductListViewModel>("LED Wash");
        Assert.NotSame(category, unmatched.Category);
        Assert.Equal(0, unmatched.Category.Id);
    }

    [Fact]
    public void ProductTabsSwapOnSelectKeepThePageOnReselectAndShowTheFilesMenuOnlyOnFiles()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("MegaPointe");
        // The tab view model is read from the page on top of the detail stack, so its index and
        // content can be checked directly.
        var tabs = (ProductTabViewModel)VisibleViewModel();
        Assert.Equal(0, tabs.CurrentPageIndex);
        Assert.DoesNotContain("] Menu", Toolbar());

        Tap("Files");
        Assert.Equal(2, tabs.CurrentPageIndex);
        Assert.Contains("] Menu", Toolbar());
        Assert.Contains("MegaPointe user manual", Screen);

        Tap("Promo");
        Assert.Equal(1, tabs.CurrentPageIndex);
        Assert.DoesNotContain("] Menu", Toolbar());
        Assert.Contains("VIDEO", Screen);
        Assert.DoesNotContain("MegaPointe user manual", Screen);

        // Tapping the current tab again must keep the same content object and the same toolbar
        // items, not rebuild them.
        var content = tabs.CurrentContent;
        var toolbar = tabs.Page.ToolbarItems.ToList();
        Tap("Promo");
        Assert.Equal(1, tabs.CurrentPageIndex);
        Assert.Same(content, tabs.CurrentContent);
        Assert.Equal(toolbar, tabs.Page.ToolbarItems);

        // Anything but TabArgs is ignored.
        Device.BeginInvokeOnMainThread(() => tabs.OnTabSelected.Execute(2));
        // The command is posted to the main thread, so a short wait lets it run before the index
        // is checked; the index stays on Promo.
        Run("wait 100");
        Assert.Equal(1, tabs.CurrentPageIndex);
        Assert.Contains("VIDEO", Screen);
    }

    [Fact]
    public void ProductListKeepsServerOrderWithinFavouritesAndAClearedSearchRestoresIt()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("ic_favorite", on: "Beam 200");
        Tap("ic_favorite", on: "Spot 600");
        WaitUntil(() => SavedRecords("FavouriteItems") == 2);
        Run("back");
        Tap("Moving Heads");
        // The server order is the first product, the second, then the third. Favouriting the third
        // and then the second puts both on top in server order (second, third), ahead of the first
        // product.
        Assert.Equal(new[] { "Spot 600", "Beam 200", "MegaPointe" }, InScreenOrder("MegaPointe", "Spot 600", "Beam 200"));

        Tap("Search");
        Run("search xyz");
        Assert.Contains("Nothing to show", Screen);
        // An empty search restores the full list in the same favourites-first order.
        Run("search");
        Assert.DoesNotContain("Nothing to show", Screen);
        Assert.Equal(new[] { "Spot 600", "Beam 200", "MegaPointe" }, InScreenOrder("MegaPointe", "Spot 600", "Beam 200"));
    }

    [Fact]
    public void FileActionsFollowTheDownloadAndAnUpdateNewerThanTheLocalCopy()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("MegaPointe");
        Tap("Files");
        // The DMX chart's server date lies in the future, but a file not downloaded has no update.
        Assert.DoesNotContain("Update available", Screen);

        Tap("ic_more_vert", on: "MegaPointe user manual");
        Assert.Equal(new[] { "Open", "Download", "Share", "Cancel" }, SheetChoices());
        Answer("Download");
        // A saved file is named with its id, an underscore and its title, inside the files folder.
        var local = Path.Combine(FilesDir, "1001_MegaPointe user manual");
        WaitUntil(() => File.Exists(local));
        Assert.True(File.Exists(local));

        // Server date 15 September 2025, the copy written today: no update.
        Tap("ic_more_vert", on: "MegaPointe user manual");
        // Once the file is saved, Download becomes Delete. Update is offered only when the server
        // date is newer than the local copy's last write time.
        Assert.Equal(new[] { "Open", "Delete", "Share", "Cancel" }, SheetChoices());
        Answer("Cancel");

        // Setting the copy's write time back before the server date makes the Update choice
        // appear.
        File.SetLastWriteTime(local, new DateTime(2025, 1, 1));
        Tap("ic_more_vert", on: "MegaPointe user manual");
        Assert.Equal(new[] { "Open", "Update", "Delete", "Share", "Cancel" }, SheetChoices());
        Answer("Cancel");
    }

    [Fact]
    public void MyFilesSortsBySizeAndDateOffersTheReverseOnTheNextPickAndShowsTheStorage()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("Spot 600");
        Tap("Files");
        Download("Spot 600 user manual", 1);
        Run("back");
        Tap("MegaPointe");
        Tap("Files");
        Tap("Menu");
        Answer("Download all");
        // One file from the second product plus three from Download all make four records before
        // My files opens.
        WaitUntil(() => SavedRecords("File") == 4);
        Run("menu");
        Tap("My files");
        var titles = new[] { "MegaPointe user manual", "MegaPointe datasheet", "MegaPointe DMX chart", "Spot 600 user manual" };
        // The order as loaded is kept so the test can check that All restores it.
        var loaded = InScreenOrder(titles);

        // Each sort starts from the loaded list; a picked sort is offered reversed next time.
        Tap("Filter", on: "toolbar:");
        Assert.Equal(new[] { "All", "Size", "Name", "Date", "Cancel" }, SheetChoices());
        Answer("Date");
        // Date puts the newest first: the file downloaded first comes last.
        Assert.Equal(new[] { "MegaPointe DMX chart", "MegaPointe datasheet", "MegaPointe user manual", "Spot 600 user manual" }, InScreenOrder(titles));

        Tap("Filter", on: "toolbar:");
        Assert.Equal(new[] { "All", "Size", "Name", "Date (oldest first)", "Cancel" }, SheetChoices());
        Answer("Size");
        // Size puts the largest first: the 1572864-byte manual comes before the 48213-byte
        // datasheet.
        Assert.Equal(new[] { "MegaPointe user manual", "Spot 600 user manual", "MegaPointe datasheet", "MegaPointe DMX chart" }, InScreenOrder(titles));

        Tap("Filter", on: "toolbar:");
        // After Size is picked, only Size is offered reversed and Date is back to its plain label,
        // so only the last pick's reversal is remembered.
        Assert.Equal(new[] { "All", "Size (smallest first)", "Name", "Date", "Cancel" }, SheetChoices());
        Answer("Size (smallest first)");
        var smallestFirst = new[] { "MegaPointe DMX chart", "MegaPointe datasheet", "Spot 600 user manual", "MegaPointe user manual" };
        Assert.Equal(smallestFirst, InScreenOrder(titles));
        Tap("Filter", on: "toolbar:");
        Answer("Cancel");
        // Cancel leaves the current order as it was.
        Assert.Equal(smallestFirst, InScreenOrder(titles));

        Tap("Filter", on: "toolbar:");
        // Picking the reversed sort offers the forward label again next time.
        Assert.Equal(new[] { "All", "Size", "Name", "Date", "Cancel" }, SheetChoices());
        Answer("All");
        Assert.Equal(loaded, InScreenOrder(titles));

        // The service gives MB; the page shows GB and the used share as the bar.
        var storage = DependencyService.Get<IStorageSpaceService>();
        double total = storage.getStorageSpace(), free = storage.getStorageFreeSpace();
        var figures = Regex.Match(Screen, @"Total space: (\S+) GB  Free space: (\S+) GB");
        // Total is the MB figure divided by 1024 with one decimal, so 65536 MB shows as 64.0 GB.
        // Free space can change between readings, so it gets half a GB of leeway.
        Assert.Equal((total / 1024).ToString("0.0"), figures.Groups[1].Value);
        Assert.InRange(double.Parse(figures.Groups[2].Value), free / 1024 - 0.5, free / 1024 + 0.5);
        var bar = double.Parse(Regex.Matches(Screen, @"progress (\d+)%").Last().Groups[1].Value);
        // The bar is the used share in percent, within one point; 16384 MB free of 65536 gives
        // 75%.
        Assert.InRange(bar, (1 - free / total) * 100 - 1, (1 - free / total) * 100 + 1);
    }

    [Fact]
    public void ExhibitionsScrollToTheShowStillRunningBeforeLaterOnesAndPastTheEndedFirstOne()
    {
        // Stage Expo started yesterday and runs for a month: it has not ended, so it is the nearest.
        ShowExhibitions("\"2025-03-11\", \"endDate\": \"2025-03-14\"", $"\"{DateTime.Today.AddDays(-1):yyyy-MM-dd}\", \"endDate\": \"{DateTime.Today.AddDays(30):yyyy-MM-dd}\"");
        // The "> " row is the show the list scrolled to.
        Assert.Matches(@"Theatre Tech[^\n]*\n- [^\n]*Live Design[^\n]*\n> [^\n]*Stage Expo[^\n]*\n- [^\n]*Light Show", Screen);

        // Theatre Tech, listed first, has ended: the next upcoming show is still found.
        ShowExhibitions("\"2030-05-06\", \"endDate\": \"2030-05-08\"", "\"2020-05-06\", \"endDate\": \"2020-05-08\"");
        Assert.Matches(@"- [^\n]*Theatre Tech[^\n]*\n> [^\n]*Live Design", Screen);
    }

    /// <summary>
    /// Copies the server's data file with one show's dates replaced and serves it from a second
    /// server for one launch. It then opens the exhibitions list and waits for the scroll. If the
    /// replaced text is not in the file, the data stays as it was.
    /// </summary>
    void ShowExhibitions(string dates, string changedDates)
    {
        var dataFile = Path.Combine(Path.GetDirectoryName(typeof(ContentServer).Assembly.Location), "data.json");
        var changed = Path.GetTempFileName();
        File.WriteAllText(changed, File.ReadAllText(dataFile).Replace(dates, changedDates));
        using (var server = ContentServer.Start(0, changed))
        {
            Environment.SetEnvironmentVariable("BRADENOR_BASE_URL", server.BaseUrl);
            Launch();
            Run("menu");
            Tap("Exhibitions");
            // The list is read while the second server is still running, since the launch loads
            // from it.
            WaitFor("\n> ");
        }
        File.Delete(changed);
    }

    [Fact]
    public void PromoTabSaysNoItemsOnlyWhenTheProductHasNeitherVideoNorLeaflet()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("Beam 200");
        Tap("Promo");
        Assert.Contains("No items available", Screen);
        Assert.DoesNotContain("VIDEO", Screen);

        // A missing link reaches the view model as "False" (written back by the card's two-way
        // IsTouchable binding), so one link alone must still count as content.
        Run("back");
        // This product has a video but no leaflet, so the tab shows the video only and no empty
        // message.
        Tap("Spot 600");
        Tap("Promo");
        Assert.Contains("VIDEO", Screen);
        Assert.DoesNotContain("LEAFLET", Screen);
        Assert.DoesNotContain("No items available", Screen);

        Run("back");
        Run("back");
        Tap("LED Wash");
        Tap("Wash 400");
        Tap("Promo");
        Assert.Contains("LEAFLET", Screen);
        Assert.DoesNotContain("VIDEO", Screen);
        Assert.DoesNotContain("No items available", Screen);
    }

    /// <summary>
    /// Runs the given action on each report, on the calling thread, so a test can act from inside a
    /// download as soon as progress is reported.
    /// </summary>
    sealed class OnReport : IProgress<double>
    {
        public Action<double> Action;
        public void Report(double value) => Action(value);
    }

    [Fact]
    public async Task FilesManagerSavesTheFileOrReportsAnErrorStatusNoConnectionOrCancelled()
    {
        Launch();
        var files = App.Kernel.Get<FilesManager>();

        // No progress reporter is needed; the saved file has the full 48213 bytes.
        var ok = await files.DownloadAndSaveFile(Server.BaseUrl + "files/megapointe-datasheet.pdf", null, "ok", 48213, CancellationToken.None);
        Assert.Equal(DownloadFileResult.OK, ok);
        Assert.Equal(48213, new FileInfo(Path.Combine(FilesDir, "ok")).Length);

        Server.Failing = true;
        var failed = await files.DownloadAndSaveFile(Server.BaseUrl + "files/megapointe-datasheet.pdf", null, "failed", 48213, CancellationToken.None);
        Server.Failing = false;
        // A failed download leaves no file behind, whichever non-OK result it reports.
        Assert.NotEqual(DownloadFileResult.OK, failed);
        Assert.False(File.Exists(Path.Combine(FilesDir, "failed")));

        // A listener on port 0 gets a free port and gives it back at once, so the connection to it
        // is refused and the result is NoConnection.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var offline = await files.DownloadAndSaveFile($"http://127.0.0.1:{closedPort}/files/x.pdf", null, "offline", 0, CancellationToken.None);
        Assert.Equal(DownloadFileResult.NoConnection, offline);
        Assert.False(File.Exists(Path.Combine(FilesDir, "offline")));

        // Cancelled after the first progress report, while the body streams in.
        var cancel = new CancellationTokenSource();
        // Cancelling at the first report stops the stream and returns Cancelled, leaving a partial
        // file shorter than the full 1572864 bytes.
        var cut = await files.DownloadAndSaveFile(Server.BaseUrl + "files/megapointe-manual.pdf", new OnReport { Action = _ => cancel.Cancel() }, "cut", 1572864, cancel.Token);
        Assert.Equal(DownloadFileResult.Cancelled, cut);
        Assert.True(new FileInfo(Path.Combine(FilesDir, "cut")).Length < 1572864);
    }

    [Fact]
    public void TokenPushThatFailsIsNotMarkedSyncedAndIsRetriedWithTheSameToken()
    {
        Launch();
        var user = App.Kernel.Get<UserData>();
        Run("token tok-a");
        Assert.True(user.IsTokenSynced);

        // The failing server's answer falls back to tok-a's cached answer, which must not count.
        Server.Failing = true;
        Run("token tok-b");
        Assert.Equal("tok-b", user.Token);
        // The new token is kept on the user but not marked synced, and the server never received
        // it.
        Assert.False(user.IsTokenSynced);
        Assert.DoesNotContain("tok-b", Server.Tokens);

        Server.Failing = false;
        // Sending the same token again once the server answers retries it and marks it synced; the
        // server now holds both tokens in order.
        Run("token tok-b");
        Assert.True(user.IsTokenSynced);
        Assert.Equal(new[] { "tok-a", "tok-b" }, Server.Tokens);
    }

    /// <summary>
    /// Reads the binding context of the page on top of the root page's detail navigation stack.
    /// </summary>
    object VisibleViewModel() => ((NavigationPage)BRADENOR.App.RootPage.Detail).CurrentPage.BindingContext;

    /// <summary>
    /// Gives the screen's toolbar line, or an empty string when there is none, so the checks never
    /// see null.
    /// </summary>
    string Toolbar() => Screen.Split('\n').FirstOrDefault(l => l.StartsWith("toolbar:")) ?? "";

    /// <summary>
    /// Orders the texts by where each first appears on the screen. Every text must be present,
    /// since IndexOf gives -1 for a missing text, which would sort it first.
    /// </summary>
    string[] InScreenOrder(params string[] texts)
    {
        Assert.All(texts, t => Assert.Contains(t, Screen));
        return texts.OrderBy(t => Screen.IndexOf(t)).ToArray();
    }
}
