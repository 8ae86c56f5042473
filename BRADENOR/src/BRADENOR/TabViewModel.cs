using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    /// <summary>
    /// Represents abstract class for creating 'TabbedPage' models.
    /// </summary>
    public abstract class TabViewModel : BradenorViewModelBase<TabPage>
    {
        /// <summary>
        /// Defines the fade duration when hiding/showing the content of a tab.
        /// </summary>
        const int PageFadeDuration = 125;

        View mCurrentContent;
        List<BradenorTabViewModelBase> mViewModels;
        int mCurrentPageIndex;
        StackOrientation mScreenOrientation;

        /// <summary>
        /// Cache each tab content since each contains a large view (except "More" tab).
        /// A tab's content is currently shown and added to the stack only if it's selected
        /// to avoid automatically loading it.
        /// </summary>
        /// <value>The current content.</value>
        public View CurrentContent
        {
            get { return mCurrentContent; }
            private set
            {
                if (value != mCurrentContent)
                {
                    mCurrentContent = value;
                    OnPropertyChanged(nameof(CurrentContent));
                }
            }
        }

        /// <summary>
        /// Gets the view models for the current tab.
        /// </summary>
        /// <value>The view models.</value>
        public List<BradenorTabViewModelBase> ViewModels
        {
            get { return mViewModels; }
            private set
            {
                if (value != mViewModels)
                {
                    mViewModels = value;
                    OnPropertyChanged(nameof(ViewModels));
                }
            }
        }

        /// <summary>
        /// The view model for the currently selected page.
        /// </summary>
        /// <value>The current view model.</value>
        public BradenorTabViewModelBase CurrentViewModel { get; private set; }

        /// <summary>
        /// Gets the index of the current page.
        /// </summary>
        /// <value>The index of the current page.</value>
        public int CurrentPageIndex
        {
            get { return mCurrentPageIndex; }
            private set
            {
                if (value != mCurrentPageIndex)
                {
                    mCurrentPageIndex = value;
                    OnPropertyChanged(nameof(CurrentPageIndex));
                }
            }
        }

        public StackOrientation ScreenOrientation
        {
            get { return mScreenOrientation; }
            set
            {
                if (value != mScreenOrientation)
                {
                    mScreenOrientation = value;
                    OnPropertyChanged(nameof(ScreenOrientation));
                }
            }
        }

        /// <summary>
        /// Gets the count of view models.
        /// </summary>
        /// <value>The count.</value>
        public int Count => ViewModels?.Count ?? 0;

        /// <summary>
        /// Creates the instance.
        /// </summary>
        public TabViewModel()
        {
            // Starts at -1 so the first SetCurrentPage(0) counts as a change and runs the full
            // selection, including page load.
            CurrentPageIndex = -1;
        }

        protected abstract List<BradenorTabViewModelBase> InitViewModels();

        public override void OnInit()
        {
            base.OnInit();

            // Every tab starts loading its data at init, not only when it is first selected.
            ViewModels = InitViewModels();
            var size = ViewModels.Count;
            if (size > 0)
            {
                for (int i = 0; i < size; ++i)
                {
                    var itemViewModel = ViewModels[i];
                    itemViewModel.Parent = this;
                    RequestLoadData(itemViewModel);
                }

                // Must run after the loop above so that each tab's Parent is already set.
                SetCurrentPage(0); // simulate a tab selection to set the first tab page
            }
        }

        protected virtual void OnTabPageSelected()
        {
        }

        protected virtual void OnTabPageReSelected()
        {
        }

        protected void TabOnReselected(int index, BradenorTabViewModelBase viewModel)
        {
            TabLoadViewModel(index);

            viewModel.OnTabReselected();

            OnTabPageReSelected();
        }

        protected void TabOnSelected(int index, BradenorTabViewModelBase viewModel)
        {
            TabLoadViewModel(index);
            TabLoadPage(index);

            OnTabPageSelected();
        }

        /// <summary>
        /// Sets the current page.
        /// </summary>
        /// <param name="index">Index.</param>
        public void SetCurrentPage(int index)
        {
            // Selecting the current index again is treated as a reselect. The data load is
            // retried, but the page is not swapped.
            if (CurrentPageIndex != index)
            {
                CurrentPageIndex = index;
                TabOnSelected(index, ViewModels[index]);
            }
            else
            {
                TabOnReselected(index, ViewModels[index]);
            }
        }

        protected void TabLoadViewModel(int index)
        {
            RequestLoadData(ViewModels[index]);
        }

        void RequestLoadData(BradenorTabViewModelBase viewModel)
        {
            // Skips tabs that are already loaded or busy, so repeated selections do not start
            // duplicate loads.
            if (!viewModel.IsDataLoaded && !viewModel.PageIsBusy)
            {
                viewModel.LoadData();
            }
        }

        protected async void TabLoadPage(int index, bool animate = true)
        {
            // The outgoing page gets its disappearing callback before the new page's appearing
            // callback.
            if (CurrentViewModel != null)
            {
                var contentPage = CurrentViewModel.Page as ContentPageBase;
                if (contentPage != null)
                {
                    contentPage.InvokeOnDisappearing();
                }

                CurrentViewModel = null;
            }

            if (CurrentContent != null)
            {
                // The old content fades out, then moves one tab width aside rather than being
                // removed, so it stays cached in the stack.
                await CurrentContent.FadeTo(0, PageFadeDuration);
                CurrentContent.TranslationX = (Page as TabPage).TabPageWidth;
            }

            var viewModel = ViewModels[index];
            var vmPage = viewModel?.Page as ContentPageBase;
            if (vmPage == null)
            {
                CurrentContent = null;
                return;
            }

            CurrentViewModel = viewModel;
            vmPage.InvokeOnAppearing();
            var pageContent = vmPage.Content;
            if (pageContent != null)
            {
                // Reset to invisible and back in place before fading in. This undoes the offset
                // applied when the content was hidden.
                pageContent.Opacity = 0;
                pageContent.TranslationX = 0;
                CurrentContent = pageContent;
                CurrentContent.BindingContext = viewModel;
                var tabPage = Page as TabPage;
                // Each tab's content is added to the stack only once and reused on later
                // selections.
                if (!tabPage.ContentStack.Children.Contains(pageContent))
                {
                    tabPage.ContentStack.Children.Add(pageContent);
                }

                await pageContent.FadeTo(1, PageFadeDuration);
            }
            else
            {
                CurrentContent = null;
            }
        }

        public class TabArgs
        {
            public int Index { get; set; }
        }

        Command mOnTabSelected;

        public Command OnTabSelected
        {
            get
            {
                return mOnTabSelected ?? (mOnTabSelected = new Command((object args) =>
                {
                    // Arguments that are not TabArgs are ignored.
                    var tabArg = args as TabArgs;
                    if (tabArg != null)
                    {
                        SetCurrentPage(tabArg.Index);
                    }
                }));
            }
        }
    }
}
