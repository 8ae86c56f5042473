/*
 * Defines the exhibitions feed page by reusing the news feed page's bound, pull-to-refresh list
 * and replacing its cell. Each row has a calendar icon, centred title, place and dates text, and
 * an info icon. The two icons carry the actions: the calendar icon is enabled and red only when
 * IsDateFuture is true, and the info icon only when InfoUrl is non-empty. The card around the row
 * is given no selection binding of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Binding = Xamarin.Forms.Binding;
using BindingMode = Xamarin.Forms.BindingMode;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace BRADENOR
{
    public class ExhibitionsFeedPage : NewsFeedPage
    {
        protected override View CreateContent()
        {
            // The base call builds the list and sets the news title, so the exhibitions title must
            // be assigned after it or the news title would remain.
            var content = base.CreateContent();

            Title = Localization.GetText("PageTitleExhibitions");

            return content;
        }

        protected override ViewCell FeedItemTemplate()
        {
            // The title is cut to a single line, while place and dates wrap, so a long venue
            // pushes the text block taller inside the fixed-height cell.
            var titleLabel = UIFactory.CreateLabel(null, 18, true, LineBreakMode.TailTruncation,
                new Binding("Title"));

            var placeLabel = UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap,
                new Binding("Place"));

            var datesLabel = UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap,
                new Binding("DatesFotmatted"));

            titleLabel.HorizontalTextAlignment = TextAlignment.Center;
            placeLabel.HorizontalTextAlignment = TextAlignment.Center;
            datesLabel.HorizontalTextAlignment = TextAlignment.Center;

            var textLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 4,
                Children =
                {
                    titleLabel,
                    placeLabel,
                    datesLabel
                }
            };

            var calendarButton = UIFactory.Icon(ImageResource.Get("ic_event_white"));
            // Tapping the calendar area invokes the item's OnItemSelected binding.
            var calendarButtonView = UIFactory.MakeViewTouchable(new ContentView
            {
                Content = calendarButton,
                Padding = Theme.BaseLayoutPadding
            }, new Binding("OnItemSelected"));

            calendarButtonView.VerticalOptions = LayoutOptions.Center;
            // The enabled state and the tint read the same flag, so they stay in step:
            // IsDateFuture true gives an enabled red icon, false a disabled grey one.
            calendarButtonView.SetBinding(IsEnabledProperty, new Binding("IsDateFuture"));

            calendarButton.SetBinding(TintedImage.TintColorProperty,
                new Binding("IsDateFuture", converter: new GenericConverter<bool, Color>(value => value ? Theme.BradenorRed : Theme.DisabledLightGrey)));

            var infoButton = UIFactory.Icon(ImageResource.Get("ic_info_outline_white"));
            var infoButtonView = UIFactory.MakeViewTouchable(new ContentView
            {
                Content = infoButton,
                Padding = Theme.BaseLayoutPadding
            }, new Binding("OnItemInfoSelected"));

            infoButtonView.VerticalOptions = LayoutOptions.Center;
            // Enabling and tint use the same emptiness test: null or "" gives a disabled grey
            // icon, and any non-empty URL gives an enabled red one that runs OnItemInfoSelected.
            infoButtonView.SetBinding(IsEnabledProperty,
                new Binding("InfoUrl", converter: new GenericConverter<string, bool>(v => !string.IsNullOrEmpty(v))));

            infoButton.SetBinding(TintedImage.TintColorProperty,
                new Binding("InfoUrl",
                    converter: new GenericConverter<string, Color>(v => !string.IsNullOrEmpty(v)
                        ? Theme.BradenorRed
                        : Theme.DisabledLightGrey)));

            // With zero spacing, the icons sit at the edges and the text block expands to fill the
            // middle.
            var feedItemLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    calendarButtonView,
                    textLayout,
                    infoButtonView
                }
            };

            // The card gets a null command and has IsTouchable turned off, so the row body is not
            // a tap target.
            var feedItemCard = UIFactory.MakeViewTouchableCard(feedItemLayout, null, false);
            feedItemCard.IsTouchable = false;

            // The 96 height matches the row height the base news cell uses.
            return new ViewCell
            {
                View = new ContentView
                {
                    HeightRequest = 96,
                    Padding = new Thickness(Theme.BasePadding, Theme.BaseHalfPadding),
                    Content = feedItemCard
                }
            };
        }
    }
}
