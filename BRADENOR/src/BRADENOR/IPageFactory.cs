using Xamarin.Forms;

namespace BRADENOR
{
    /// <summary>
    /// Defines the page factory.
    /// </summary>
    public interface IPageFactory
    {
        /// <summary>Method for creating the bindable content page of the given type.</summary>
        T CreatePage<T>() where T : ContentPageBase;
    }
}
