/*
 * Defines a ContentView subclass that carries a float CornerRadius value.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public class MaskView : ContentView
    {
        public float CornerRadius { get; set; }

        public MaskView()
        {
        }
    }
}
