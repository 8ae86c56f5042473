/*
 * A tappable gallery image identified by URL, whose IsSelected raises a change notification only
 * when the value actually changes.
 */
namespace BRADENOR
{
    public class ProductGalleryImageItemModel : SelectableItemModel
    {
        public string Url { get; set; }

        private bool mIsSelected;
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (value != mIsSelected)
                {
                    mIsSelected = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
