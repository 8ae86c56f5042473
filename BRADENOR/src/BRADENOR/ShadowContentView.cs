/*
 * Defines a ContentView subclass that adds no members beyond an empty constructor.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public class ShadowContentView : ContentView
    {
        public ShadowContentView()
        {
        }
    }
}
