/*
 * Supplies IValueConverter types for bindings: one negates a bool in both directions, one formats
 * a value with a fixed format string in one direction, and one wraps caller-supplied delegates
 * between the types S and D.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.Forms.Renvetro {

    public class BoolInverter : IValueConverter {

        object IValueConverter.Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The value must be a bool. Null or any other type throws on the cast.
            return !(bool)value;
        }

        object IValueConverter.ConvertBack (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            return !(bool)value;
        }
    }

    public class FormattedStringConverter : IValueConverter {

        string formatString;

        public FormattedStringConverter(string formatString) {
            this.formatString = formatString;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The value fills placeholder {0} of the constructor's format string, so "{0} km" with
            // 5 gives "5 km".
            return String.Format(formatString, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }

    public class GenericConverter<S, D> : IValueConverter {

        System.Func<S, D> convert;
        System.Func<D, S> convertBack;

        public GenericConverter(System.Func<S, D> convert, System.Func<D, S> convertBack = null) {
            this.convertBack = convertBack;
            this.convert = convert;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // The cast to S throws when the bound value has another type.
            return convert.Invoke((S)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // Without a convertBack delegate, the value is returned as it came in, not converted
            // back to S.
            return convertBack == null ? value : convertBack.Invoke((D)value);
        }
    }
}
