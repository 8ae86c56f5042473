namespace Xamarin.Forms.Renvetro
{
    /// <summary>
    /// Defines an analytics service for tracking pages, events and exceptions.
    /// </summary>
    public interface IAnalyticsService
    {
        /// <summary>
        /// Takes a tracking id and an app name.
        /// </summary>
        void Init(string trackingID, string appName);
        void TrackPage(string pageNameToTrack);
		void TrackEvent(string category, string action, string label);
        /// <summary>
        /// The isFatalException flag marks whether the exception was fatal.
        /// </summary>
        void TrackException(string exceptionMessageToTrack,bool isFatalException);
    }
}
