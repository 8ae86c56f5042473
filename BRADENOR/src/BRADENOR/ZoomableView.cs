/*
 * ScrollView subclass that adds no members and behaves exactly like a ScrollView.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public class ZoomableView : ScrollView
    {
        public ZoomableView()
        {
        }
    }
}
