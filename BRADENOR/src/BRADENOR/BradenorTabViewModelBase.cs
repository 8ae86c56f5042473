/*
 * Base classes for tab view models; the generic form builds its page of type T through
 * PageFactory.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public abstract class BradenorTabViewModelBase : BradenorViewModelBase
    {
        public TabViewModel Parent
        {
            get;
            internal set;
        }

        /// <summary>
        /// Once Parent is set, the tab navigates on the parent tab page's stack; until then it
        /// falls back to the base navigation.
        /// </summary>
        public new INavigation Navigation => Parent != null ? Parent.Page.Navigation : base.Navigation;

        public virtual void OnTabReselected()
        {
        }
    }

    public abstract class BradenorTabViewModelBase<T> : BradenorTabViewModelBase where T : ContentPageBase
    {
        protected override Page CreatePage()
        {
            return PageFactory.CreatePage<T>();
        }
    }
}
