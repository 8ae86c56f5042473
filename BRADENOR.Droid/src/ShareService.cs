/*
 * Opens Android's share chooser for a plain-text message, using the subject both as the subject
 * extra and as the chooser title.
 */
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

[assembly: Dependency(typeof(BRADENOR.Droid.ShareService))]
namespace BRADENOR.Droid
{
    public class ShareService : IShareService
    {
        public void Share(string subject, string description, string url)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraSubject, subject);
            // A null or empty URL sends the description alone. Otherwise the URL follows the
            // description after one space.
            intent.PutExtra(Intent.ExtraText, string.IsNullOrEmpty(url) ? description : description + " " + url);
            Forms.Context.StartActivity(Intent.CreateChooser(intent, subject));
        }
    }
}
