/*
 * A tab button made of an icon above a label. SetSelected switches the colours between TintColor
 * and SelectedColor and sets the icon's resting scale. Touch down and up give press feedback by
 * briefly flipping that scale, and a tap reports this tab through the OnTabSelected delegate.
 */
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public class TabView : TouchableView
    {
        /// <summary>
        /// Length of every icon scale animation, passed to ScaleTo in milliseconds.
        /// </summary>
        private const int ItemScaleDuration = 75;
        private const double ItemScaleSelected = 1.125;

        private Color mTintColor;
        private bool isSelected;

        public ImageSource Icon
        {
            get => TabIcon.Source;
            set => TabIcon.Source = value;
        }

        public string Label
        {
            get => TabLabel.Text;
            set => TabLabel.Text = value;
        }

        /// <summary>
        /// Setting this repaints the icon and label at once, even on a selected tab. SetSelected
        /// reapplies SelectedColor.
        /// </summary>
        public Color TintColor
        {
            get => mTintColor;
            set
            {
                mTintColor = value;

                TabIcon.TintColor = value;
                TabLabel.TextColor = value;
            }
        }

        public Color SelectedColor
        {
            get;
            set;
        }

        public TintedImage TabIcon
        {
            get;
            private set;
        }

        public Label TabLabel
        {
            get;
            private set;
        }

        /// <summary>
        /// The getter is private, so only this view reads the delegate, when its Command runs.
        /// </summary>
        public OnTabSelected OnTabSelected
        {
            private get;
            set;
        }

        public TabView()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            HeightRequest = 48;

            TabIcon = new TintedImage
            {
                WidthRequest = 24,
                HeightRequest = 24,
                HorizontalOptions = LayoutOptions.Center
            };

            TabLabel = new Label
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation,
                HorizontalOptions = LayoutOptions.Center
            };

            Content = new StackLayout
            {
                Padding = new Thickness(4, 0),
                Spacing = 2,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    TabIcon,
                    TabLabel
                }
            };

            // Pressing flips the icon away from its resting scale: an unselected tab grows to
            // 1.125 and a selected one shrinks to 1. Touch up restores the resting scale.
            OnTouchDown += () =>
            {
                if (isSelected)
                {
                    TabIcon.ScaleTo(1, ItemScaleDuration);
                }
                else
                {
                    TabIcon.ScaleTo(ItemScaleSelected, ItemScaleDuration);
                }
            };

            OnTouchUp += () =>
            {
                if (isSelected)
                {
                    TabIcon.ScaleTo(ItemScaleSelected, ItemScaleDuration);
                }
                else
                {
                    TabIcon.ScaleTo(1, ItemScaleDuration);
                }
            };

            // The tab passes itself to the delegate, so one handler can serve every tab and tell
            // them apart.
            Command = new Command(() =>
            {
                OnTabSelected?.Invoke(this);
            });
        }

        /// <summary>
        /// Stores the flag that the touch handlers read, then applies the matching colours and
        /// animates the icon to the resting scale for that state.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            this.isSelected = isSelected;

            if (isSelected)
            {
                TabIcon.TintColor = SelectedColor;
                TabLabel.TextColor = SelectedColor;

                TabIcon.ScaleTo(ItemScaleSelected, ItemScaleDuration);
            }
            else
            {
                TabIcon.TintColor = TintColor;
                TabLabel.TextColor = TintColor;

                TabIcon.ScaleTo(1, ItemScaleDuration);
            }
        }
    }
}
