/*
 * Tests of the product list and the product detail. Favourites move to the top and stay set across
 * a relaunch, and search matches titles whatever their case. The detail tabs show the gallery, the
 * texts, the promo links and the files menu.
 */
using Xunit;

public class ProductTests : AppHarness
{
    [Fact]
    public void ListPutsFavouritesFirstAndSearchesTitles()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Assert.Matches(@"MegaPointe[^\n]*\n[^\n]*Spot 600[^\n]*\n[^\n]*Beam 200", Screen);

        Tap("ic_favorite_border_red", on: "Beam 200");
        // The favourite is written to the database without waiting, so the test waits for the
        // record before it reloads the list.
        WaitUntil(() => SavedRecords("FavouriteItems") == 1);
        Run("back");
        Tap("Moving Heads");
        Assert.Matches(@"Beam 200[^\n]*ic_favorite_red[^\n]*\n[^\n]*MegaPointe", Screen);

        Tap("Search");
        // Upper-case input still finds the title, so the search ignores case.
        Run("search SPOT");
        Assert.Contains("Spot 600", Screen);
        Assert.DoesNotContain("Beam 200", Screen);
        Run("search nothing like it");
        Assert.Contains("Nothing to show", Screen);
    }

    [Fact]
    public void FavouriteFromTheDetailToolbarIsKept()
    {
        LaunchToCategories();
        Tap("LED Wash");
        Tap("Wash Strip 1000");
        Tap("Add to favourites");
        Assert.Contains("Remove from favourites", Screen);
        WaitUntil(() => SavedRecords("FavouriteItems") == 1);

        // A full relaunch still shows the heart set, so the favourite is read back from the
        // database.
        LaunchToCategories();
        Tap("LED Wash");
        Assert.Matches(@"Wash Strip 1000[^\n]*ic_favorite_red", Screen);
    }

    [Fact]
    public void DetailTabsShowGalleryTextsPromoAndFilesMenu()
    {
        LaunchToCategories();
        Tap("Moving Heads");
        Tap("MegaPointe");
        Assert.Matches(@"(?m)^img:\S*product-101-a\.png", Screen);
        Assert.Contains("Overview  A compact beam", Screen);
        Assert.Contains("-   Lamp 470 W", Screen);
        // The files menu belongs to the Files tab only, so it is absent on the first tab.
        Assert.DoesNotContain("toolbar: [1] Add to favourites  [2] Menu", Screen);

        // Tapping a thumbnail makes it the main image.
        Tap("product-101-b.png");
        Assert.Matches(@"(?m)^img:\S*product-101-b\.png", Screen);

        Tap("Promo");
        Assert.Contains("Browser: https://video.example/", Tap("VIDEO"));
        Tap("LEAFLET");
        // The leaflet opens in the viewer only after its body is in, so the test waits for it.
        Assert.Contains("PDF viewer: ", WaitFor("PDF viewer: "));

        Tap("Files");
        Assert.Contains("toolbar: [1] Add to favourites  [2] Menu", Screen);
        Assert.Contains("MegaPointe user manual", Screen);
    }
}
