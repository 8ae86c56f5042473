/*
 * Shows a page with a localized my-files title and a single fixed-text label centred vertically.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class MyFilePage : ContentPageBase
    {
        public MyFilePage()
        {

        }

        protected override View CreatePageContent()
        {
            Title = Localization.GetText("PageTitleMyFiles");

            return new Label()
            {
                Text = "TODO - az bude fungovat API pro soubory",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
        }
    }
}
