// Stand-in for Acr.UserDialogs, which no registry serves here: the dialogs hand on to the current main
// page's DisplayActionSheet and DisplayAlert, so the person's answer comes back from the screen.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        static Page CurrentPage
        {
            get
            {
                Page page = Application.Current.MainPage;
                while (true)
                {
                    if (page is MasterDetailPage md)
                        page = md.IsPresented ? md.Master : md.Detail;
                    else if (page is NavigationPage nav)
                        page = nav.CurrentPage;
                    else if (page is MultiPage<Page> multi && multi.CurrentPage != null)
                        page = multi.CurrentPage;
                    else
                        return page.Navigation.ModalStack.LastOrDefault() ?? page;
                }
            }
        }

        /// <summary>
        /// Both dialogs here ignore the cancelToken, so cancelling it leaves the dialog open, where
        /// Acr.UserDialogs dismisses it.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            return CurrentPage.DisplayActionSheet(title, cancel, destructive, buttons);
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            return CurrentPage.DisplayAlert(title, message, okText ?? "OK", cancelText ?? "Cancel");
        }
    }
}
