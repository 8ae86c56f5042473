/*
 * Base view model for a side menu. It holds the observable list of items and exposes a tap
 * command. Showing an item marks it as selected, then either runs its Action or shows, through
 * RootNavigation, the view model that its factory returns.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms.Renvetro.ViewModels;

namespace Xamarin.Forms.Renvetro {
    public abstract class SideMenuViewModelBase : ViewModelBase {

        private ObservableCollection<SideMenuItem> mSideMenuItems;

        protected SideMenuViewModelBase() {
            SideMenuItems = new ObservableCollection<SideMenuItem>();
        }

        public INavigation RootNavigation { get; set; }

        /// <summary>
        /// Defaults to the first item, so SideMenuItems must be filled before RootPage's
        /// constructor reads this property; an empty list throws.
        /// </summary>
        public virtual SideMenuItem InitialSideMenuItem { get { return SideMenuItems[0]; } }

        public ObservableCollection<SideMenuItem> SideMenuItems {
            get { return mSideMenuItems; }
            set {
                if (value != mSideMenuItems) {
                    mSideMenuItems = value;
                    OnPropertyChanged("SideMenuItems");
                }
            }
        }

        public Command SideMenuItemTapped {
            get {
                // Each read creates a new Command. The tapped item arrives as the command
                // parameter and must be a SideMenuItem.
                return new Command(async (item) => {
                    await ShowMenuItem((SideMenuItem)item);
                });
            }
        }

        public async Task ShowMenuItem(SideMenuItem item) {
            foreach (var menuItem in SideMenuItems) {
                menuItem.IsSelected = false;
            }

            // Selection is cleared on every listed item before this one is set, so among the list
            // only this item stays selected.
            item.IsSelected = true;

            if (item.Action != null) {
                item.Action();
            }
            else {
                await item.ViewModel().Show(RootNavigation, true, true, true);
            }
        }

        public abstract void CreateSideMenuItems();

    }
}
