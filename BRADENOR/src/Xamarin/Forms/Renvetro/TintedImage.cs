namespace Xamarin.Forms.Renvetro {

    /// <summary>
    /// An image whose platform renderer paints it in TintColor.
    /// </summary>
    public class TintedImage : Image {

        public static readonly BindableProperty TintColorProperty = BindableProperty.Create("TintColor", typeof(Color), typeof(TintedImage), Color.Default);

        public Color TintColor {
            get { return (Color)GetValue(TintColorProperty); }
            set { SetValue(TintColorProperty, value); }
        }
    }
}
