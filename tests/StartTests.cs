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
