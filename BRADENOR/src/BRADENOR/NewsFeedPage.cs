/*
 * Builds the news feed page: a list bound to Items, with pull-to-refresh wired to RefreshCommand
 * and IsRefreshingNews. Rows come from the virtual FeedItemTemplate, which subclasses override to
 * change the cell while keeping the list and refresh wiring. Each cell holds a thumbnail, a title,
 * a teaser, a date, and the source name, and it recolours its text while pressed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

// Namespace alias
using Binding = Xamarin.Forms.Binding;
using BindingMode = Xamarin.Forms.BindingMode;

namespace BRADENOR
{
    public class NewsFeedPage : SearchablePageBase
    {
        /// <summary>
        /// This property holds the list created by CreateContent and stays null until that method
        /// runs. Only this class can set it.
        /// </summary>
        public ListView ListView { get; private set; }

        protected override View CreateContent()
        {
            Title = Localization.GetText("PageTitleNews");

            // The template lambda calls the virtual factory each time a cell is needed, so an
            // override applies and every row gets its own views.
            var listView = UIFactory.ListView(new DataTemplate(() =>
            {
                return FeedItemTemplate();
            }), new Binding("Items"));

            listView.IsPullToRefreshEnabled = true;

            listView.SetBinding(ListView.RefreshCommandProperty, new Binding("RefreshCommand"));
            // IsRefreshing is bound to the view model flag so the refresh spinner follows
            // IsRefreshingNews.
            listView.SetBinding(ListView.IsRefreshingProperty, new Binding("IsRefreshingNews"));

            return ListView = listView;
        }

        /// <summary>
        /// Factory for feed cell
        /// </summary>
        protected virtual ViewCell FeedItemTemplate()
        {
            var sourceLabel = UIFactory.SocialLabel("SocialSourceName");
            sourceLabel.HorizontalOptions = LayoutOptions.End;

            var cellLayout = LayoutHelper.CreateGrid(new[] { 1 }, new[] { 1, -1 });
            // The cell height equals the 96-by-96 thumbnail, so the text grid and the image line
            // up.
            cellLayout.HeightRequest = 96;

            var titleLabel = UIFactory.CreateLabel(null, 18, true, LineBreakMode.TailTruncation, new Binding("Title"));
            var perexLabel = UIFactory.CreateLabel(null, 12, false, LineBreakMode.WordWrap, new Binding("Teaser"), 3);

            perexLabel.VerticalOptions = LayoutOptions.CenterAndExpand;

            var dateTimeLabel = UIFactory.CreateLabel(null, 10, false, LineBreakMode.WordWrap,
                new Binding("DateTimeFormatted"));

            // Row 0 of the grid holds the title and teaser. The centre-and-expand teaser takes the
            // free vertical space.
            cellLayout.Children.Add(
                new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0, 4, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Children =
                    {
                        titleLabel,
                        perexLabel
                    }
                }, 0, 0);

            // Row 1 holds the date, followed by the source label inside an expanding wrapper whose
            // End alignment pushes it to the right edge.
            cellLayout.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    dateTimeLabel,
                    new ContentView{ HorizontalOptions = LayoutOptions.FillAndExpand, Content = sourceLabel }
                }
            }, 0, 1);

            var image = UIFactory.Image("Image.Url",
                height: 96,
                width: 96);

            var layout =
                new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 8,
                    Children =
                    {
                        image,
                        cellLayout
                    }
                };

            // Each callback closes over this cell's own labels, so pressing one row recolours only
            // that row. Down sets the title, teaser and date to white, and up restores TextColor.
            // The source label is left unchanged.
            var feedItem = UIFactory.MakeViewTouchableCard(layout,
                new Binding("OnItemSelected"),
                false,
                down: () =>
                {
                    titleLabel.TextColor = Theme.BradenorWhite;
                    perexLabel.TextColor = Theme.BradenorWhite;
                    dateTimeLabel.TextColor = Theme.BradenorWhite;
                },
                up: () =>
                {
                    titleLabel.TextColor = Theme.TextColor;
                    perexLabel.TextColor = Theme.TextColor;
                    dateTimeLabel.TextColor = Theme.TextColor;
                });

            // The 16-by-8 padding insets the card from the list edges and separates adjacent rows.
            return new ViewCell
            {
                View = new ContentView
                {
                    Padding = new Thickness(16, 8),
                    Content = feedItem
                }
            };
        }
    }
}
