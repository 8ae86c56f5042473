/*
 * Builds the side menu: a white header with the logo and a red bar, then a list of menu entries
 * drawn over a background image. The list creates one cell per item in the context's
 * SideMenuItems, through CreateSideMenuCell. Each cell binds to the item's Caption, Icon,
 * OnItemSelected and IsSelected. The selected entry is shown red and the rest white.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR {
    public class SideMenuPage : ContentPageBase {
        public SideMenuPage() : base() {            
        }

        protected override View CreatePageContent() {
            this.Title = Localization.GetText("AppName");
            this.Icon = new FileImageSource() { File = "ic_menu.png" };

            StackLayout headerStack = new StackLayout() {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Theme.BradenorWhite,
                Spacing = 0,
                Children = {
                    new Image() {
                        HeightRequest = 40,
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.Start,
                        Source = ImageResource.Get("bradenor_logo.png"),
                        Margin = new Thickness(16,32,16,16)
                    },
                    new BoxView {
                        HeightRequest = 16, BackgroundColor = Theme.BradenorRed
                    }
                }
            };

            // ItemTemplate is a method group, so a new cell view is built for each item in the
            // bound source.
            BindableStackLayout sideMenuCellList = new BindableStackLayout() {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Spacing = 0,
                ItemTemplate = CreateSideMenuCell
            };
            
            sideMenuCellList.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding("SideMenuItems"));

            Grid content = LayoutHelper.CreateGrid(new int[] { 1 }, new int[] { 1 });

            // Both children go into cell (0,0), so the list, padded 16 from the top, draws on top
            // of the background image.
            content.Children.Add(new Image() { Source = ImageResource.Get("bg_menu.jpg"), Aspect = Aspect.AspectFill }, 0, 0);
            content.Children.Add(new ContentView() {
                Padding = new Thickness(0, 16, 0, 0),
                Content = sideMenuCellList
            }, 0, 0);

            return new StackLayout() {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = {
                    headerStack,
                    content
                }
            };
        }

        /// <summary>
        /// The cell's binding context is a single menu item. The label text, icon source and tap
        /// command come from its Caption, Icon and OnItemSelected, and both colors follow
        /// IsSelected.
        /// </summary>
        private View CreateSideMenuCell() {
            Label name = this.UIFactory.CreateLabel(null, size: 14, binding: new Binding("Caption"));
            name.VerticalOptions = LayoutOptions.Center;
            name.SetBinding(Label.TextColorProperty, this.GetMenuItemColorBinding());

            TintedImage icon = this.UIFactory.Icon(source: null, new Binding("Icon"), Theme.IconSize);
            icon.SetBinding(TintedImage.TintColorProperty, this.GetMenuItemColorBinding());

            var cellStack = new StackLayout() {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 8, Padding = Theme.BaseListItemPadding,
                Children = {
                    icon, name
                }
            };

            View touchableView = this.UIFactory.MakeViewTouchable(cellStack, new Binding("OnItemSelected"));
            touchableView.HorizontalOptions = LayoutOptions.FillAndExpand;

            return touchableView;
        }

        /// <summary>
        /// A new Binding is built on each call, so the label text color and the icon tint each get
        /// their own instance. For example, IsSelected true gives red and false gives white.
        /// </summary>
        private Binding GetMenuItemColorBinding() {
            return new Binding("IsSelected",
                           converter: new GenericConverter<bool, Color>(
                                isSelected => isSelected ? Theme.BradenorRed : Theme.BradenorWhite));
        }
    }
}
