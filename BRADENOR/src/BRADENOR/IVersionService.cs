namespace BRADENOR
{
	/// <summary>
	/// <see cref="IVersionService"/> is used to get the version number of the application from the device it's running on.
	/// </summary>
	public interface IVersionService
	{
		/// <summary>
		/// Gets the app version.
		/// </summary>
		/// <returns>The app version.</returns>
        string GetAppVersion();
    }
}
