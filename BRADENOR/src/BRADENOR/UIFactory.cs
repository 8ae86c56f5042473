/*
 * Builds the app's standard Xamarin.Forms views: spacers, touchable wrappers, tinted icons,
 * labels, buttons, list views, cached images and toolbar items. Each method creates a new element,
 * applies fixed Theme colours and sizes, and attaches any Binding the caller passes, skipping null
 * bindings. Several overloads delegate to a fuller one with a default colour. No method reads or
 * changes shared state, so calls can happen in any order.
 */
using System;
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class UIFactory : IUIFactory
    {

        #region IUIFactory

        public StackOrientation CurrentOrientation { get; set; }

        /// <summary>
        /// A negative size, including the default -1, gives a spacer that expands to fill the free
        /// vertical room. Zero or more gives a fixed height, so VerticalSpace(12) yields a BoxView
        /// 12 units high.
        /// </summary>
        public View VerticalSpace(float size = -1)
        {
            if (size < 0)
            {
                return new BoxView { VerticalOptions = LayoutOptions.FillAndExpand };
            }

            return new BoxView { HeightRequest = size };
        }

        /// <summary>
        /// Same rule as VerticalSpace but along the width: a negative size expands, and any other
        /// value becomes WidthRequest.
        /// </summary>
        public View HorizontalSpace(float size = -1)
        {
            if (size < 0)
            {
                return new BoxView { HorizontalOptions = LayoutOptions.FillAndExpand };
            }

            return new BoxView { WidthRequest = size };
        }

        /// <summary>
        /// Wraps the view in a TouchableView that is start-aligned on both axes. Unless the caller
        /// supplies handlers, touch feedback dims the content.
        /// </summary>
        public TouchableView MakeViewTouchable(View view, Binding command, object args = null, OnTouchDown down = null, OnTouchUp up = null)
        {
            var container = new TouchableView()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Content = view
            };

            // The defaults set the content's opacity to 0.25 on touch down and back to 1 on touch
            // up. A caller's handler replaces the matching default entirely, so passing only down
            // leaves the default up restore in place.
            container.OnTouchDown = down ?? new OnTouchDown(() => container.Content.Opacity = 0.25);
            container.OnTouchUp = up ?? new OnTouchUp(() => container.Content.Opacity = 1);

            if (command != null)
            {
                container.SetBinding(TouchableView.CommandProperty, command);
            }

            container.Args = args;

            return container;
        }

        /// <summary>
        /// Unlike MakeViewTouchable, the caller's down and up actions run before the built-in
        /// feedback rather than replacing it. The feedback swaps the card background between two
        /// colours chosen by the dark flag.
        /// </summary>
        public TouchableCardView MakeViewTouchableCard(View view, Binding command, bool dark = false, object args = null, Action down = null, Action up = null, float cornerRadius = 6f, float shadowElevation = 1f)
        {
            var touchDownColor = dark ? Theme.BradenorBlack : Theme.BradenorLightGrey;
            var touchUpColor = dark ? Theme.BradenorDarkGrey : Theme.BradenorVeryLightGrey;

            var container = new TouchableCardView
            {
                Content = Device.OS == TargetPlatform.Android ? new MaskView { CornerRadius = cornerRadius, Content = view } : view,
                CornerRadius = cornerRadius,
                ShadowElevation = shadowElevation,
                BackgroundColor = touchUpColor
            };

            // The caller's action runs first, and then the background switches to the pressed
            // colour. The up handler restores the colour returned by touchUpColor, which is also
            // the initial background.
            container.OnTouchDown = new OnTouchDown(() =>
            {
                down?.Invoke();
                container.BackgroundColor = touchDownColor;
            });
            container.OnTouchUp = new OnTouchUp(() =>
            {
                up?.Invoke();
                container.BackgroundColor = touchUpColor;
            });

            if (command != null)
            {
                container.SetBinding(TouchableCardView.CommandProperty, command);
            }

            container.Args = args;

            return container;
        }

        /// <summary>
        /// Same as the tinted overload, using Theme.BradenorRed as the tint and a default 24 by 24
        /// size.
        /// </summary>
        public TintedImage Icon(ImageSource source = null, Binding binding = null, float size = 24f)
        {
            return Icon(Theme.BradenorRed, source, binding, size);
        }

        public TintedImage Icon(Color tint, ImageSource source = null, Binding binding = null, float size = 24f)
        {
            var icon = new TintedImage
            {
                Source = source,
                WidthRequest = size,
                HeightRequest = size,
                TintColor = tint
            };

            // When a binding is given, it is attached to SourceProperty after the initial Source
            // is set.
            if (binding != null)
            {
                icon.SetBinding(TintedImage.SourceProperty, binding);
            }

            return icon;
        }

        public Label CreateLabel(string text = null, float size = 14f, bool bold = false, LineBreakMode lineMode = LineBreakMode.WordWrap, Binding binding = null, int maxLines = 0, int column = 0)
        {
            return CreateLabel(Theme.TextColor, text, size, bold, lineMode, binding, maxLines, column);
        }

        /// <summary>
        /// A maxLines of zero or below gives a plain Label that uses lineMode. Any positive value
        /// gives a LabelView holding that count instead, and lineMode is not applied to it.
        /// </summary>
        public Label CreateLabel(Color color, string text = null, float size = 14f, bool bold = false, LineBreakMode lineMode = LineBreakMode.WordWrap, Binding binding = null, int maxLines = 0, int column = 0)
        {
            Label label;

            if (maxLines <= 0)
            {
                label = new Label
                {
                    TextColor = color,
                    Text = text,
                    FontSize = size,
                    FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None,
                    LineBreakMode = lineMode
                };
            }
            else
            {
                label = new LabelView(maxLines)
                {
                    TextColor = color,
                    Text = text,
                    FontSize = size,
                    FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None
                };
            }

            // Sets the Grid.Column attached property, defaulting to 0. It only has an effect when
            // the label sits inside a Grid.
            Grid.SetColumn(label, column);

            if (binding != null)
            {
                label.SetBinding(Label.TextProperty, binding);
            }

            return label;
        }

        /// <summary>
        /// The same binding path feeds both the label text and, through a converter, the
        /// container's background colour.
        /// </summary>
        public View SocialLabel(string binding)
        {
            var container = new ContentView
            {
                Padding = new Thickness(4, 2),
                Content = CreateLabel(Theme.BradenorWhite, size: 8f, bold: true, binding: new Binding(binding))
            };

            container.SetBinding(VisualElement.BackgroundColorProperty, new Binding(binding, converter: new GenericConverter<string, Color>((n) =>
            {
                if (string.IsNullOrEmpty(n))
                {
                    return Color.Transparent;
                }

                // The value is lowercased before the lookup in Theme.SocialColor, so "Foo" and
                // "foo" select the same colour. An unmatched name falls back to light grey, and an
                // empty or null value gives a transparent background.
                var network = n.ToLower();
                if (Theme.SocialColor.ContainsKey(network))
                {
                    return Theme.SocialColor[network];
                }

                return Theme.BradenorLightGrey;
            })));

            return container;
        }

        /// <summary>
        /// Builds a 48-unit-high light grey button with white 14-point text. The command and
        /// enabled bindings are each attached only when supplied.
        /// </summary>
        public Button Button(string text, Binding command = null, Binding enabled = null)
        {
            var button = new Button
            {
                Text = text,
                TextColor = Theme.BradenorWhite,
                FontSize = 14,
                HeightRequest = 48,
                BackgroundColor = Theme.BradenorLightGrey
            };

            if (command != null)
            {
                button.SetBinding(Xamarin.Forms.Button.CommandProperty, command);
            }

            if (enabled != null)
            {
                button.SetBinding(VisualElement.IsEnabledProperty, enabled);
            }

            return button;
        }

        public ListView ListView(DataTemplate template, Binding source, Binding doLoadMore = null, Binding pullToRefresh = null)
        {
            // Uses RetainElement caching, keeps separators off, allows uneven rows, and adds
            // 8-unit spacers above and below the items.
            var list = new BindableListView(ListViewCachingStrategy.RetainElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                ItemTemplate = template,
                
                Header = new BoxView() { HeightRequest = 8 },
                Footer = new BoxView() { HeightRequest = 8 }
            };

            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, source);
            // Clears the selection as soon as an item is selected, so rows do not stay selected.
            list.ItemSelected += (sender, e) => list.SelectedItem = null;

            return list;
        }

        public ListView GroupedListView(DataTemplate template, Binding source, Binding doLoadMore = null, Binding pullToRefresh = null)
        {
            // Unlike ListView, this uses RecycleElement caching and enables grouping. Each group
            // header is built from a new GroupedFileHeaderCell.
            var list = new BindableListView(ListViewCachingStrategy.RecycleElement)
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                ItemTemplate = template,

                Header = new BoxView() { HeightRequest = 8 },
                Footer = new BoxView() { HeightRequest = 8 },

                IsGroupingEnabled = true,
                GroupHeaderTemplate = new DataTemplate(() => { return new GroupedFileHeaderCell(); })
            };

            list.SetBinding(ItemsView<Cell>.ItemsSourceProperty, source);
            list.ItemSelected += (sender, e) => list.SelectedItem = null;

            return list;
        }

        /// <summary>
        /// Builds a CachedImage with a 30-day cache that downsamples to the view size. A null
        /// placeholder falls back to "placeholder_gray.png" for both loading and error states.
        /// </summary>
        public CachedImage Image(string url, float width, float height, string placeholder, Aspect aspect, params ITransformation[] transformations)
        {
            var image = new CachedImage
            {
                Aspect = aspect,
                CacheDuration = TimeSpan.FromDays(30),
                LoadingPlaceholder = placeholder ?? "placeholder_gray.png",
                ErrorPlaceholder = placeholder ?? "placeholder_gray.png",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                DownsampleToViewSize = true
            };

            // A width or height of zero or less leaves that dimension unrequested, so layout
            // decides it.
            if (width > 0)
            {
                image.WidthRequest = width;
            }

            if (height > 0)
            {
                image.HeightRequest = height;
            }

            if (transformations.Length > 0)
            {
                image.Transformations.AddRange(transformations);
            }

            // A url beginning with "http" is treated as a direct image address. Any other
            // non-empty value is used as a binding path, so "Photo" binds Source to the context's
            // Photo property. A null or empty url leaves Source unset.
            if (!string.IsNullOrEmpty(url))
            {
                if (url.StartsWith("http", StringComparison.Ordinal))
                {
                    image.Source = url;
                }
                else
                {
                    image.SetBinding(CachedImage.SourceProperty, new Binding(url));
                }
            }

            return image;
        }        

        /// <summary>
        /// The icon comes from ImageResource.Get(iconName) cast to FileImageSource. The command
        /// binding is attached only when it is non-null.
        /// </summary>
        public ToolbarItem ToolbarIcon(string hint, string iconName, Binding command)
        {
            var item = new ToolbarItem
            {
                Text = hint,
                Icon = (FileImageSource)ImageResource.Get(iconName)
            };

            if (command != null)
            {
                item.SetBinding(MenuItem.CommandProperty, command);
            }

            return item;
        }

        #endregion
    }
}
