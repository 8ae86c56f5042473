/*
 * Builds the product files page: a list of FileCell rows bound to FileModels, followed by a device
 * storage footer. The constructor sets the icon. CreatePageContent sets the title, adds the two
 * toolbar actions, and lays out the list above the footer. The footer shows total and free space
 * text and a progress bar bound to SpaceProgress.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class ProductFilesPage : ContentPageBase
    {
        public ProductFilesPage()
        {
            Icon = ImageResource.Get("ic_folder");
        }

        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleProductFiles");

            // The menu item's label is localized, while the filter item uses a fixed label. Each
            // item binds to its own view model command.
            ToolbarItems.Add(this.UIFactory.ToolbarIcon(Localization.GetText("ToolbarItemMenu"), "ic_insert_drive_file_white", new Binding("MenuCommand")));
            ToolbarItems.Add(this.UIFactory.ToolbarIcon("Filter", "ic_sort", new Binding("FilterCommand")));

            // Each row's FileCell is built with this page's UIFactory.
            var listView = UIFactory.ListView(new DataTemplate(() => new FileCell(UIFactory)), new Binding("FileModels"));

            // The list fills and expands, taking the remaining height so the storage footer sits
            // at the bottom.
            listView.VerticalOptions = LayoutOptions.FillAndExpand;

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children =
                {
                    listView,
                    DeviceStorageInfoView()
                }
            };
        }

        private View DeviceStorageInfoView()
        {
            var totalSizeLabel = UIFactory.CreateLabel(Theme.BradenorWhite, null, 14, false, LineBreakMode.WordWrap, new Binding("TotalSpaceFormatted"));
            var freeSizeLabel = UIFactory.CreateLabel(Theme.BradenorWhite, null, 14, false, LineBreakMode.WordWrap, new Binding("FreeSpaceFormatted"));
            var progressBar = new ProgressBar { HorizontalOptions = LayoutOptions.FillAndExpand };

            // ProgressBar.Progress takes a fraction from 0 to 1, so SpaceProgress must be on that
            // scale. For example, 0.25 fills a quarter of the bar.
            progressBar.SetBinding(ProgressBar.ProgressProperty, new Binding("SpaceProgress"));

            // On iOS only, the bar gets a translucent red background, and the footer uses 8
            // spacing and even 16-by-8 padding. Other platforms use 0 spacing and a 4-unit top
            // padding.
            if (Device.OS == TargetPlatform.iOS)
            {
                progressBar.BackgroundColor = Theme.BradenorRed.MultiplyAlpha(0.25);
            }

            return new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Theme.BradenorDarkGrey,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = Device.OS == TargetPlatform.iOS ? 8 : 0,
                Padding = Device.OS == TargetPlatform.iOS ? new Thickness(16, 8) : new Thickness(16, 4, 16, 8),
                Children =
                {
                    progressBar,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Spacing = 8,
                        Children =
                        {
                            totalSizeLabel,
                            freeSizeLabel
                        }
                    }
                }
            };
        }
    }
}
