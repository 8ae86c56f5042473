using Ninject;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    ///     Page factory creates pages for navigation, using Ninject for injecting
    ///     required dependencies
    /// </summary>
    public class PageFactory : IPageFactory
    {
        public T CreatePage<T>() where T : ContentPageBase
        {
            // The page is resolved from the kernel so its constructor dependencies are injected;
            // content is built only after resolution.
            var page = BaseApp.CurrentApp.Kernel.Get<T>();

            page.InitContent();

            return page;
        }
    }
}
