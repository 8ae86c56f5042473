/*
 * Adds a string extension that returns a copy with every char.IsWhiteSpace character removed, such
 * as spaces, tabs and newlines.
 */
using System.Linq;

namespace Xamarin.Forms.Renvetro {

    public static class StringEx {

        public static string RemoveWhitespaces(this string input) {
            return new string(input
                .ToCharArray()
                .Where(c => !char.IsWhiteSpace(c))
                .ToArray());
        }

    }

}
