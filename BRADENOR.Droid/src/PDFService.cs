using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

[assembly: Dependency(typeof(BRADENOR.Droid.PDFService))]
namespace BRADENOR.Droid
{
    /// <summary>
    /// Opens a PDF in the device's PDF viewer; a web PDF is downloaded to the files folder's pdf
    /// cache first. A failed download throws WebException (the callers' "no internet" case).
    /// </summary>
    public class PDFService : IPDFService
    {
        static readonly HttpClient http = new HttpClient();

        public void OpenLocalPDF(string path, string title = null)
        {
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.Parse(new Uri(Path.GetFullPath(path)).AbsoluteUri), "application/pdf");
            Forms.Context.StartActivity(intent);
        }

        public async Task OpenWebPDF(string url, string title = null)
        {
            byte[] data;
            try
            {
                data = await http.GetByteArrayAsync(url);
            }
            catch (HttpRequestException e)
            {
                throw new WebException(e.Message, e);
            }

            var folder = Path.Combine(IsolatedStorage.Folder, "pdf");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, Path.GetFileName(new Uri(url).LocalPath));
            File.WriteAllBytes(path, data);
            OpenLocalPDF(path, title);
        }
    }
}
