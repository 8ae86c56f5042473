/*
 * Builds a scrollable detail view for one feed item, reading everything through Detail.* binding
 * paths. A cover image has the title laid over its lower edge, and the teaser and full text follow
 * beneath it. The constructor calls AsDetailPage before any content is created.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public class FeedDetailPage : ContentPageBase
    {
        public FeedDetailPage()
        {
            AsDetailPage();
        }
        protected override View CreatePageContent()
        {
            var image = UIFactory.Image("Detail.Image.Url",
                height: Theme.DetailImageSize,
                aspect: Aspect.AspectFill);

            image.HorizontalOptions = LayoutOptions.FillAndExpand;

            // The white title is laid on a half-transparent black strip so it stays readable over
            // any image, and it wraps instead of truncating.
            var titleLabel = UIFactory.CreateLabel(Theme.BradenorWhite, null, 18, true, LineBreakMode.WordWrap, new Binding("Detail.Title"));
            titleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            titleLabel.Margin = new Thickness(16, 8);

            // The grid has no row or column definitions, so the image and the overlay share cell
            // 0,0, and the overlay, added later, draws on top.
            var coverLayout = new Grid
            {
                Children =
                {
                    image,
                    {
                        new ContentView
                        {
                            // VerticalOptions End pins the caption strip to the bottom of the
                            // image rather than stretching it over the whole cover.
                            Content = new StackLayout
                            {
                                BackgroundColor = Theme.BradenorBlack.MultiplyAlpha(0.5),
                                Orientation = StackOrientation.Vertical,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.End,
                                Spacing = 0,
                                Children =
                                {
                                    titleLabel
                                }
                            }
                        }, 0, 0
                    }
                }
            };

            // The teaser is bold and the body text is regular, both at size 14, separated by 8
            // units of spacing.
            var teaser = UIFactory.CreateLabel(null, 14, true, LineBreakMode.WordWrap, new Binding("Detail.Teaser"));
            var content = UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap, new Binding("Detail.Text"));

            // The cover is inside the scroll view, so it scrolls away with the text instead of
            // staying fixed.
            return new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Children =
                    {
                        coverLayout,
                        new ContentView
                        {
                            Padding = Theme.BaseLayoutPadding,
                            Content = new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                Spacing = 8,
                                Children =
                                {
                                    teaser,
                                    content
                                }
                            }
                        }
                    }
                }
            };
        }
    }
}
