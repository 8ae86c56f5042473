/*
 * Loads the news list from the API, attaches a selection handler to each item and keeps the full
 * list in allItems, while Items holds what the page shows. OnSearchTextChanged rebuilds Items from
 * allItems on each text change and shows or hides the empty overlay. Selecting an item opens
 * FeedDetailViewModel through the factory. RefreshCommand reruns the load while IsRefreshingNews
 * is set.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRADENOR
{
    /// <summary>
    /// News tab; loads only the first page of news and filters it locally.
    /// </summary>
    public class NewsFeedViewModel : SearchableViewModelBase<NewsFeedPage>
    {
        #region Properties
        private bool mIsRefreshingNews;
        public bool IsRefreshingNews
        {
            get { return mIsRefreshingNews; }
            set
            {
                if (value != mIsRefreshingNews)
                {
                    this.mIsRefreshingNews = value;
                    OnPropertyChanged(nameof(IsRefreshingNews));
                }
            }
        }
        private ObservableCollection<NewsFeedItemModel> mItems;
        public ObservableCollection<NewsFeedItemModel> Items
        {
            get { return mItems; }
            set
            {
                // The comparison is by reference, so assigning the same collection instance raises
                // no change notification.
                if (value != mItems)
                {
                    mItems = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }
        #endregion

        /// <summary>
        /// Holds the unfiltered list from the last load that returned items; filtering builds new
        /// collections and leaves this one untouched.
        /// </summary>
        private ObservableCollection<NewsFeedItemModel> allItems;
        #region Lifecycle

        protected override async Task<LoadDataResult> DoLoadData()
        {
            var response = await Api.GetNews(0);

            if (response.IsOK)
            {
                if (response.Data == null || response.Data.Count == 0)
                {
                    Empty(Localization.GetText("EmptyPageLabel"));
                }
                else
                {

                    // Every item is tagged with the same social source name, and selection
                    // handlers are attached because the API leaves them unset.
                    response.Data.ForEach(i => { i.OnSelected = OnItemSelected; i.SocialSourceName = "robenews"; });
                    // Both fields point to the same instance, so clearing the search later sets
                    // Items back to it without building a new collection.
                    Items = allItems = new ObservableCollection<NewsFeedItemModel>(response.Data);
                }
            }
            return await base.DoLoadData();
        }

        #endregion

        #region Navigation

        private async void OnItemSelected(object model)
        {
            var item = model as NewsFeedItemModel;
            if (item == null)
                return;
            DependencyService.Get<Xamarin.Forms.Renvetro.IAnalyticsService>().TrackEvent("NewsFeed", AnalyticsConsts.ACTION_CLICK, item.Title);
            // The factory matches the item by type to the FeedDetailViewModel constructor
            // parameter and runs OnInit before Show is called.
            var detailViewModel = ViewModelFactory.GetViewModel<FeedDetailViewModel>(item);
            await detailViewModel.Show(Page.Navigation, false);
        }
        #endregion

        protected override void OnSearchTextChanged(string text)
        {
            // Whitespace-only text, or a list that was never loaded, takes the else branch and
            // restores allItems; for example, "  " shows every item again.
            if(!string.IsNullOrWhiteSpace(text) && allItems != null && allItems.Count > 0)
            {
                text = text.ToLower();
                // Matches are case-insensitive against the teaser or the title; a missing one
                // matches nothing.
                Items = new ObservableCollection<NewsFeedItemModel>(allItems.Where(i => (i.Teaser ?? "").ToLower().Contains(text) || (i.Title ?? "").ToLower().Contains(text)).ToList());
                
            }
            else
            {
                Items = allItems;
            }
            // A search such as "xyz" that matches no teaser or title leaves Items empty, so the
            // empty overlay is shown.
            if (Items == null || Items.Count == 0)
            {
                Empty(Localization.GetText("EmptyPageLabel"));
            }
            else
            {
                HideEmpty();
            }
        }

        #region Commands
        private Command mRefreshCommand;
        public Command RefreshCommand
        {
            get
            {
                return mRefreshCommand ?? (mRefreshCommand = new Command(async () =>
                {
                    IsRefreshingNews = true;
                    // The flag is cleared only after the load has finished, so the refresh
                    // indicator stays on for the whole request.
                    await DoLoadData();
                    IsRefreshingNews = false;
                }));
            }
        }
        #endregion
    }

}
