/*
 * Builds a centred column for an image-caching screen: a progress label, a download button and a
 * spinner. Each of them reads its text, command, enabled state or visibility from bindings on the
 * page's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class CachePage : ContentPageBase
    {
        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleCache");

            Label progressLabel = UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap, new Binding("ProgressTitle"));


            // The command comes from OnCachePressed, and IsCacheButtonEnabled gates whether the
            // button is enabled.
            Button button = UIFactory.Button("download images", new Binding("OnCachePressed"), new Binding("IsCacheButtonEnabled"));

            View loadingIndicator = new ActivityIndicator
            {
                Color = Theme.BradenorDarkGrey,
                HorizontalOptions = LayoutOptions.CenterAndExpand,

            };
            // IsCacheButtonEnabled drives both enabled state and visibility, so a disabled button
            // disappears rather than greying out.
            button.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCacheButtonEnabled"));
            // The spinner is visible and spinning only while IsLoading is true; both properties
            // share that one binding path.
            loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));

            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsLoading"));

            progressLabel.HorizontalTextAlignment = TextAlignment.Center;

            return new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 16,
                Padding = Theme.BaseLayoutPadding,
                Children =
                {
                    progressLabel,
                    button,
                    loadingIndicator,
                }
            };
        }

        public CachePage() : base()
        {
            
        }
    }
}
