/*
 * A side-menu entry that runs a tap-to-navigate callback, mirroring SelectableItemModel but built
 * on SideMenuItem instead.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class SideMenuItemModel : SideMenuItem
    {
        public OnSelected OnSelected;
        private Command mOnItemSelected;

        /// <summary>
        /// OnItemSelected is triggered, when user clicks on the item and sends him appropriate page.
        /// </summary>
        public Command OnItemSelected
        {
            get
            {
                // Created once on first access and then reused. A tap calls OnSelected with this
                // item, or does nothing when no handler is set.
                return mOnItemSelected ?? (mOnItemSelected = new Command(() =>
                                                                   {
                                                                       if (OnSelected != null)
                                                                       {
                                                                           OnSelected(this);
                                                                       }
                                                                   }));
            }
        }
    }
}
