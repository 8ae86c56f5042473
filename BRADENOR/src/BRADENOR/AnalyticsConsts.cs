namespace BRADENOR
{
    /// <summary>
    /// Category and action names of the tracked analytics events.
    /// </summary>
    public static class AnalyticsConsts
    {
        public const string ACTION_CLICK = "Click";
        public const string DOWNLOAD = "Download";
        public const string FILTER = "Filter";
    }
}
