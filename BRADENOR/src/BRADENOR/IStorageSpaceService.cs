namespace BRADENOR
{
	/// <summary>
	/// <see cref="IStorageSpaceService"/> is used to get storage size info from a device.
	/// </summary>
    public interface IStorageSpaceService
    {
		/// <summary>
		/// Gets the storage free space.
		/// </summary>
		/// <returns>The storage free space.</returns>
		ulong getStorageFreeSpace();

		/// <summary>
		/// Gets the storage space.
		/// </summary>
		/// <returns>The storage space.</returns>
        ulong getStorageSpace();
    }
}
