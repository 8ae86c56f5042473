using System;
using System.IO;

namespace BRADENOR
{
    /// <summary>
    /// A platform-specific storage for files private to this app. Unlike the Renvetro version of this
    /// interface, it adds Rename and GetLastWriteTime and has no OpenReadFullPath. GetLastWriteTime
    /// returns a nullable value, so callers must handle null when no time is available. Delete
    /// reports success through its return value, so check it rather than assuming removal.
    /// </summary>
    public interface IIsolatedStorage
    {
		/// <summary>
		/// Create the specified file.
		/// </summary>
		/// <param name="file">A file to be opened for writing.</param>
		Stream Create(string file);

		/// <summary>
		/// Opens the file for writing.
		/// </summary>
		/// <param name="file">A file to create or overwrite.</param>
		Stream OpenWrite(string file);

		/// <summary>
		/// Opens the file for reading.
		/// </summary>
		/// <param name="file">A file to open for reading.</param>
		Stream OpenRead(string file);

		/// <summary>
		/// Gets the entries.
		/// </summary>
		/// <returns>The names.</returns>
		/// <param name="folder">Folder.</param>
		string[] GetNames(string folder);

		/// <summary>
		/// Fileexists the specified file.
		/// </summary>
		/// <param name="file">File.</param>
		bool Exists(string file);

		/// <summary>
		/// Deletes the specified file.
		/// </summary>
		/// <returns>True if deleted otherwhise false.</returns>
		/// <param name="file">File.</param>
		bool Delete(string file);

        /// <summary>
        /// Renames the specified file.
        /// </summary>
        /// <param name="oldName">Old file name.</param>
        /// <param name="newName">New file name.</param>
        void Rename(string oldName, string newName);
        
        /// <summary>
        /// Gets the full path with correct filesystem separators.
        /// </summary>
        /// <param name="file">File.</param>
        string GetFullPath(string file);

        /// <summary>
        /// Gets the last save date of file.
        /// </summary>
        /// <param name="file">File.</param>
        DateTime? GetLastWriteTime(string file);
    }
}
