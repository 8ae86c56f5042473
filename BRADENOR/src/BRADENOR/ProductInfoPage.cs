/*
 * Builds the product info tab as one vertical scroll: the selected image, a horizontally scrolling
 * thumbnail gallery, then the product title, its text blocks and its specification blocks. The
 * sections bind by path to the page's binding context, which must expose GalleryImages and a
 * Product with Title, Text and Specification. Each gallery item must provide IsSelected and
 * OnItemSelected. Specification blocks nest a second list whose lines pass through the multi-level
 * list converters.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    /// Info tab of the product detail: the selected image, the gallery, the product's texts and its
    /// specification lines.
    /// </summary>
    public class ProductInfoPage : ContentPageBase
    {
        public ProductInfoPage()
        {
            Icon = ImageResource.Get("ic_info");
        }

        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleProductInfo");

            var selectedImage = UIFactory.Image("SelectedImage", 0, Theme.DetailImageSize, null, Aspect.AspectFit);
            // FillAndExpand makes the image span the whole row, so AspectFit scales it against the
            // full width.
            selectedImage.HorizontalOptions = LayoutOptions.FillAndExpand;

            var gallery = new BindableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(Theme.BasePadding, Theme.BaseHalfPadding),
                Spacing = 8,
                ItemTemplate = GalleryItemTemplate
            };
            // The surrounding horizontal ScrollView lets a long gallery scroll sideways instead of
            // squeezing the thumbnails.
            gallery.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding("GalleryImages"));

            // Texts and specifications share one template method. The flag chooses between a
            // single Content label and a list of specification lines.
            var texts = new BindableStackLayout { Spacing = 8, ItemTemplate = () => TextItemTemplate(false) };
            texts.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding("Product.Text"));

            var specifications = new BindableStackLayout { Spacing = 8, ItemTemplate = () => TextItemTemplate(true) };
            specifications.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding("Product.Specification"));

            return new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Children =
                    {
                        selectedImage,
                        new ScrollView { Orientation = ScrollOrientation.Horizontal, Content = gallery },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            Padding = Theme.BaseLayoutPadding,
                            Spacing = 8,
                            Children =
                            {
                                UIFactory.CreateLabel(null, 18, true, LineBreakMode.WordWrap, new Binding("Product.Title")),
                                texts,
                                specifications
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// A thumbnail framed in red while it is the selected image; a tap selects it.
        /// </summary>
        private View GalleryItemTemplate()
        {
            // The 2-unit padding is the visible border: the frame's background shows only in this
            // ring around the 64x64 thumbnail.
            var frame = new ContentView
            {
                Padding = new Thickness(2),
                Content = UIFactory.Image("Url", 64, 64)
            };
            // Selection lives in each item's IsSelected, so the border follows the view model
            // through the binding and no state is kept here.
            frame.SetBinding(BackgroundColorProperty, new Binding("IsSelected",
                converter: new GenericConverter<bool, Color>(value => value ? Theme.BradenorRed : Color.Transparent)));

            // The tap is bound to the item's own OnItemSelected, so what selecting does is left to
            // the item.
            return UIFactory.MakeViewTouchable(frame, new Binding("OnItemSelected"));
        }

        /// <summary>
        /// A text block: its title, then either its content or, for a specification, one line per
        /// entry of ContentList with the list marker and indent of its level.
        /// </summary>
        private View TextItemTemplate(bool specification)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 4,
                Children = { UIFactory.CreateLabel(null, 14, true, LineBreakMode.WordWrap, new Binding("Title")) }
            };

            if (specification)
            {
                // Each block gets its own nested list bound to its ContentList, so each line's
                // binding context is a single entry.
                var lines = new BindableStackLayout { Spacing = 0, ItemTemplate = SpecificationLineTemplate };
                lines.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding("ContentList"));
                layout.Children.Add(lines);
            }
            else
            {
                layout.Children.Add(UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap, new Binding("Content")));
            }

            return layout;
        }

        private View SpecificationLineTemplate()
        {
            // Both labels bind the whole entry with the path "." and the converters derive the
            // marker and the text from it. The marker label never wraps, and FillAndExpand lets
            // the text take the remaining width and wrap.
            var content = UIFactory.CreateLabel(null, 14, false, LineBreakMode.WordWrap, new Binding(".", converter: new MultiLevelListContentConvertor()));
            content.HorizontalOptions = LayoutOptions.FillAndExpand;

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children =
                {
                    UIFactory.CreateLabel(null, 14, false, LineBreakMode.NoWrap, new Binding(".", converter: new MultiLevelListHeaderConvertor())),
                    content
                }
            };
        }
    }
}
