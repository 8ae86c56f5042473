namespace BRADENOR
{
    /// <summary>
    /// Contains any service wide api constants.
    /// </summary>
    public static class ApiConst
    {
        /// <summary>
        /// The base URL used for requests.
        /// </summary>
        public const string BaseURL = "https://www.vendor.example/app/";

        /// <summary>
        /// The product files database.
        /// </summary>
        public const string ProductFilesDB = "productfiles_v2.db";
    }
}
