/*
 * Adds a DateTime extension that gives the midnight starting the week a date falls in.
 */
using System;

namespace Xamarin.Forms.Renvetro {
    public static class DateTimeEx {

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek = DayOfWeek.Monday) {
            // For a Sunday, Sunday (0) minus Monday (1) is -1, which wraps to going back 6 days.
            int diff = dt.DayOfWeek - startOfWeek;
            if (diff < 0) {
                diff += 7;
            }

            return dt.AddDays(-1 * diff).Date;
        }

    }

}
