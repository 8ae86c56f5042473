/*
 * Logs each analytics call (init, page view, event, exception) as one Info line under a shared
 * tag, so hits can be read in the device log without a network call.
 */
using Log = Android.Util.Log;
using Xamarin.Forms.Renvetro;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.AnalyticsService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Stands in for Google Analytics: each hit is written to the device log.
    /// </summary>
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// Every line uses this tag, so filtering the log on it shows all analytics output.
        /// </summary>
        const string Tag = "Analytics";

        public void Init(string trackingID, string appName)
        {
            Log.Info(Tag, $"init {trackingID} {appName}");
        }

        public void TrackPage(string pageNameToTrack)
        {
            Log.Info(Tag, "page " + pageNameToTrack);
        }

        public void TrackEvent(string category, string action, string label)
        {
            Log.Info(Tag, $"event {category} / {action} / {label}");
        }

        public void TrackException(string exceptionMessageToTrack, bool isFatalException)
        {
            Log.Info(Tag, $"exception {exceptionMessageToTrack} fatal={isFatalException}");
        }
    }
}
