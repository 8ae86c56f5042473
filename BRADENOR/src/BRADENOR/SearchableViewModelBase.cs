/*
 * Adds search to view models. It provides a Fulltext property that notifies the subclass on each
 * change, a visibility flag for the search field, and a command that toggles the field on the
 * page. SearchableViewModelBase<T> creates its page of type T through PageFactory.
 */
using Xamarin.Forms;

namespace BRADENOR
{
    public abstract class SearchableViewModelBase : BradenorViewModelBase
    {
        private string mFulltext;
        public string Fulltext
        {
            get { return mFulltext; }
            set
            {
                if (value != mFulltext)
                {
                    mFulltext = value;
                    // The subclass filters before PropertyChanged is raised, so bindings see the
                    // new text only after the results are updated.
                    OnSearchTextChanged(mFulltext);
                    OnPropertyChanged(nameof(Fulltext));
                }
            }
        }
        protected abstract void OnSearchTextChanged(string text);
        private bool mIsSearchFieldVisible;
        public bool IsSearchFieldVisible
        {
            get { return mIsSearchFieldVisible; }
            set
            {
                if(value != mIsSearchFieldVisible)
                {
                    mIsSearchFieldVisible = value;
                    OnPropertyChanged(nameof(IsSearchFieldVisible));
                }
            }
        }

        private Command mToggleSearchCommand;
        public Command ToggleSearchCommand
        {
            get
            {
                return mToggleSearchCommand ?? (mToggleSearchCommand = new Command(() =>
                {
                    IsSearchFieldVisible = !mIsSearchFieldVisible;
                    var searchablePage = Page as SearchablePageBase;
                    if(searchablePage != null)
                    {
                        searchablePage.ToggleSearchBar(IsSearchFieldVisible);
                    }
                    // Hiding the field sets Fulltext to null, which runs OnSearchTextChanged(null)
                    // if text was present, so subclasses restore their unfiltered list.
                    if (!IsSearchFieldVisible)
                        Fulltext = null;
                }));
            }
        }
    }

    public abstract class SearchableViewModelBase<T> : SearchableViewModelBase where T : ContentPageBase
    {
        protected override Page CreatePage()
        {
            return PageFactory.CreatePage<T>();
        }
    }
}
