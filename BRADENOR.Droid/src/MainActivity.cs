using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace BRADENOR.Droid
{
    /// <summary>
    /// The start that Android calls. A launch from a notification carries its type and id extras,
    /// which open that section and item.
    /// </summary>
    [Activity(Label = "BRADENOR", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            var app = new App();
            LoadApplication(app);
            app.MainPage = app.GetMainPage();

            var type = Intent?.GetStringExtra("type");
            if (type != null)
            {
                app.OpenPage(type, Intent.GetStringExtra("id"));
            }
        }
    }
}
