using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    /// <summary>
    /// Used to retrieve view models.
    /// </summary>
    public interface IViewModelFactory
    {
        /// <summary>
        /// Gets a side menu view model, instantiating a new one if necessary.
        /// </summary>
        SideMenuViewModel GetSideMenuViewModel();

        /// <summary>
        /// Gets a <see cref="ViewModelBase"/> of the specified type
        /// and initializes it with the given constructor args.
        /// Will instantiate a new view model if one does not exist in cache.
        /// </summary>
        /// <typeparam name="T">Must derive from <see cref="ViewModelBase"/>.</typeparam>
        /// <param name="args">The
        /// given arguments will be used as constructor parameters.</param>
        T GetViewModel<T>(params object[] args) where T : BradenorViewModelBase;
    }
}
