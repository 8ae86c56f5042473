/*
 * Builds the About screen as one scrolling column: a bold intro text, a centred logo, five more
 * localized paragraphs, two rows of social-media icons and a small centred app-version label. The
 * two toolbar items and every social icon bind to commands by name, so they resolve against
 * whatever binding context the page is given. All visible text except the version prefix comes
 * from Localization keys.
 */
using Xamarin.Forms.Renvetro;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace BRADENOR
{
    public class AboutPage : ContentPageBase
    {
        public AboutPage()
        {
        }

        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleAbout");

            // The Binding names are plain strings resolved against the page's binding context at
            // runtime; a misspelt name gives no compile error, and the item simply does nothing.
            ToolbarItems.Add(UIFactory.ToolbarIcon(Localization.GetText("CacheHint"), "ic_cloud_download.png", new Binding("CacheCommand")));
            ToolbarItems.Add(UIFactory.ToolbarIcon(Localization.GetText("ShareHint"), "ic_share.png", new Binding("ShareCommand")));

            // Only the height is fixed at 40; AspectFit scales the width to keep the logo's
            // proportions.
            var logo = new CachedImage { Source = ImageResource.Get("bradenor_logo.png"), HeightRequest = 40, Aspect = Aspect.AspectFit, HorizontalOptions = LayoutOptions.Center };

            // Only the first paragraph passes true as the third argument; the other five pass
            // false.
            var label0 = UIFactory.CreateLabel(Localization.GetText("AboutText0"), 14, true);
            var label1 = UIFactory.CreateLabel(Localization.GetText("AboutText1"), 14, false);
            var label2 = UIFactory.CreateLabel(Localization.GetText("AboutText2"), 14, false);
            var label3 = UIFactory.CreateLabel(Localization.GetText("AboutText3"), 14, false);
            var label4 = UIFactory.CreateLabel(Localization.GetText("AboutText4"), 14, false);
            var label5 = UIFactory.CreateLabel(Localization.GetText("AboutText5"), 14, false);
            // The version text comes from a platform IVersionService found through
            // DependencyService; it is drawn at size 10, smaller than the size 14 body text.
            var version = UIFactory.CreateLabel("BRADENOR " + DependencyService.Get<IVersionService>().GetAppVersion(), 10, false);
            version.HorizontalOptions = LayoutOptions.Center;

            var result = new ScrollView();
            var container = new StackLayout { Spacing = 8 };
            container.Padding = Theme.BaseLayoutPadding;
            container.Children.Add(label0);
            // The logo is wrapped in a padded ContentView so that it gets extra space around it
            // and stays centred within the column.
            container.Children.Add(new ContentView()
            {
                HorizontalOptions= LayoutOptions.Center,
                Padding = Theme.BaseLayoutPadding,
                Content = logo
            });
            container.Children.Add(label1);
            container.Children.Add(label2);
            container.Children.Add(label3);
            container.Children.Add(label4);
            container.Children.Add(label5);
            container.Children.Add(UIFactory.VerticalSpace(16));
            // The five social icons are split across two centred rows, three in this one and two
            // in the next, each spaced 16 apart.
            container.Children.Add(new StackLayout(){ Orientation=StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.CenterAndExpand, Spacing=16,
                                   Children = { CreateSocialIcon("ic_facebook.png", "OpenFacebook"),
                                                CreateSocialIcon("ic_instagram.png", "OpenInstagram"),
                                                CreateSocialIcon("ic_twitter.png", "OpenTwitter") } }
                                  );
            container.Children.Add(new StackLayout(){ Orientation=StackOrientation.Horizontal, HorizontalOptions=LayoutOptions.CenterAndExpand, Spacing=16,
                                   Children = { CreateSocialIcon("ic_youtube.png", "OpenYoutube"),
                                                CreateSocialIcon("ic_linkedin.png", "OpenLinkedin") } }
                                  );
            container.Children.Add(UIFactory.VerticalSpace(16));
            container.Children.Add(version);
            result.Content = container;
            return result;
        }

        /// <summary>
        /// Wraps a themed medium-size icon in a touch wrapper bound to the named command, so a tap
        /// runs that command from the binding context.
        /// </summary>
        private View CreateSocialIcon(string icon, string command){
            return UIFactory.MakeViewTouchable(UIFactory.Icon(Theme.BradenorBlack, ImageResource.Get(icon), null, Theme.IconSizeMedium), new Binding(command));
        }
    }
}
