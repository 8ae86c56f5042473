using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Renvetro {
    /// <summary>
    /// this will be binable object with extra features for our xaml / mvvm needs
    /// </summary>
    public class ExtendedBindableObject : BindableObject {

        private class ObservedProperty {
            public string CallerProperty { get; set; }

            public object Source { get; set; }

            public string SourceProperty { get; set; }

            public ObservedProperty() {

            }
        }

        List<ObservedProperty> observedProperties = new List<ObservedProperty>();
        public ExtendedBindableObject() {
        }
        /// <summary>
        /// Lets a ViewModel declaratively observe properties on child view models and have them perform a property changed notification for
        /// its own property. Useful particularly when using composition.
        /// 
        /// This is useful when declaring properties on VMs that will represent a View Model for a Page
        /// </summary>
        public T ObserveProperty<T, U>(U source, Expression<Func<U, T>> projection, [CallerMemberName] string propertyName = null)
            where U : INotifyPropertyChanged {
            // The projection must be a plain member access such as x => x.Name; anything else
            // fails the cast.
            var sourceProperty = ((MemberExpression)projection.Body).Member.Name;
            // Deduplication keeps a repeated getter call from subscribing again, so each caller
            // and source property pair raises only one notification.
            var existing = observedProperties.Exists(op => op.CallerProperty == propertyName && Equals(op.Source, source) && op.SourceProperty == sourceProperty);

            if (!existing) {
                // The handler holds this object, so the source keeps it alive as long as the
                // subscription exists.
                source.PropertyChanged += (s, e) => {
                    if (e.PropertyName == sourceProperty) {
                        OnPropertyChanged(propertyName);
                    }
                };

                observedProperties.Add(new ObservedProperty {
                    Source = source,
                    SourceProperty = sourceProperty,
                    CallerProperty = propertyName
                });
            }

            // Compiles the expression on every call, which is costly inside a frequently read
            // getter.
            return projection.Compile()(source);
        }
    }
}
