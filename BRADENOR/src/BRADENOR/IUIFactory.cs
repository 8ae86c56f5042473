using System;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    /// Factory handling the mass produce of views repeatedly used across the application.
    /// </summary>
    public interface IUIFactory
    {
        /// <summary>
        /// Gets or sets the state of orientation.
        /// </summary>
        /// <value>The state of the orientation.</value>
        StackOrientation CurrentOrientation { get; set; }

        /// <summary>
        /// Shortcut for creating vertical space.
        /// </summary>
        View VerticalSpace(float size = -1f);

        /// <summary>
        /// Shortcut for creating horizontal space.
        /// </summary>
        View HorizontalSpace(float size = -1f);

        /// <summary>
        /// Makes the view touchable.
        /// </summary>
        TouchableView MakeViewTouchable(View view, Binding command, object args = null, OnTouchDown down = null, OnTouchUp up = null);
        /// <summary>
        /// Like MakeViewTouchable, but wraps the view in a card. It uses plain Actions for the down
        /// and up callbacks instead of the OnTouchDown and OnTouchUp delegates. By default the card
        /// has a 6 point corner radius and an elevation of 1, and dark switches it to the dark
        /// style.
        /// </summary>
        TouchableCardView MakeViewTouchableCard(View view, Binding command, bool dark = false, object args = null, Action down = null, Action up = null, float cornerRadius = 6f, float shadowElevation = 1f);

        /// <summary>
        /// Creates the icon.
        /// </summary>
        TintedImage Icon(ImageSource source = null, Binding binding = null, float size = 24f);
        /// <summary>
        /// The same as the icon overload above, with an explicit tint colour. The default size of
        /// 24 matches the other overload.
        /// </summary>
        TintedImage Icon(Color tint, ImageSource source = null, Binding binding = null, float size = 24f);

        /// <summary>
        /// Creates the label.
        /// </summary>
        Label CreateLabel(string text = null, float size = 14f, bool bold = false, LineBreakMode lineMode = LineBreakMode.WordWrap, Binding binding = null, int maxLines = 0, int column = 0);
        /// <summary>
        /// The same as the label overload above, with an explicit text colour. By default maxLines
        /// is 0 and column is 0, matching the other overload, and the line break mode defaults to
        /// word wrap.
        /// </summary>
        Label CreateLabel(Color color, string text = null, float size = 14f, bool bold = false, LineBreakMode lineMode = LineBreakMode.WordWrap, Binding binding = null, int maxLines = 0, int column = 0);

        /// <summary>
        /// Creates the label for social links.
        /// </summary>
        View SocialLabel(string binding);

        /// <summary>
        /// Creates the button.
        /// </summary>
        Button Button(string text, Binding command = null, Binding isEnabled = null);

        /// <summary>
        /// Creates the list view.
        /// </summary>
        ListView ListView(DataTemplate template, Binding source, Binding doLoadMore = null, Binding pullToRefresh = null);
        /// <summary>
        /// Takes the same bindings as ListView but builds a list with grouped items. The doLoadMore
        /// and pullToRefresh bindings are optional, so omitting them leaves the list without those
        /// features.
        /// </summary>
        ListView GroupedListView(DataTemplate template, Binding source, Binding doLoadMore = null, Binding pullToRefresh = null);

        /// <summary>
        /// Creates the cached image.
        /// </summary>
        CachedImage Image(string url, float width = 0, float height = 0, string placeholder = null, Aspect aspect = Aspect.AspectFill, params ITransformation[] transformations);

        /// <summary>
        /// Creates the toolbar icon.
        /// </summary>
        ToolbarItem ToolbarIcon(string hint, string iconName, Binding command);
    }
}
