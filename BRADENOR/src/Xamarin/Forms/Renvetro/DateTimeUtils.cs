/*
 * Wraps DateTime.Now and DateTime.UtcNow in static properties, so callers read the local or UTC
 * time from one place.
 */
using System;

namespace Xamarin.Forms.Renvetro {

    public static class DateTimeUtils {

        public static DateTime Now {
            get { return DateTime.Now; }
        }

        public static DateTime UtcNow {
            get { return DateTime.UtcNow; }
        }

    }

}
