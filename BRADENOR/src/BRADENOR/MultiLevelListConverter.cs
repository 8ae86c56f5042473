/*
 * Two binding converters for list text carrying level markers [l1] to [l9]. One strips the markers
 * from the content, and the other turns a leading marker into an indented dash prefix.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using Xamarin.Forms;

namespace BRADENOR
{
    public class MultiLevelListContentConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            var content = value.ToString();

            // Only single digits 1 to 9 are removed, anywhere in the text; "[l0]" and "[l10]" stay
            // as they are.
            var levelsToRemove = Enumerable.Range(1, 9).Select(n => string.Format("[l{0}]", n));

            var returnContent = content;

            foreach (var level in levelsToRemove)
            {
                returnContent = returnContent.Replace(level, "");
            }

            return returnContent;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class MultiLevelListHeaderConvertor : IValueConverter
    {
        /// <summary>
        /// Anchored at the start and capturing exactly one digit, so only a marker at the very
        /// beginning sets the indent.
        /// </summary>
        private const string ExtractLevelPattern = @"^\[l(\d)\]";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ignore null pointers
            if (value == null)
                return null;

            var match = Regex.Match(value.ToString(), ExtractLevelPattern);
            if (match.Success)
            {
                //list item level is increased by "x" number in brackets if present, multiply by two and add two spaces to get to position one requirements
                var level = int.Parse(match.Groups[1].Value) * 2 + 2;

                // For "[l2]text" the level is 2*2+2 = 6, giving six spaces then "- ". "[l0]" gives
                // two spaces, the same as no marker.
                var spacing = new string(' ', level);
                return spacing + "- ";
            }
            else
            {
                return "  - ";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
