namespace BRADENOR
{
    /// <summary>
    /// One launch parameter pair is stored at a time, such as a type with an id.
    /// </summary>
    public interface INotificationParams
    {
        /// <summary>
        /// Save specified parameters. Should be one pair of type and ID - e.g. product, 423.
        /// </summary>
        void Save(string type, string id);

        /// <summary>
        /// Load parameters and return as native object. Null if are no available.
        /// </summary>
        LaunchParams Load();
    }
}
