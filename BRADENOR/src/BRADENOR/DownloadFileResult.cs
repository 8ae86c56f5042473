namespace BRADENOR
{
    /// <summary>
    /// Defines the possible results of a file download.
    /// </summary>
    public enum DownloadFileResult
    {
        /// <summary>
        /// 0 is the only success value; every other value is some kind of failure.
        /// </summary>
        OK = 0,
        Interrupted = 1,
        NoConnection = 2,
        Cancelled = 3,
        UnknownError = 4,
    }
}
