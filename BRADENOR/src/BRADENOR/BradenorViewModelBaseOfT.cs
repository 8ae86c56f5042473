/*
 * Lets a view model name its page type as T, so CreatePage builds that page through the injected
 * PageFactory.
 */
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    public abstract class BradenorViewModelBase<T> : BradenorViewModelBase where T : ContentPageBase
    {
        protected override Page CreatePage()
        {
            return PageFactory.CreatePage<T>();
        }

    }

}
