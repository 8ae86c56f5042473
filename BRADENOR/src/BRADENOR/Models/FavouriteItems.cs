/*
 * SQLite row marking an item as favourite within a category. CategoryId is indexed for lookups by
 * category, and the two-argument constructor leaves IsFavourite false.
 */
using SQLite;

namespace BRADENOR.Models
{
    public class FavouriteItems
    {
        [PrimaryKey]
        public int Id { get; set; }

        [Indexed]
        public int CategoryId { get; set; }

        public bool IsFavourite { get; set; }

        public FavouriteItems()
        {
        }

        public FavouriteItems(int CategoryId, int Id)
        {
            this.CategoryId = CategoryId;
            this.Id = Id;
        }
    }
}
