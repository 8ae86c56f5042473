using System.IO;

namespace Xamarin.Forms.Renvetro.Services
{
    /// <summary>
    /// <see cref="IIsolatedStorage"/> is used to save and retrieve files in a private
    /// folder that is only available for the calling application.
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
        /// Opens the file for reading from full path.
        /// </summary>
        /// <param name="path">The full path to the file to open for reading.</param>
        Stream OpenReadFullPath(string path);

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
        /// Gets the full path with correct filesystem separators.
        /// </summary>
        /// <param name="file">File.</param>
        string GetFullPath(string file);
	}
}
