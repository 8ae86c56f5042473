using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    /// Base for list items: binds a tap to the OnSelected callback.
    /// </summary>
    public class SelectableItemModel : ExtendedBindableObject
    {
        public OnSelected OnSelected;
        private Command mOnItemSelected;

        /// <summary>
        /// OnItemSelected is triggered, when user clicks on the item and opens corresponding detail page.
        /// </summary>
        public Command OnItemSelected
        {
            get
            {
                // Built once and cached so the binding always sees the same command; tapping does
                // nothing when no callback is set.
                return mOnItemSelected ?? (mOnItemSelected = new Command(() => {
                    if(OnSelected != null)
                    {
                        OnSelected(this);
                    }
                }));
            }
        }
    }
}
