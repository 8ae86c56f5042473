/*
 * Launch and navigation tests. The app opens on the products page with a side menu of its
 * sections, and tapping a menu item shows that page with only that item selected. Launch arguments
 * from a notification open the named section and item, and an unknown type falls back to products.
 */
using System.Linq;
using BRADENOR;
using Xunit;

public class StartTests : AppHarness
{
    [Fact]
    public void StartShowsProductsWithTheSideMenu()
    {
        Launch();
        Assert.Contains("=== Products ===", Screen);
        Assert.Contains("Moving Heads", Screen);

        Run("menu");
        Assert.Contains("Products", Screen);
        Assert.Contains("News", Screen);
        Assert.Contains("Exhibitions", Screen);
        Assert.Contains("My files", Screen);
        Assert.Contains("About", Screen);
    }
}

public class NavigationTests : AppHarness
{
    [Fact]
    public void SideMenuShowsTheTappedPageWithOnlyThatItemSelected()
    {
        Launch();
        Run("menu");
        Tap("News");

        Assert.Contains("=== News ===", Screen);
        var items = App.RootPage.SideMenuViewModel.SideMenuItems;
        // Only the tapped item is selected; the others are cleared.
        Assert.Equal(new[] { "News" }, items.Where(i => i.IsSelected).Select(i => i.Caption));
    }

    [Fact]
    public void NotificationOpensItsSectionAndItem()
    {
        // The type and the id come as command-line pairs, the way a notification starts the app.
        Launch("--type", "product", "--id", "101");
        Assert.Contains("Overview", Screen);
        Assert.Contains("MegaPointe", Screen);

        Launch("--type", "news", "--id", "2");
        Assert.Contains("=== Training days in spring ===", Screen);
        // The news item opens under the News entry, which is the second item of the menu.
        Assert.True(App.RootPage.SideMenuViewModel.SideMenuItems[1].IsSelected);

        Launch("--type", "exhibition", "--id", "1");
        Assert.Contains("=== Exhibitions ===", Screen);

        Launch("--type", "unknown", "--id", "1");
        Assert.Contains("=== Products ===", Screen);
    }
}
