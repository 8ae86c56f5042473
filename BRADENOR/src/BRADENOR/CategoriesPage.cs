/*
 * Shows product categories as a grid of square cards bound to the Categories collection, with a
 * column count that follows orientation and device idiom. CreatePageContent builds the GridView
 * inside a scroll view placed in a single-cell Grid. OnOrientationChanged later resets the column
 * count on that same GridView, so it relies on CreatePageContent having run first. Until the
 * stored user data says the promo was shown, a dark overlay and a promo popup are stacked over the
 * grid in the same cell. Cards and popup buttons act through command bindings on the binding
 * context.
 */
using Xamarin.Forms;
using WebView = Xamarin.Forms.WebView;
using Grid = Xamarin.Forms.Grid;
using Label = Xamarin.Forms.Label;
using ListView = Xamarin.Forms.ListView;
using FFImageLoading.Forms;
using Ninject;

namespace BRADENOR
{
    public class CategoriesPage : ContentPageBase
    {
        /// <summary>
        /// Column counts of the categories grid by orientation and idiom.
        /// </summary>
        private const int CCVerticalPhone = 2;
        private const int CCHorizontalPhone = 4;
        private const int CCVerticalTablet = 3;
        private const int CCHorizontalTablet = 5;

        /// <summary>
        /// Created in CreatePageContent and re-sized in OnOrientationChanged; null until content is
        /// built.
        /// </summary>
        private GridView GridView;
        /// <summary>
        /// Single-cell grid holding the scrolled category grid and, while the promo is pending, the
        /// overlay and popup on top of it.
        /// </summary>
        public Grid PageGrid;

        public CategoriesPage() : base()
        {
            // The string converts implicitly to a FileImageSource, which is looked up among the
            // platform's image files.
            Icon = (FileImageSource)"Images/ic_menu_white.png";
        }

        protected override void OnOrientationChanged(StackOrientation orientation)
        {
            base.OnOrientationChanged(orientation);

            // Example: a phone turned to landscape gets 4 columns and back in portrait 2; a tablet
            // gets 5 and 3. The orientation argument picks the pair, and the idiom picks within
            // it.
            if (orientation == StackOrientation.Vertical)
                GridView.ColumnCount = Device.Idiom == TargetIdiom.Phone ? CCVerticalPhone : CCVerticalTablet;
            else
                GridView.ColumnCount = Device.Idiom == TargetIdiom.Phone ? CCHorizontalPhone : CCHorizontalTablet;
        }

        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleProducts");

            // Starts with the portrait column count; only OnOrientationChanged switches it
            // afterwards.
            GridView = new GridView()
            {
                ColumnCount = Device.Idiom == TargetIdiom.Phone ? CCVerticalPhone : CCVerticalTablet,
                Padding = new Thickness(4),
                ItemTemplate = () => CategoryItemTemplate()
            };
            GridView.SetBinding(GridView.ItemSourceProperty, new Binding("Categories"));

            // One star row and one star column make every child added at (0,0) fill the page, with
            // later children drawn over earlier ones.
            PageGrid = new Grid();
            PageGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            PageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            PageGrid.Children.Add(new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Content = GridView
            }, 0, 0);

            // Until closed once, the promo covers the content: an overlay, then the popup, which
            // ClosePopup removes again together with the hidden navigation bar.
            if (!Xamarin.Forms.Renvetro.BaseApp.CurrentApp.Kernel.Get<UserData>().PromoShowed)
            {
                // Semi-transparent black layer dims the category grid beneath the popup.
                PageGrid.Children.Add(new BoxView { BackgroundColor = Theme.BradenorBlack, Opacity = Theme.OverlayOpacity }, 0, 0);
                PageGrid.Children.Add(CreatePopUpAd(), 0, 0);
                NavigationPage.SetHasNavigationBar(this, false);
            }

            return PageGrid;
        }

        /// <summary>
        /// Builds one square category card: a dimmed photo and, over it, a centred white title with
        /// a short white rule beneath. The two are layered in a RelativeLayout and wrapped in a
        /// touchable card bound to OnItemSelected.
        /// </summary>
        private View CategoryItemTemplate()
        {
            var layout = new RelativeLayout()
            {
                VerticalOptions = LayoutOptions.Start
            };

            var image = UIFactory.Image(null, 0, 0, null, Aspect.AspectFill);
            // Half opacity dims the photo so the white title drawn over it stays readable.
            image.Opacity = 0.5;
            image.HorizontalOptions = LayoutOptions.FillAndExpand;
            image.VerticalOptions = LayoutOptions.FillAndExpand;
            image.SetBinding(CachedImage.SourceProperty, new Binding("Image", converter: new FirstItemConverter()));

            var productTitle = UIFactory.CreateLabel(Theme.BradenorWhite, null, 14, true, LineBreakMode.WordWrap, new Binding("Title"));
            productTitle.HorizontalTextAlignment = TextAlignment.Center;
            productTitle.HorizontalOptions = LayoutOptions.Center;

            // Width and height both take the parent's width, so the card is a square whose side
            // follows the column; a 180-wide cell gives a 180 by 180 image. With no x or y
            // constraint, the image and the overlay occupy the same place.
            layout.Children.Add(image,
                yConstraint: null,
                xConstraint: null,
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Width));

            // Text overlay of the same square size; the rule is 1 unit high and inset 32 units at
            // each side, 8 above and below.
            layout.Children.Add(new ContentView
            {
                Padding = Theme.BaseLayoutPadding,

                Content = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Children =
                    {
                        productTitle,
                        new BoxView
                        {
                            Margin = new Thickness(32, 8),
                            HeightRequest = 1,
                            BackgroundColor = Theme.BradenorWhite
                        }
                    }
                }
            },
                yConstraint: null,
                xConstraint: null,
                widthConstraint: Constraint.RelativeToParent(p => p.Width),
                heightConstraint: Constraint.RelativeToParent(p => p.Width));

            View view = UIFactory.MakeViewTouchableCard(layout,  new Binding("OnItemSelected"), true, null, null, null, Theme.CornerRadius, Theme.ShadowElevation);
            // Each card keeps 4 units of padding on every side, so two neighbouring cards'
            // paddings alone put 8 units between them.
            return new ContentView()
            {
                VerticalOptions = LayoutOptions.Start,
                Content = view,
                Padding = new Thickness(4),
            };
        }


        /// <summary>
        /// Builds the promo popup card. From top to bottom it holds a row with the close cross, the
        /// promo art with the discover button over its lower edge, and the text logo on black. All
        /// of this sits in a scroll view inside a card with a 20-unit margin. The cross binds
        /// ClosePopup and the button binds ShowPromoProduct.
        /// </summary>
        private View CreatePopUpAd()
        {
            Image crossIcon = new Image() { Source = ImageSource.FromResource("BRADENOR.Images.Popup.close.png"), HeightRequest = 27, WidthRequest = 27, HorizontalOptions = LayoutOptions.EndAndExpand };

            // The two callbacks set the cross to 0.25 opacity and back to 1, giving it a pressed
            // look.
            var crossView = UIFactory.MakeViewTouchable(crossIcon, new Binding("ClosePopup"), null, () =>
            {
                crossIcon.Opacity = 0.25;
            }, () =>
            {
                crossIcon.Opacity = 1;
            });
            // EndAndExpand on the touchable wrapper inside a horizontal stack pushes the cross to
            // the right edge.
            crossView.HorizontalOptions = LayoutOptions.EndAndExpand;


            Image imageBackground = new Image() { Source = ImageSource.FromResource("BRADENOR.Images.Popup.light2.png"), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            Image image = new Image() { Source = ImageSource.FromResource("BRADENOR.Images.Popup.logo_mega.png"), HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start };
            Image logo = new Image() { Source = ImageSource.FromResource("BRADENOR.Images.Popup.logo_bradenor_text.png"), HorizontalOptions = LayoutOptions.Center };


            View discoverButton = DiscoverButton("DISCOVER MORE", new Binding("ShowPromoProduct")); discoverButton.HeightRequest = 40; discoverButton.HorizontalOptions = LayoutOptions.Center; discoverButton.VerticalOptions = LayoutOptions.End;


            StackLayout crossContainer = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { crossView }, Padding = new Thickness(10) };

            // Background art, logo art and button share one cell: the background fills it, the
            // logo sits at the top and the button at the bottom, each drawn over the one before.
            Grid secondNestedLayout = new Grid();
            secondNestedLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            secondNestedLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            secondNestedLayout.Children.Add(imageBackground, 0, 0);
            secondNestedLayout.Children.Add(image, 0, 0);
            secondNestedLayout.Children.Add(discoverButton, 0, 0);

            StackLayout logoLayout = new StackLayout() { Orientation = StackOrientation.Vertical, BackgroundColor = Theme.BradenorBlack, Padding = new Thickness(10, 10, 10, 20), Children = { logo } };


            StackLayout mainNestedStack = new StackLayout() { BackgroundColor = Theme.BradenorBlack, Orientation = StackOrientation.Vertical, Spacing = 10, Children = { crossContainer, secondNestedLayout, logoLayout } };
            View boundingView = UIFactory.MakeViewTouchableCard(new ScrollView { Content = mainNestedStack }, null, false);
            boundingView.Margin = new Thickness(20);

            return boundingView;
        }

        /// <summary>
        /// Builds a red pill-shaped button whose label is the given title and whose tap runs the
        /// given command binding.
        /// </summary>
        public View DiscoverButton(string title, Binding command)
        {
            // Half of the 40-unit height that CreatePopUpAd assigns, i.e. 20, so the ends round
            // into a pill; a different height needs a matching radius.
            float cornerRadius = 40 * 0.5f;
            Label label = UIFactory.CreateLabel(Color.White, title, 13, true, LineBreakMode.WordWrap);
            label.VerticalOptions = LayoutOptions.Center;
            label.HorizontalOptions = LayoutOptions.Center;
  
            // InputTransparent lets touches pass through the stack to the touchable card wrapped
            // around it.
            StackLayout content = new StackLayout
            {
                BackgroundColor = Theme.BradenorRed,
                Orientation = StackOrientation.Horizontal,
                InputTransparent  = true,
                Padding = new Thickness(20, 8),
                Spacing = 0,
                Children =
                {
                    label,
                }
            };

            // Pressing fades the red content to 0.25 opacity, and the second callback restores it
            // to 1.
            return UIFactory.MakeViewTouchableCard(content, command, false, null, () => 
            {
                content.Opacity = 0.25;
            }, () => 
            {
                content.Opacity = 1;
            }, cornerRadius);

          
        }


    }
}
