/*
 * Provides the shared base for the app's view models. Ninject fills in the factory and API
 * properties. Subclasses inherit Android fade transitions, navigation, error and empty-state
 * helpers, and a reload command. On Android, a non-modal Show fades the current top page out
 * before navigating, and OnAppearing fades the page back in when it shows again. The state helpers
 * act only when Page is a ContentPageBase and post their work to the main thread. The reload
 * command reruns DoLoadData, which subclasses override to fetch their data.
 */
using System;
using System.Threading.Tasks;
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{

    public abstract class BradenorViewModelBase : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Ninject fills these by property injection after the constructor runs, so they are still
        /// null inside a constructor; use OnInit or later for calls to the API or the factories.
        /// </summary>
        [Inject]
        public IViewModelFactory ViewModelFactory { get; set; }
        [Inject]
        public IPageFactory PageFactory { get; set; }
        [Inject]
        public IApi Api { get; set; }

        #endregion

        #region Lifecycle

        /// <summary>
        /// ViewModelFactory calls this hook right after the kernel builds the instance, when the
        /// injected properties are already set.
        /// </summary>
        public virtual void OnInit()
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Page != null)
            {
                // On Android this restores the opacity that Show set to 0 when another page was
                // pushed over this one.
                if (Device.OS == TargetPlatform.Android)
                {
                    Page.FadeTo(1);
                }
            }
        }
        #endregion

        #region Navigation

        public async Task Show(INavigation navigation, bool isModal)
        {
            if (!isModal && navigation.NavigationStack.Count > 0 && Device.OS == TargetPlatform.Android)
            {
                // Fades the page on top of the stack to 0 before the new page is pushed; modal
                // shows and an empty stack skip this.
                await navigation.NavigationStack[navigation.NavigationStack.Count - 1].FadeTo(0);
            }

            await this.Show(navigation, isModal, true, true);
        }
        #endregion

        #region Private

        protected void Error()
        {
            // Error, HideError, Empty and HideEmpty do nothing for pages that are not
            // ContentPageBase, and they post to the main thread so they can be called from
            // data-loading continuations.
            if (Page is ContentPageBase)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((ContentPageBase)Page).ShowError();
                });
            }
        }

        protected void HideError()
        {
            if (Page is ContentPageBase)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((ContentPageBase)Page).HideError();
                });
            }
        }

        protected void Empty(string text)
        {
            if (Page is ContentPageBase)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((ContentPageBase)Page).ShowEmptyPage(text);
                });
            }
        }

        protected void HideEmpty()
        {
            if (Page is ContentPageBase)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((ContentPageBase)Page).HideEmptyPage();
                });
            }
        }
        #endregion

        #region Commands

        private Command mReloadPageCommand;
        public Command ReloadPageCommand
        {
            get
            {
                // Created on first access and cached. It marks the page busy, hides any error
                // overlay, then reruns DoLoadData.
                return mReloadPageCommand ?? (mReloadPageCommand = new Command(async () =>
                {
                    var contentPage = Page as ContentPageBase;
                    PageIsBusy = true;
                    if (contentPage != null)
                    {
                        contentPage.HideError();
                    }
                    await DoLoadData();
                }));
            }
        }
        #endregion

        #region Utils
        protected T CreateViewModel<T>() where T : BradenorViewModelBase
        {
            return this.ViewModelFactory.GetViewModel<T>();
        }

        protected T CreateViewModel<T>(params object[] args) where T : BradenorViewModelBase
        {
            return this.ViewModelFactory.GetViewModel<T>(args);
        }
        #endregion

    }

}
