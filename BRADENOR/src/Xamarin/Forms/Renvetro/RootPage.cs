/*
 * Serves as the app's master-detail root page and also as an INavigation. The constructor loads
 * the side menu view model, gives it this page as its navigation, shows the model's page as the
 * master and opens the initial menu item. Push, pop and stack members pass through to the page's
 * own Navigation. PushModalAsync instead replaces the detail with the page wrapped by WrapToPage
 * and closes the menu.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Forms.Renvetro {
    public class RootPage : MasterDetailPage, INavigation {

        public SideMenuViewModelBase SideMenuViewModel { get; private set; }

        public RootPage (SideMenuViewModelBase sideMenuViewModel) {
            SideMenuViewModel = sideMenuViewModel;
            SideMenuViewModel.LoadData();

            // RootNavigation is set before ShowMenuItem runs, because ShowMenuItem passes it to
            // the item's view model so the model can show itself through this page.
            SideMenuViewModel.RootNavigation = this;
            Master = SideMenuViewModel.Page;

            SideMenuViewModel.ShowMenuItem(SideMenuViewModel.InitialSideMenuItem);
        }

        public void RemovePage(Page page) {
            Navigation.RemovePage(page);
        }

        public void InsertPageBefore(Page page, Page before) {
            Navigation.InsertPageBefore(page, before);
        }

        public async Task PushAsync(Page page, bool animated) {
            await Navigation.PushAsync(page, animated);
        }

        public async Task<Page> PopAsync(bool animated) {
            return await Navigation.PopAsync(animated);
        }

        public async Task PopToRootAsync(bool animated) {
            await Navigation.PopToRootAsync(animated);
        }

        public async Task PushModalAsync(Page page, bool animated) {
            // A modal push here swaps the detail page rather than stacking it, and closing the
            // master shows the new detail. PopModalAsync still pops the real modal stack.
            Detail = WrapToPage(page);
            IsPresented = false;
        }

        public async Task<Page> PopModalAsync(bool animated) {
            return await Navigation.PopModalAsync(animated);
        }

        public async Task PushAsync(Page page) {
            await Navigation.PushAsync(page);
        }

        public async Task<Page> PopAsync() {
            return await Navigation.PopAsync();
        }

        public async Task PopToRootAsync() {
            await Navigation.PopToRootAsync();
        }

        public async Task PushModalAsync(Page page) {
            Detail = WrapToPage(page);
            IsPresented = false;
        }

        public async Task<Page> PopModalAsync() {
            return await Navigation.PopModalAsync();
        }

        public IReadOnlyList<Page> NavigationStack {
            get { return Navigation.NavigationStack; }
        }

        public IReadOnlyList<Page> ModalStack {
            get { return Navigation.ModalStack; }
        }

        /// <summary>
        /// Override this to change the container that each page pushed through PushModalAsync is
        /// placed in. By default it is a NavigationPage, which gives the detail its own navigation
        /// bar.
        /// </summary>
        protected virtual Page WrapToPage(Page page)
        {
            return new NavigationPage(page);
        }

    }

}
