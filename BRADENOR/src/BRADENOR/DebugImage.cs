namespace BRADENOR
{
    /// <summary>
    /// Simple model used to crucially show image cache issues.
    /// If set true, will be used to test image caching for optimization.
    /// </summary>
    public static class DebugImage
    {
        /// <summary>
        /// A fixed image URL for checking image caching behaviour.
        /// </summary>
        public const string Url = "http://www.freeiconspng.com/uploads/skull-icon-png-1.png";
    }
}
