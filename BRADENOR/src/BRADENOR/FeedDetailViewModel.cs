/*
 * Shows one news item's detail, seeded with the item passed at construction and completed from the
 * API in DoLoadData.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    public class FeedDetailViewModel : BradenorViewModelBase<FeedDetailPage>
    {
        #region Properties
        private NewsFeedItemModel mDetail;
        public NewsFeedItemModel Detail
        {
            get { return mDetail; }
            set
            {
                if (value != mDetail)
                {
                    this.mDetail = value;
                    OnPropertyChanged(nameof(Detail));
                }
            }
        }
        #endregion
        #region Lifecycle

        /// <summary>
        /// ViewModelFactory passes the item as a constructor argument, and it becomes Detail before
        /// the page is created.
        /// </summary>
        public FeedDetailViewModel(NewsFeedItemModel item)
        {
            Detail = item;
        }

        protected override async Task<LoadDataResult> DoLoadData()
        {
            var response = await Api.GetNewsDetail(Detail.Id);

            if (response.IsOK)
            {
                // An item without a title gets its whole Detail replaced and the page title set
                // from the response. An item that already has a title only takes the text. A
                // failed response leaves Detail as it was.
                if (string.IsNullOrEmpty(Detail.Title))
                {
                    Detail = response.Data;
                    Page.Title = Detail.Title;
                }
                else
                {
                    Detail.Text = response.Data.Text;
                }

            }
            return await base.DoLoadData();
        }

        protected override Page CreatePage()
        {
            var newsPage = base.CreatePage();
            // The title is set from the item known at construction, before any data is loaded.
            newsPage.Title = Detail.Title;
            return newsPage;
        }
        #endregion

    }

}
