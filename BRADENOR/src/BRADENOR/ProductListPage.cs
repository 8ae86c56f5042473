/*
 * Builds the content of a one-category product page: CreateContent binds the page title and
 * returns a UIFactory list bound to the binding context's Items, with ProductItemTemplate making
 * each row. Every binding in a row resolves against that row's item, so each item supplies
 * Images.Url, Title, IsFavourite and the OnItemFavouriteToggle and OnItemSelected commands.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    /// Searchable product list of one category: each row shows the product image, title and a
    /// favourite toggle.
    /// </summary>
    public class ProductListPage : SearchablePageBase
    {
        protected override View CreateContent()
        {
            // ProductListViewModel reads this title back as the category of the product it opens.
            SetBinding(TitleProperty, new Binding("Category.Title"));

            // The factory DataTemplate calls ProductItemTemplate for each cell the list makes, so
            // rows never share views.
            return UIFactory.ListView(new DataTemplate(() =>
            {
                return ProductItemTemplate();
            }), new Binding("Items"));
        }

        private ViewCell ProductItemTemplate()
        {
            var image = UIFactory.Image("Images.Url", 96, 96);

            var titleLabel = UIFactory.CreateLabel(null, 18, true, LineBreakMode.WordWrap, new Binding("Title"));
            // FillAndExpand gives the title the width left between the image and the heart, and
            // word wrap lets long titles grow taller instead.
            titleLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
            titleLabel.VerticalOptions = LayoutOptions.Center;

            // The heart is filled for a favourite and outlined otherwise.
            var favouriteIcon = UIFactory.Icon(null, new Binding("IsFavourite",
                converter: new GenericConverter<bool, ImageSource>(value => (FileImageSource)ImageResource.Get(value ? "ic_favorite_red" : "ic_favorite_border_red"))));

            var favouriteView = UIFactory.MakeViewTouchable(new ContentView
            {
                Content = favouriteIcon,
                Padding = Theme.BaseLayoutPadding
            }, new Binding("OnItemFavouriteToggle"));
            favouriteView.VerticalOptions = LayoutOptions.Center;

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 8,
                Children =
                {
                    image,
                    titleLabel,
                    favouriteView
                }
            };

            // Thickness(16, 8) puts 16 left and right and 8 above and below each card, outside the
            // card itself.
            return new ViewCell
            {
                View = new ContentView
                {
                    Padding = new Thickness(16, 8),
                    Content = UIFactory.MakeViewTouchableCard(layout, new Binding("OnItemSelected"))
                }
            };
        }
    }
}
