using System.Threading.Tasks;
using Ninject;

namespace Xamarin.Forms.Renvetro.ViewModels {

    /// <summary>
    /// Carries only the completion of a load; the view models report errors through their pages.
    /// </summary>
    public class LoadDataResult {
    }

    /// <summary>
    /// Base of every view model: owns its page, which is created once with the view model as its
    /// BindingContext, and loads its data once when shown.
    /// </summary>
    public abstract class ViewModelBase : ExtendedBindableObject {

        private Page mPage;

        private bool mPageIsBusy;

        private bool mIsDataLoaded;

        [Inject]
        public ILocalization Localization { get; set; }

        public Page Page {
            get {
                if (mPage == null) {
                    mPage = CreatePage();
                    mPage.BindingContext = this;
                    mPage.Appearing += (sender, e) => OnAppearing();
                }
                return mPage;
            }
        }

        public INavigation Navigation {
            get { return Page.Navigation; }
        }

        public bool PageIsBusy {
            get { return mPageIsBusy; }
            set {
                if (value != mPageIsBusy) {
                    mPageIsBusy = value;
                    OnPropertyChanged("PageIsBusy");
                }
            }
        }

        public bool IsDataLoaded {
            get { return mIsDataLoaded; }
            set {
                if (value != mIsDataLoaded) {
                    mIsDataLoaded = value;
                    OnPropertyChanged("IsDataLoaded");
                }
            }
        }

        protected abstract Page CreatePage();

        public async Task LoadData() {
            PageIsBusy = true;
            await DoLoadData();
            IsDataLoaded = true;
        }

        /// <summary>
        /// Overrides load their data and then return the base result, which clears PageIsBusy.
        /// </summary>
        protected virtual Task<LoadDataResult> DoLoadData() {
            PageIsBusy = false;
            return Task.FromResult(new LoadDataResult());
        }

        protected virtual void OnAppearing() {
        }

        public async Task Show(INavigation navigation, bool isModal, bool animated, bool loadData) {
            if (isModal)
                await navigation.PushModalAsync(Page, animated);
            else
                await navigation.PushAsync(Page, animated);

            if (loadData && !IsDataLoaded)
                await LoadData();
        }

        public Task<bool> AskQuestion(string title, string message, string accept, string cancel) {
            return Page.DisplayAlert(title, message, accept, cancel);
        }
    }
}
