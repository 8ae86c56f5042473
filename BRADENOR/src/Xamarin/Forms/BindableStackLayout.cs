/*
 * Builds a StackLayout's children from bindable properties. Whenever ItemsSource or ItemTemplate
 * changes, the layout clears itself and adds one ContentView per list entry. Each view is made by
 * the template, bound to its entry and given a tap recognizer that passes that entry to
 * ItemTappedCommand. Setting ItemTappedCommand does not rebuild the layout, because each tap
 * handler reads the command only when it is tapped.
 */
using System.Collections;
using System.Windows.Input;

namespace Xamarin.Forms {

    public class BindableStackLayout : StackLayout {

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(BindableStackLayout), null, BindingMode.OneWay);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(System.Func<View>), typeof(BindableStackLayout), null, BindingMode.OneWay);

        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create("ItemTappedCommand", typeof(ICommand), typeof(BindableStackLayout), null, BindingMode.OneWay);

        public BindableStackLayout() {
        }

        public IList ItemsSource {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public System.Func<View> ItemTemplate {
            get { return (System.Func<View>)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ICommand ItemTappedCommand {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        protected override void OnPropertyChanged(string propertyName) {
            base.OnPropertyChanged(propertyName);

            // Any change to either property discards every existing child, along with its gesture
            // recognizer, and builds the children again.
            if (propertyName == ItemsSourceProperty.PropertyName || propertyName == ItemTemplateProperty.PropertyName) {
                CreateLayout();
            }
        }

        private void CreateLayout() {
            // Children are cleared first, so a null template or a null source leaves the layout
            // empty instead of showing old items.
            Children.Clear();

            if (ItemTemplate != null) {
                if (ItemsSource == null)
                    return;

                // Only a property change calls CreateLayout. Adding or removing entries in the
                // same IList afterwards does not rebuild the children.
                for (int i = 0; i < ItemsSource.Count; i++) {
                    // The template is called once for each entry, so each item gets its own view:
                    // a source of 3 entries makes 3 template calls and 3 ContentViews.
                    var content = new ContentView {
                        Content = ItemTemplate()
                    };
                    // The entry becomes the BindingContext, so bindings inside the template
                    // resolve against that entry.
                    content.BindingContext = ItemsSource[i];

                    var tapGestureRecognizer = new TapGestureRecognizer();
                    // A tap is ignored when no command is set or the layout is disabled. Otherwise
                    // the command receives whatever content.BindingContext holds at the time of
                    // the tap.
                    tapGestureRecognizer.Tapped += (sender, e) => {
                        if (ItemTappedCommand != null) {
                            if (IsEnabled) {
                                ItemTappedCommand.Execute(content.BindingContext);
                            }
                        }
                    };
                    content.GestureRecognizers.Add(tapGestureRecognizer);

                    base.Children.Add(content);
                }
            }
        }

    }

}
