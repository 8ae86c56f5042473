using System.Threading.Tasks;

namespace Xamarin.Forms.Renvetro
{
	/// <summary>
	/// <see cref="IPDFService"/> allows opening PDF files, both local and web-based.
	/// </summary>
    public interface IPDFService
    {
		/// <summary>
		/// Opens the local PDF.
		/// </summary>
		/// <param name="path">Path to local PDF file.</param>
		/// <param name="title">(optional) Title to use in PDF viewer.</param>
        void OpenLocalPDF(string path, string title = null);

		/// <summary>
		/// Opens the web PDF.
		/// </summary>
		/// <returns>Represents the async task created.</returns>
		/// <param name="url">Url to the PDF.</param>
		/// <param name="title">(optional) Title to use in PDF viewer.</param>
        Task OpenWebPDF(string url, string title = null);
    }
}
