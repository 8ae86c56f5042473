/*
 * Shows text as an Android toast on the current Forms context. The two methods differ only in the
 * length constant.
 */
using Android.Widget;
using Xamarin.Forms;

[assembly: Dependency(typeof(BRADENOR.Droid.ToastService))]
namespace BRADENOR.Droid
{
    public class ToastService : IToastService
    {
        public void ShowToastShort(string text)
        {
            Toast.MakeText(Forms.Context, text, ToastLength.Short).Show();
        }

        public void ShowToastLong(string text)
        {
            Toast.MakeText(Forms.Context, text, ToastLength.Long).Show();
        }
    }
}
