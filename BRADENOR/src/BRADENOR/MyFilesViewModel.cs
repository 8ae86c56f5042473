/*
 * Binds MyFilePage to a view model that adds nothing to the shared base.
 */
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    public class MyFilesViewModel : BradenorViewModelBase<MyFilePage>
    {
    }
}
