/*
 * Gives subclasses a search toolbar icon bound to ToggleSearchCommand and a search bar above the
 * content they supply through CreateContent. The bar starts at zero height with its text bound to
 * Fulltext, and ToggleSearchBar animates it open or shut.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;

namespace BRADENOR
{
    public abstract class SearchablePageBase : ContentPageBase
    {
        private SearchBar Search;
        private View PageContent;

        protected abstract View CreateContent();

        protected override View CreatePageContent()
        {
            ToolbarItems.Add(UIFactory.ToolbarIcon(Localization.GetText("HintToolbarSearch"), "ic_search", new Binding("ToggleSearchCommand")));
            
            Search = new SearchBar()
            {
                BackgroundColor = Color.Transparent,
                CancelButtonColor = Theme.AccentColor,
                TextColor = Theme.AccentColor,
                HeightRequest = 0,
            };
            Search.SetBinding(SearchBar.TextProperty, new Binding("Fulltext"));

            PageContent = CreateContent();

            return new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Children = { Search, PageContent }
            };
        }

        public void ToggleSearchBar(bool isVisible)
        {
            if (isVisible)
            {
                // Over 250 ms the height grows from 0 to 42, with focus requested on each frame;
                // halfway through it is 21.
                Search.Animate("height", t =>
                {
                    Search.HeightRequest = t * 42;
                    Search.Focus();
                }, rate: 16, length: 250);
               
            }
            else
            {
                // Closing drops focus on each frame and shrinks the height from 42 to 0 over the
                // same 250 ms.
                Search.Animate("height", t =>
                {
                    Search.Unfocus();
                    Search.HeightRequest = (1-t) * 42;
                }, rate: 16, length: 250);
            }
        }

    }
}
