/*
 * Supplies the root page's wrapping of a page in a NavigationPage with a white bar whose text is
 * red on iOS and black on Android and Windows Phone.
 */
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class BradenorRootPage : RootPage
    {
        public BradenorRootPage(SideMenuViewModelBase sideMenuViewModel) : base(sideMenuViewModel)
        {
        }

        protected override Page WrapToPage(Page page)
        {
            return new NavigationPage(page)
            {
                BarBackgroundColor = Theme.BradenorWhite,

                BarTextColor = Device.OnPlatform(Theme.BradenorRed, Theme.BradenorBlack, Theme.BradenorBlack)
            };
        }
    }
}
