/*
 * Shows a ulong binding value as text. Any other boxed type throws InvalidCastException, null
 * throws NullReferenceException, and converting back is not supported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace BRADENOR {
    public class UlongToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((ulong)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
