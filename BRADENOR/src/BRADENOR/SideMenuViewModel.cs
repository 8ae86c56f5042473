/*
 * Builds the side menu's five entries: products, news, exhibitions, my files and about, at indices
 * 0 to 4. Each entry's ViewModel delegate, when invoked, gets its view model from the factory and
 * records it as CurrentViewModel. Taps from every entry go through the base SideMenuItemTapped
 * command. SelectItem keeps at most one entry highlighted, and GetCurrentNavigation returns the
 * navigation of the section last resolved.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    /// <summary>
    /// Defines the side menu view model.
    /// </summary>
    public class SideMenuViewModel : SideMenuViewModelBase
    {
        readonly IPageFactory pageFactory;
        readonly IViewModelFactory viewModelFactory;

        /// <summary>
        /// Keeps a reference to currently selected view model from side menu.
        /// </summary>
        public ViewModelBase CurrentViewModel { get; private set; }

        /// <summary>
        /// Creates the instance.
        /// </summary>
        /// <param name="pageFactory">Page factory</param>
        /// <param name="viewModelFactory">View model factory</param>
        public SideMenuViewModel(IPageFactory pageFactory, IViewModelFactory viewModelFactory)
        {
            this.pageFactory = pageFactory;
            this.viewModelFactory = viewModelFactory;
        }

        protected override Page CreatePage()
        {
            return pageFactory.CreatePage<SideMenuPage>();
        }

        public override void CreateSideMenuItems()
        {
            // Each delegate sets CurrentViewModel as a side effect every time it runs, so the last
            // entry resolved decides which navigation GetCurrentNavigation returns.
            SideMenuItems.Add(new SideMenuItemModel
            {
                Caption = Localization.GetText("MenuItemProducts"),
                Icon = ImageResource.Get("ic_menu_product.png"),
                ViewModel = () => CurrentViewModel = viewModelFactory.GetViewModel<CategoriesViewModel>()
            });
            SideMenuItems.Add(new SideMenuItemModel
            {
                Caption = Localization.GetText("MenuItemNews"),
                Icon = ImageResource.Get("ic_menu_news.png"),
                ViewModel = () => CurrentViewModel = viewModelFactory.GetViewModel<NewsFeedViewModel>()
            });
            SideMenuItems.Add(new SideMenuItemModel
            {
                Caption = Localization.GetText("MenuItemExhibitions"),
                Icon = ImageResource.Get("ic_menu_exhibitions.png"),
                ViewModel = () => CurrentViewModel = viewModelFactory.GetViewModel<ExhibitionsFeedViewModel>()
            });
            SideMenuItems.Add(new SideMenuItemModel
            {
                Caption = Localization.GetText("MenuItemMyFiles"),
                Icon = ImageResource.Get("ic_menu_about.png"),
                ViewModel = () => CurrentViewModel = viewModelFactory.GetViewModel<ProductFilesViewModel>()
            });
            SideMenuItems.Add(new SideMenuItemModel
            {
                Caption = Localization.GetText("MenuItemAbout"),
                Icon = ImageResource.Get("ic_menu_about.png"),
                ViewModel = () => CurrentViewModel = viewModelFactory.GetViewModel<AboutViewModel>()
            });

            // Runs after all entries are added so each one gets the tap handler. The cast expects
            // every item in SideMenuItems to be a SideMenuItemModel.
            foreach (var item in SideMenuItems)
            {
                ((SideMenuItemModel)item).OnSelected = (itemModel) =>
                {
                    SideMenuItemTapped.Execute(itemModel);
                };
            }
        }

        /// <summary>
        /// Gets the current navigation.
        /// </summary>
        /// <returns>The current page navigation.</returns>
        public INavigation GetCurrentNavigation()
        {
            // Until a menu entry's view model has been resolved, CurrentViewModel is null and the
            // root navigation is used.
            return CurrentViewModel != null ? CurrentViewModel.Page.Navigation : RootNavigation;
        }

        void UnselectItems()
        {
            foreach (var item in SideMenuItems)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Selects the item and unselect all others
        /// </summary>
        /// <param name="index"></param>
        public void SelectItem(int index)
        {
            UnselectItems();
            // An out-of-range index leaves every item unselected: SelectItem(-1), or SelectItem(5)
            // with five items, just clears the highlight.
            if (index > -1 && index < SideMenuItems.Count)
            {
                SideMenuItems[index].IsSelected = true;
            }
        }

        public void OpenPage(int index)
        {
            // Unlike SelectItem, this has no range check, so the index must lie between 0 and
            // Count - 1.
            SideMenuItemTapped.Execute(SideMenuItems[index]);
        }
    }
}
