using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// A frame-style card whose tap runs Command with Args, or with the card itself when Args is
    /// null. Setting IsTouchable to false turns off the command and both finger delegates.
    /// </summary>
    public class TouchableCardView : Frame, ITouchableView
    {
        /// <summary>
        /// Command  that will be fired when the user completes a touch sequence.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: "Command", returnType: typeof(ICommand), declaringType: typeof(TouchableCardView), defaultValue: default(ICommand), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Object that will be passed as the command parameter when a touch sequance if completed.
        /// </summary>
        public static readonly BindableProperty CommandEventArgsProperty = BindableProperty.Create("Args", typeof(object), typeof(TouchableCardView), null, BindingMode.TwoWay);

        /// <summary>
        /// Indicates whether or not the view will react to any eth of the touch events.
        /// </summary>
        public static readonly BindableProperty IsTouchableProperty = BindableProperty.Create("IsTouchable", typeof(bool), typeof(TouchableCardView), true, BindingMode.TwoWay);

        /// <summary>
        /// A delegate that is fired when the user raises his/her finger off of the view.
        /// </summary>
        public OnTouchUp OnTouchUp;

        /// <summary>
        /// A delegate that is fired when the user presses his/her finger down on the view.
        /// </summary>
        public OnTouchDown OnTouchDown;

        /// <summary>
        /// These are plain properties, not bindable, so setting them raises no property change, and
        /// this class never reads them.
        /// </summary>
        public float CornerRadius { get; set; }
        public float ShadowElevation { get; set; }

        /// <summary>
        /// Command  that will be fired when the user completes a touch sequence.
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Object that will be passed as the command parameter when a touch sequance if completed.
        /// </summary>
        public object Args
        {
            get => GetValue(CommandEventArgsProperty);
            set => SetValue(CommandEventArgsProperty, value);
        }

        /// <summary>
        /// Indicates whether or not the view will react to any eth of the touch events.
        /// </summary>
        public bool IsTouchable
        {
            get => (bool)GetValue(IsTouchableProperty);
            set => SetValue(IsTouchableProperty, value);
        }

        public TouchableCardView() : base()
        {
            // Need to set this for the underlying native platform view. In XF the bounding container always sets these padding
            // values to -1 which will set the framelayout to wrap content if we do not set it to 0.
            this.Padding = new Thickness(0.0d);

            // The platform is checked once per instance. Only iOS gets a tap recognizer here, so
            // on other platforms nothing in this class calls FireOnClick.
            if (Device.OS == TargetPlatform.iOS)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += (sender, e) => FireOnClick();

                this.GestureRecognizers.Add(tapGesture);
            }
        }

        /// <summary>
        /// Invoke the <see cref="TouchableCardView.OnTouchUp"/> delegate.
        /// </summary>
        public void FireOnTouchUp()
        {
            // A null delegate means no listener, so the call is skipped instead of throwing.
            if (IsTouchable && OnTouchUp != null)
                OnTouchUp.Invoke();
        }

        /// <summary>
        /// Invoke the <see cref="TouchableCardView.OnTouchDown"/> delegate.
        /// </summary>
        public void FireOnTouchDown()
        {
            if (IsTouchable && OnTouchDown != null)
                OnTouchDown.Invoke();
        }

        /// <summary>
        /// Invoke the <see cref="TouchableCardView.Command"/>.
        /// </summary>
        public void FireOnClick()
        {
            // Command is read once, so the null check and Execute use the same command even if a
            // binding changes it in between.
            var command = Command;
            if (IsTouchable && command != null)
            {
                if(Args == null)
                {
                    // The card is passed, not stored in Args, so a bound source keeps its value.
                    command.Execute(this);
                    return;
                }
                command.Execute(Args);
            }
        }
    }
}
