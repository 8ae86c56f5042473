/*
 * Loads the product categories, wires each one's selection callback, and opens a product list for
 * the chosen category. It also handles a promo popup laid over the page. ShowPromoProduct opens
 * the promo product's detail and then closes the popup. ClosePopup removes the overlay and
 * persists that the promo has been seen.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;
using BRADENOR.Models;

namespace BRADENOR
{
    public class CategoriesViewModel : BradenorTabViewModelBase<CategoriesPage>
    {
        #region Properties
        private List<ProductCategory> mCategories;
        public List<ProductCategory> Categories
        {
            get { return mCategories; }
            set
            {
                if (value != mCategories)
                {
                    this.mCategories = value;
                    OnPropertyChanged(nameof(Categories));
                }
            }
        }
        #endregion

        #region Lifecycle

        protected override async Task<LoadDataResult> DoLoadData()
        {
            var response = await Api.GetProductCategories();
            // A failed response or null data shows the page's error state, and Categories keeps
            // its previous value.
            if (response.IsOK && response.Data != null)
            {
                Categories = response.Data;
                // The callback is attached to every item so the bound list can call OnItemSelected
                // with the tapped category.
                Categories.ForEach((c) => { c.OnSelected = OnItemSelected; });
            }
            else
            {
                Error();
            }
            return await base.DoLoadData();
        }
        #endregion

        #region Navigation

        private async void OnItemSelected(object model)
        {
            DependencyService.Get<Xamarin.Forms.Renvetro.IAnalyticsService>().TrackEvent("CategorySelected", AnalyticsConsts.ACTION_CLICK, (model as ProductCategory).Title);
            // The category is passed as a constructor argument, which ViewModelFactory matches by
            // type to ProductListViewModel's constructor parameter.
            var viewModel = ViewModelFactory.GetViewModel<ProductListViewModel>(model as ProductCategory);

            await viewModel.Show(Page.Navigation, false);
        }
        #endregion

        #region Commands

        private Command mClosePopup;
        public Command ClosePopup
        {
            get
            {
                return mClosePopup ?? (mClosePopup = new Command(() =>
                {
                    var userData = Xamarin.Forms.Renvetro.BaseApp.CurrentApp.Kernel.Get<UserData>();
                    var categoryPage = Page as CategoriesPage;
                    if (categoryPage.PageGrid.Children.Count > 1)
                    {
                        // The higher index is removed first so the second removal still hits the
                        // child that was at index 1; afterwards the navigation bar is turned back
                        // on.
                        categoryPage.PageGrid.Children.RemoveAt(2);
                        categoryPage.PageGrid.Children.RemoveAt(1);
                        NavigationPage.SetHasNavigationBar(Page, true);
                    }
                    // The flag is saved whether or not any overlay children were removed.
                    userData.PromoShowed = true;
                    userData.Persist();
                }));
            }
        }

        private Command mShowPromoProduct;
        public Command ShowPromoProduct
        {
            get
            {
                return mShowPromoProduct ?? (mShowPromoProduct = new Command(async () =>
                {
                    PageIsBusy = true;
                    // The promo item is fetched through a list view model built for the first
                    // category, so Categories must already hold at least one item. When no promo
                    // item comes back, the popup is still closed.
                    var productModel = await ViewModelFactory.GetViewModel<ProductListViewModel>(Categories[0]).GetPromoItem();
                    if (productModel != null)
                    {
                        var detailViewModel = ViewModelFactory.GetViewModel<ProductTabViewModel>(productModel);
                        await detailViewModel.Show(Page.Navigation, false);
                    }
                    PageIsBusy = false;
                    ClosePopup.Execute(null);
                }));
            }
        }
        #endregion
    }

}
