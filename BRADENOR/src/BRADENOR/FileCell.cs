/*
 * A list cell for one file, built from the UI factory and bound to its item's Title, Subtitle,
 * StatusText, StatusColor, IsDownloading and DownloadProgress. The second row of the text grid
 * holds two overlaid layouts. IsDownloading shows either the subtitle and status badge or the
 * progress bar with its percentage, never both. Tapping the card runs the item's OnItemSelected
 * binding, and the trailing icon runs OnItemSheetSelected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class FileCell : ViewCell
    {
        public FileCell(IUIFactory uiFactory)
        {
            var titleLabel = uiFactory.CreateLabel(Theme.BradenorBlack, null, Theme.FontSize, true, LineBreakMode.TailTruncation, new Binding("Title"));
            titleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;

            var subtitleLabel = uiFactory.CreateLabel(Theme.BradenorLightGrey, null, Theme.FontSize, false, LineBreakMode.TailTruncation, new Binding("Subtitle"));
            // The subtitle carries its own inverted IsDownloading binding in addition to the one
            // on its parent layout.
            subtitleLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloading", converter: new BoolInverter()));
            subtitleLabel.VerticalOptions = LayoutOptions.CenterAndExpand;

            var statusView = new ContentView
            {
                Padding = new Thickness(4, 2),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Content = uiFactory.CreateLabel(Theme.BradenorWhite, null, 8, true, LineBreakMode.TailTruncation, new Binding("StatusText"))
            };
            // The badge's background comes from the item, so each status can paint its own colour
            // behind the small white text.
            statusView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("StatusColor"));

            var infoLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 8,
                Children =
                {
                    subtitleLabel,
                    statusView
                }
            };
            infoLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloading", converter: new BoolInverter()));

            // ProgressBar.Progress runs from 0 to 1, so DownloadProgress is expected as a
            // fraction.
            var progressBar = new ProgressBar
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("DownloadProgress"));

            // The label beside the bar converts the fraction to a rounded percentage. For example,
            // 0.456 × 100 = 45.6, and the F0 format turns that into "46 %".
            var progressLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Spacing = 8,
                Children =
                {
                    progressBar,
                    uiFactory.CreateLabel(Theme.BradenorDarkGrey, null, Theme.FontSize, false, LineBreakMode.WordWrap,
                        new Binding("DownloadProgress", converter: new GenericConverter<double, string>(value => string.Format("{0:F0} %", value * 100))))
                }
            };
            progressLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDownloading"));

            var textGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 2
            };
            textGrid.Children.Add(titleLabel, 0, 0);
            textGrid.Children.Add(infoLayout, 0, 1);
            // Both layouts are placed in cell (0, 1) on purpose. Their opposite IsDownloading
            // bindings make sure only one of them shows at a time.
            textGrid.Children.Add(progressLayout, 0, 1);

            // The more icon is touchable on its own, so it raises OnItemSheetSelected instead of
            // the card's OnItemSelected.
            var moreButton = uiFactory.MakeViewTouchable(uiFactory.Icon(Theme.BradenorBlack, "ic_more_vert.png", null, Theme.IconSize), new Binding("OnItemSheetSelected"));

            var contentGrid = LayoutHelper.CreateGrid(new[] { 1, -1 }, new[] { 1 });
            contentGrid.Padding = new Thickness(Theme.BasePadding, Theme.BasePadding, Theme.BaseHalfPadding, Theme.BasePadding);
            contentGrid.ColumnSpacing = 8;
            contentGrid.Children.Add(textGrid, 0, 0);
            contentGrid.Children.Add(moreButton, 1, 0);

            // The first callback turns the subtitle white and the second sets it back to the light
            // grey it starts with. This keeps the subtitle readable against the card's changing
            // look.
            TouchableCardView card = uiFactory.MakeViewTouchableCard(contentGrid, new Binding("OnItemSelected"), false, null,
                () =>
                {
                    subtitleLabel.TextColor = Theme.BradenorWhite;
                },
                () =>
                {
                    subtitleLabel.TextColor = Theme.BradenorLightGrey;
                },
                Theme.CornerRadius, Theme.ShadowElevation);

            // The outer padding spaces neighbouring cards apart so their corner radius and shadow
            // stay visible.
            View = new ContentView
            {
                Padding = new Thickness(Theme.BasePadding, Theme.BaseHalfPadding),
                Content = card
            };
        }
    }
}
