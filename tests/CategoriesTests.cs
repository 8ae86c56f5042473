/*
 * Tests of the categories start page: the two-column grid, Reload after a failed first load, reuse
 * of saved answers while the server fails, the promo popup that returns on each launch until it is
 * closed, and the layouts after rotation.
 */
using BRADENOR;
using Ninject;
using Xunit;

public class CategoriesTests : AppHarness
{
    [Fact]
    public void GridOfTwoColumnsOpensACategoryAndOffersReloadWhenTheServerFails()
    {
        // The first launch cannot load, so Reload must fetch again once the server answers; the
        // embedded image tap then closes the promo popup.
        Server.Failing = true;
        Launch();
        Assert.Contains("The content could not be loaded.", Screen);
        Server.Failing = false;
        Tap("Reload");
        Tap("img:(embedded)");
        // Two categories share a line and the third wraps onto the next, which is the two-column
        // grid.
        Assert.Matches(@"Moving Heads \| .*LED Wash\s*\n.*Followspots", Screen);

        Tap("LED Wash");
        Assert.Contains("=== LED Wash ===", Screen);
        Assert.Contains("Wash 400", Screen);
        Assert.DoesNotContain("MegaPointe", Screen);
    }

    [Fact]
    public void CachedAnswersAreShownWhenTheServerFails()
    {
        LaunchToCategories();
        // Opening the category saves its answer, which the next launch reads back while the server
        // fails.
        Tap("Followspots");
        Server.Failing = true;

        Launch();
        Assert.Contains("Moving Heads", Screen);
        Tap("Followspots");
        Assert.Contains("Followspot 2K", Screen);
    }

    [Fact]
    public void PromoPopupStaysUntilClosedAndDiscoverMoreOpensThePromoProduct()
    {
        Launch();
        Assert.Contains("DISCOVER MORE", Screen);
        // The popup was not closed on the first launch, so it shows again on the second.
        Launch();
        Tap("DISCOVER MORE");
        Assert.Contains("=== MegaPointe ===", Screen);
        Assert.True(App.Kernel.Get<UserData>().PromoShowed);

        Launch();
        Assert.DoesNotContain("DISCOVER MORE", Screen);
    }

    [Fact]
    public void RotatingRearrangesCategoriesAndTheTabBar()
    {
        LaunchToCategories();
        Run("rotate");
        Assert.Matches(@"Moving Heads \| .*LED Wash \| .*Followspots", Screen);

        Tap("Moving Heads");
        Tap("MegaPointe");
        // Upright, the detail tabs do not sit on one line; after a rotation all three do.
        Assert.DoesNotMatch(@"Info \| .*Promo \| .*Files", Screen);
        Run("rotate");
        Assert.Matches(@"Info \| .*Promo \| .*Files", Screen);

        Tap("Promo");
        Assert.Matches(@"VIDEO .*LEAFLET", Run("rotate"));
        Run("rotate");
        Assert.Matches(@"VIDEO\s*\n.*LEAFLET", Screen);
    }
}
