using System.IO;
using System.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.StorageSpaceService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Total and free space in MB of the drive that holds the app's files folder.
    /// </summary>
    public class StorageSpaceService : IStorageSpaceService
    {
        const ulong MB = 1024 * 1024;

        public ulong getStorageFreeSpace()
        {
            return (ulong)Drive().AvailableFreeSpace / MB;
        }

        public ulong getStorageSpace()
        {
            return (ulong)Drive().TotalSize / MB;
        }

        static DriveInfo Drive()
        {
            // The mounted drive whose root is the longest prefix of the folder's path.
            var folder = Path.GetFullPath(IsolatedStorage.Folder);
            return DriveInfo.GetDrives()
                .Where(d => d.IsReady && folder.StartsWith(d.RootDirectory.FullName))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .First();
        }
    }
}
