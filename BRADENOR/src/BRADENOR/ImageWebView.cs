/*
 * Defines a WebView subclass that adds a two-way bindable Url string and a plain UsesInternalPath
 * flag; this class itself never loads either into the page.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace BRADENOR
{
    public class ImageWebView : WebView
    {
        public string Url {
            get { return (string)GetValue(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public bool UsesInternalPath { get; set; }

        public ImageWebView()
        {
        }

        /// <summary>
        /// Registered under the name "Url" with a null default, and the Url property reads and
        /// writes through it.
        /// </summary>
        public static readonly BindableProperty UrlProperty = BindableProperty.Create("Url", typeof(string), typeof(ImageWebView), default(string), BindingMode.TwoWay);
    }
}
