/*
 * Header row for a grouped file list. It shows a centred, bold, 32-unit-high label with the
 * group's LongName, taken from the header's binding context, over a transparent background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class GroupedFileHeaderCell : ViewCell
    {
        public GroupedFileHeaderCell()
        {
            var label = new Label
            {
                HeightRequest = 32,
                FontSize = 14,
                TextColor = Theme.TextColor,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };

            label.SetBinding(Label.TextProperty, "LongName");

            View = label;
        }
    }
}
