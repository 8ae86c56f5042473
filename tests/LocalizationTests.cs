/*
 * Loads texts from the CSV shipped with the app and checks lookups. A known key gives its text,
 * and an unknown key comes back wrapped in question marks with the language code. A language file
 * in a later assembly overrides the defaults only for the keys it has.
 */
using System.Collections.Generic;
using System.Reflection;
using BRADENOR;
using Xamarin.Forms.Renvetro;
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void ShippedCsvGivesTextsAndMarksUnknownKeys()
    {
        var manager = new LocalizationManager();
        manager.LoadLocalizations(new List<Assembly> { typeof(App).Assembly }, "en");

        Assert.Equal("BRADENOR", manager.GetText("AppName"));
        Assert.Equal("Lighting, sound and stage equipment for shows, venues and events.", manager.GetText("AboutText1"));
        Assert.Equal("?NoSuchKey?en", manager.GetText("NoSuchKey"));
    }

    [Fact]
    public void LanguageFileOverridesTheDefaultTexts()
    {
        var manager = new LocalizationManager();
        manager.LoadLocalizations(new List<Assembly> { typeof(App).Assembly, typeof(LocalizationTests).Assembly }, "xx");

        Assert.Equal("Novinky, zpravy", manager.GetText("MenuItemNews"));
        Assert.Equal("Exhibitions", manager.GetText("MenuItemExhibitions"));
    }
}
