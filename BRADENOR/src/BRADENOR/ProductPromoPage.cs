/*
 * Builds a promo page with two tappable cards, one for a video and one for a leaflet, plus a
 * notice card for when there are no items. CreatePageContent builds the three card views once, and
 * SetItems places them in a grid. SetItems runs again on each orientation change, so the cards are
 * stacked in rows when the page is vertical and set side by side when it is horizontal. Each card
 * reads its state from the binding context through bindings. A URL controls whether a card is
 * tappable, shown, enabled and dimmed, and a flag controls the notice card.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR {
    public class ProductPromoPage : ContentPageBase {

        //PRIVATE CONSTANTS
        const string VIDEO_URL_BINDING = "VideoUrl";
        const string LEAFLET_URL_BINDING = "LeafletUrl";
        const string HAS_NO_ITEMS_BINDING = "HasNoItems";

        //PRIVATE OBJECTS
        GridView StackContent;

        private View VideoView;

        private View LeafletView;

        private View NoItemView;

        /// <summary>
        /// The page icon is set here, but the title and content are set later in CreatePageContent.
        /// </summary>
        public ProductPromoPage() : base() {
            this.Icon = (FileImageSource)ImageResource.Get("ic_highlight_white");
        }

        protected override void OnOrientationChanged(StackOrientation orientation) {
            // Orientation changes can arrive before CreatePageContent has built the grid, so
            // SetItems only runs once the grid exists.
            if (this.StackContent != null) {
                this.SetItems();
            }
        }

        //CREATING VIEWS
        protected override View CreatePageContent() {
            this.Title = "Promo";

            this.StackContent = new GridView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = Theme.BaseLayoutPadding,
                RowSpacing = 0,
                ColumnSpacing = 0,
            };

            // The same three views are created once and only moved around by SetItems, so their
            // bindings last across orientation changes.
            VideoView = this.ItemView("ic_play", "VideoImage", "VIDEO", "OpenVideo", 
                                      ProductPromoPage.VIDEO_URL_BINDING);
            
            LeafletView = this.ItemView("ic_leaflet", "LeafletImage", "LEAFLET", "OpenLeaflet", 
                                        ProductPromoPage.LEAFLET_URL_BINDING);
            
            NoItemView = this.ItemView("ic_info", "no_image_here", "No items available (yet)", "no_command_here", 
                                       ProductPromoPage.HAS_NO_ITEMS_BINDING);

            this.SetItems();

            return this.StackContent;
        }

        /// <summary>
        /// Clearing first lets this run any number of times without adding a view twice. Vertical
        /// puts the video at (col 0, row 0) and the leaflet at (col 0, row 1); horizontal puts them
        /// at columns 0 and 1 of row 0.
        /// </summary>
        private void SetItems() {
            this.StackContent.Children.Clear();
            if (this.PageOrientation == StackOrientation.Vertical) {
                this.StackContent.Children.Add(VideoView, 0, 0);
                this.StackContent.Children.Add(LeafletView, 0, 1);
                // The notice card shares cell (0,0) with the video card and is added last, so it
                // draws on top of it whenever its HasNoItems binding makes it visible.
                this.StackContent.Children.Add(NoItemView, 0, 0);
            } else {
                this.StackContent.Children.Add(VideoView, 0, 0);
                this.StackContent.Children.Add(LeafletView, 1, 0);
                this.StackContent.Children.Add(NoItemView, 0, 0);
            }
        }

        /// <summary>
        /// The card is a grid holding a faint, enlarged background image with a centered icon and
        /// label on top. It is wrapped in a touchable card whose tap binds to the given command
        /// path, then padded in a ContentView. The binding argument picks the state bindings that
        /// are added; any other value adds none.
        /// </summary>
        private View ItemView(string icon, string image, string text, string command, string binding) {
            Grid grid = new Grid {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            CachedImage Background = this.UIFactory.Image(image, aspect: Aspect.AspectFill);
            // Scaling the image 3x and setting it to 25% opacity turns it into a faint texture
            // behind the icon and label.
            Background.Scale = 3;
            Background.Opacity = 0.25;

            View Icon = this.UIFactory.Icon(Theme.BradenorWhite, source: icon);
            Icon.Opacity = 0.5;

            Label Label = this.UIFactory.CreateLabel(Theme.BradenorWhite, text, size: 18);
            Label.HorizontalTextAlignment = TextAlignment.Center;
            Label.HorizontalOptions = LayoutOptions.Center;

            grid.Children.Add(Background, 0, 0);
            grid.Children.Add(new StackLayout {
                Orientation = StackOrientation.Vertical, 
                VerticalOptions = LayoutOptions.CenterAndExpand, 
                Spacing = 8, 
                Children = {
                    Icon,
                    Label
                }}, 0, 0);

            TouchableCardView card = this.UIFactory.MakeViewTouchableCard(grid, 
                                                 new Binding(command), 
                                                 cornerRadius: 6
                                            );
            
            ContentView contentView = new ContentView {
                HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = Theme.BaseLayoutPadding,
                Content = card
            };

            // Both URL cases fall through to the same four bindings, each keyed to that card's URL
            // property.
            switch(binding) {
                case ProductPromoPage.VIDEO_URL_BINDING:
                case ProductPromoPage.LEAFLET_URL_BINDING:
                    card.SetBinding(TouchableCardView.IsTouchableProperty,
                        new Binding(binding, 
                                    converter: new GenericConverter<string, bool>((value) => !String.IsNullOrEmpty(value))
                        ) 
                    );
                    // Visibility only checks for null or the literal string "False", so an empty
                    // string leaves the card visible. For example, VideoUrl "" gives visible, not
                    // touchable, disabled, opacity 0.5; VideoUrl null hides the card; a real URL
                    // gives visible, touchable, enabled, opacity 1.
                    contentView.SetBinding(View.IsVisibleProperty,
                        new Binding(binding, 
                                    converter: new GenericConverter<string, bool>((arg) => {
                                        if(arg == null || arg == "False") {
                                            return false;
                                        }
                                        return true;
                                    })
                        ) 
                    );
                    contentView.SetBinding(View.IsEnabledProperty,
                        new Binding(binding, 
                                    converter: new GenericConverter<string, bool>((value) => !String.IsNullOrEmpty(value))
                        ) 
                    );
                    contentView.SetBinding(View.OpacityProperty,
                        new Binding(binding, 
                                    converter: new GenericConverter<string, double>((arg) => {
                                        return String.IsNullOrEmpty(arg) ? 0.5 : 1;
                                    })
                        )
                    );
                    break;
                case ProductPromoPage.HAS_NO_ITEMS_BINDING:
                    // The flag is bound straight to IsVisible with no converter.
                    contentView.SetBinding(View.IsVisibleProperty, new Binding(binding));
                    break;
            }

            return contentView;

        }

    }
}
