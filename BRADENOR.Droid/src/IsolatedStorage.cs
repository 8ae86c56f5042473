/*
 * Maps file names onto one private folder and turns each storage call into a FileStream, File or
 * Directory operation. Every name-based member goes through GetFullPath, which reads Folder again,
 * so the environment variable is checked and the folder created on each call. Names are combined
 * relative to that folder. OpenReadFullPath is the one member that takes a path as given.
 */
using System;
using System.IO;
using System.Linq;

[assembly: Xamarin.Forms.Dependency(typeof(BRADENOR.Droid.IsolatedStorage))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// The app's private files folder, for both storage interfaces. The folder is the
    /// BRADENOR_FILES_DIR environment variable, else ~/.bradenor/files.
    /// </summary>
    public class IsolatedStorage : IIsolatedStorage, Xamarin.Forms.Renvetro.Services.IIsolatedStorage
    {
        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("BRADENOR_FILES_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bradenor", "files");
                }
                // CreateDirectory does nothing when the folder already exists, so any read of
                // Folder first makes sure the folder exists.
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// As on the device, an open file locks no other open of it (streams the app leaves open
        /// do not block later reads).
        /// </summary>
        const FileShare Shared = FileShare.ReadWrite | FileShare.Delete;

        public Stream Create(string file)
        {
            // FileMode.Create truncates an existing file to zero length, so both Create and
            // OpenWrite replace the old content rather than append to it.
            return new FileStream(GetFullPath(file), FileMode.Create, FileAccess.ReadWrite, Shared);
        }

        public Stream OpenWrite(string file)
        {
            return new FileStream(GetFullPath(file), FileMode.Create, FileAccess.Write, Shared);
        }

        public Stream OpenRead(string file)
        {
            return new FileStream(GetFullPath(file), FileMode.Open, FileAccess.Read, Shared);
        }

        public Stream OpenReadFullPath(string path)
        {
            return File.OpenRead(path);
        }

        public string[] GetNames(string folder)
        {
            // A null folder lists the root folder itself. A folder that does not exist gives an
            // empty array, not an exception.
            var path = GetFullPath(folder ?? "");
            return Directory.Exists(path) ? Directory.GetFiles(path).Select(Path.GetFileName).ToArray() : new string[0];
        }

        public bool Exists(string file)
        {
            return File.Exists(GetFullPath(file));
        }

        public bool Delete(string file)
        {
            // A missing file returns false, so the caller can tell whether anything was removed.
            if (!Exists(file))
            {
                return false;
            }
            File.Delete(GetFullPath(file));
            return true;
        }

        public void Rename(string oldName, string newName)
        {
            // The true flag lets the move replace a file that already has the new name.
            File.Move(GetFullPath(oldName), GetFullPath(newName), true);
        }

        public string GetFullPath(string file)
        {
            return Path.Combine(Folder, file);
        }

        public DateTime? GetLastWriteTime(string file)
        {
            return Exists(file) ? File.GetLastWriteTime(GetFullPath(file)) : (DateTime?)null;
        }
    }
}
