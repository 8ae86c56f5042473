/*
 * A product list row that can be marked as a favourite. InitFavs must run before ToggleFavs,
 * because it supplies the FavouriteItems record that ToggleFavs changes and stores.
 * OnItemFavouriteToggle only forwards the tap to the OnFavouriteToggle callback; it does not
 * change the state itself. ToggleFavs flips IsFavourite, copies the new value into the record and
 * inserts or updates that record in the product-files SQLite database.
 */
using System;
using SQLite;
using Xamarin.Forms;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ProductItemModel : SelectableItemModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Category { get; set; }
        
        public ImageItem Images { get; set; }

        public OnSelected OnFavouriteToggle;
        private Command mOnItemFavouriteToggle;

        private bool mIsFavourite;
        /// <summary>
        /// Property indicating, if item is marked favourite 
        /// </summary>
        public bool IsFavourite
        {
            get { return mIsFavourite; }
            set
            {
                if (value != mIsFavourite)
                {
                    mIsFavourite = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// OnFavouriteToggle is triggered, when user toggles favourite option
        /// </summary>
        public Command OnItemFavouriteToggle
        {
            get
            {
                // Created once on first access; it does nothing when no OnFavouriteToggle handler
                // is set.
                return mOnItemFavouriteToggle ?? (mOnItemFavouriteToggle = new Command(() => {
                    if(OnFavouriteToggle != null)
                    {
                        OnFavouriteToggle(this);
                    }
                }));
            }
        }

        private FavouriteItems Favs;

        public void InitFavs(int CategoryId, FavouriteItems favs){
            
            // A missing record, or one whose CategoryId is 0, is replaced by a new FavouriteItems
            // built from the given category and this product's Id.
            if(favs == null || favs.CategoryId == 0){
                favs = new FavouriteItems(CategoryId, this.Id);

            }  

            this.Favs = favs;
            // Setting IsFavourite here raises a change notification only if the stored value
            // differs from the current one.
            this.IsFavourite = this.Favs.IsFavourite;
            return;
        }   

        public async void ToggleFavs(){
            // The in-memory flag and the record are updated before the database work, so the UI
            // changes even if the save does not finish.
            this.IsFavourite = !this.IsFavourite;
            this.Favs.IsFavourite = this.IsFavourite;
            var conn = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);
            var storedFavs = await conn.Table<FavouriteItems>().FirstOrDefaultAsync(x => x.CategoryId == this.Favs.CategoryId && x.Id == this.Id);
            // The existing row is looked up by the record's category and this product's Id. The
            // record is inserted when no row is found or the found row's Id is 0, and updated
            // otherwise.
            if (storedFavs == null || storedFavs.Id == 0)
            {
                await conn.InsertAsync(this.Favs);
            }
            else
            {
                await conn.UpdateAsync(this.Favs);
            }
            await conn.CloseAsync();
        }
    }
}
