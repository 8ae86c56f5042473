using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// A content container with the same touch rules as the card: a tap runs Command with Args,
    /// falling back to the view itself. Setting IsTouchable to false silences the command and both
    /// finger delegates.
    /// </summary>
    public class TouchableView : ContentView, ITouchableView
    {
        /// <summary>
        /// Command  that will be fired when the user completes a touch sequence.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(propertyName: "Command", returnType: typeof(ICommand), declaringType: typeof(TouchableView), defaultValue: default(ICommand), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Object that will be passed as the command parameter when a touch sequance if completed.
        /// </summary>
        public static readonly BindableProperty CommandEventArgsProperty = BindableProperty.Create("Args", typeof(object), typeof(TouchableView), null, BindingMode.TwoWay);

        /// <summary>
        /// Indicates whether or not the view will react to any eth of the touch events.
        /// </summary>
        public static readonly BindableProperty IsTouchableProperty = BindableProperty.Create("IsTouchable", typeof(bool), typeof(TouchableView), true, BindingMode.TwoWay);

        /// <summary>
        /// A delegate that is fired when the user raises his/her finger off of the view.
        /// </summary>
        public OnTouchUp OnTouchUp;

        /// <summary>
        /// A delegate that is fired when the user presses his/her finger down on the view.
        /// </summary>
        public OnTouchDown OnTouchDown;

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

        public TouchableView() : base()
        {
            // Only iOS attaches a tap recognizer. On other platforms a tap runs the command only
            // if FireOnClick is called from outside.
            if (Device.OS == TargetPlatform.iOS)
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += (sender, e) => FireOnClick();

                this.GestureRecognizers.Add(tapGesture);
            }
        }

        /// <summary>
        /// Invoke the <see cref="TouchableView.OnTouchUp"/> delegate.
        /// </summary>
        public void FireOnTouchUp()
        {
            // With no handler assigned, the touch is ignored silently.
            if (IsTouchable && OnTouchUp != null)
                OnTouchUp.Invoke();
        }

        /// <summary>
        /// Invoke the <see cref="TouchableView.OnTouchDown"/> delegate.
        /// </summary>
        public void FireOnTouchDown()
        {
            if (IsTouchable && OnTouchDown != null)
                OnTouchDown.Invoke();
        }

        /// <summary>
        /// Invoke the <see cref="TouchableView.Command"/>.
        /// </summary>
        public void FireOnClick()
        {
            // A single read keeps the checked command and the executed command the same.
            var command = Command;
            if (IsTouchable && command != null)
            {
                if (Args == null)
                {
                    // The view is passed, not stored in Args, so a bound source keeps its value.
                    command.Execute(this);
                    return;
                }
                command.Execute(Args);
            }
        }
    }
}
