/*
 * Binding converter that yields the URL of the first image in a List<ImageItem>. A null value, an
 * empty list or any other type yields null, and converting back always yields null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using BRADENOR.Models;

namespace BRADENOR
{
    public class FirstItemConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is List<ImageItem> images && images.Count > 0)
                return images[0].Url;
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
