/*
 * Lists the products of one category with favourites first, and filters them by title as the user
 * types search text. DoLoadData fetches the products through the API and this category's
 * favourites from the local database. It then binds each product's favourite state and callbacks
 * and keeps the sorted result in allItems, which every search reads from. Selecting a product
 * opens its tab view.
 */
using BRADENOR;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.ViewModels;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ProductListViewModel : SearchableViewModelBase<ProductListPage>
    {
        public ProductCategory Category
        {
            get;
            private set;
        }

        List<ProductItemModel> mItems;
        public List<ProductItemModel> Items
        {
            get => mItems;
            set
            {
                if (value != mItems)
                {
                    mItems = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        public ProductListViewModel(ProductCategory category)
        {
            Category = category;
        }

        List<ProductItemModel> allItems;

        /// <summary>
        /// Hides the empty state first so a reload that finds products stops showing it. A failed
        /// call or null data shows the error state instead.
        /// </summary>
        protected override async Task<LoadDataResult> DoLoadData()
        {
            HideEmpty();
            var result = await Api.GetProductsForCategory(Category.Id);
            var favs = await LoadFavs();

            if (result.IsOK && (result.Data != null))
            {
                if (result.Data.Count == 0)
                {
                    Empty(Localization.GetText("EmptyPageLabel"));
                }
                else
                {
                    allItems = result.Data;
                    allItems.ForEach(c => {
                        // FirstOrDefault passes null when the product has no saved favourite row
                        // in this category.
                        c.InitFavs(Category.Id, favs.FirstOrDefault(x=> x.Id == c.Id));
                        c.OnSelected = OnItemSelected;
                        c.OnFavouriteToggle = OnItemFavouriteToggle;
                    });
                    
                    // OrderBy puts false before true, so sorting on !IsFavourite moves favourites
                    // to the top. OrderBy is stable, so each group keeps the API's order.
                    allItems = new List<ProductItemModel>(allItems.OrderBy(x => !x.IsFavourite));
                    Items = allItems;
                }
            }
            else
            {
                Error();
            }
			return await base.DoLoadData();
        }

        protected override void OnSearchTextChanged(string text)
        {
            // Blank text, or nothing loaded, restores the full list. Otherwise a case-insensitive
            // substring match on Title is used, so "dri" matches "Drill Bit".
            if (string.IsNullOrWhiteSpace(text) || allItems == null || allItems.Count == 0)
            {
                Items = allItems;
            }
            else
            {
                text = text.ToLower();
                Items = allItems.Where(i => i.Title.ToLower().Contains(text)).ToList();
            }

            if (Items == null || Items.Count == 0)
            {
                Empty(Localization.GetText("EmptyPageLabel"));
            }
            else
            {
                HideEmpty();
            }
        }

        private async void OnItemSelected(object model)
        {
            var pm = model as ProductItemModel;

            if (pm == null) return;

            // Busy is set before navigation and cleared only after Show completes. The product is
            // stamped with the list page's title as its category.
            Page.IsBusy = true;
            pm.Category = Page.Title;
            DependencyService.Get<IAnalyticsService>().TrackEvent("ProductSelected", AnalyticsConsts.ACTION_CLICK, pm.Title);

            await ViewModelFactory.GetViewModel<ProductTabViewModel>(pm).Show(Page.Navigation, false);

            Page.IsBusy = false;
        }

        public async Task<ProductItemModel> GetPromoItem()
        {
            await DoLoadData();
            // Reloads the whole list, then returns the first product whose lowercased title
            // contains a fixed fragment. It returns null when nothing matches or nothing loaded.
            return Items?.Find(x => x.Title.ToLower().Contains("megapointe"));
        }

        void OnItemFavouriteToggle(object model)
        {
            var pm = model as ProductItemModel;
            if (pm == null) return;

            pm.ToggleFavs();
        }

        private async Task<List<FavouriteItems>> LoadFavs()
        {
            var conn = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);

            // Reads only favourites saved under this category, matching the category id passed to
            // InitFavs.
            var favs = await conn.Table<FavouriteItems>().Where((x) =>
              x.CategoryId == Category.Id).ToListAsync();

            await conn.CloseAsync();
            return favs ?? new List<FavouriteItems>();
        }
    }
}
