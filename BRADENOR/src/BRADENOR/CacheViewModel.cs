/*
 * Drives the cache screen in two stages. Loading the view model downloads the initial product,
 * news and exhibition data, collects image items from the first two into Images, and streams each
 * step's title into ProgressTitle. When that finishes the cache button is enabled. Pressing it
 * disables the button and preloads the collected images one by one, updating the progress text as
 * it goes. IsLoading is true during each stage.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;
using BRADENOR.Models;

namespace BRADENOR
{
    public class CacheViewModel : BradenorViewModelBase<CachePage>
    {
        #region Properties

        private string mProgressTitle;
        public string ProgressTitle
        {
            get { return mProgressTitle; }
            set
            {
                if (value != mProgressTitle)
                {
                    this.mProgressTitle = value;
                    OnPropertyChanged(nameof(ProgressTitle));
                }
            }
        }
        private bool mIsCacheButtonEnabled;
        public bool IsCacheButtonEnabled
        {
            get { return mIsCacheButtonEnabled; }
            set
            {
                if (value != mIsCacheButtonEnabled)
                {
                    this.mIsCacheButtonEnabled = value;
                    OnPropertyChanged(nameof(IsCacheButtonEnabled));
                }
            }
        }
        private bool mIsLoading;
        public bool IsLoading
        {
            get { return mIsLoading; }
            set
            {
                if (value != mIsLoading)
                {
                    this.mIsLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }
        #endregion

        #region Lifecycle

        protected override async Task<LoadDataResult> DoLoadData()
        {
            // PageIsBusy is cleared and IsLoading is set instead; download progress is reported
            // through ProgressTitle.
            PageIsBusy = false;
            IsLoading = true;
            ProgressTitle = "Downloading Initial Cache\n-";
            this.Images = await InitialCache(Api);
            // With 12 collected images this reads "Initial Cache Downloaded." on the first line
            // and "0/12 Images" below it.
            ProgressTitle = $"Initial Cache Downloaded.\n0/{this.Images.Count} Images";
            IsLoading = false;
            IsCacheButtonEnabled = true;
            return await base.DoLoadData();
        }
        #endregion

        #region Data

        private List<ImageItem> Images;
        /// <summary>
        /// Preloads the images in sequence, awaiting each before the next. The counter is shown
        /// against Images.Count, the field, so it matches the loop only when called with that same
        /// list, as OnCachePressed does. With 3 images the text goes 1/3, 2/3, 3/3, then "Cache is
        /// ready."
        /// </summary>
        protected async Task ImageCache(List<ImageItem> images)
		{
            IsLoading = true;
            var i = 0;
			foreach (ImageItem image in images)
			{
                i++;
				await Api.PreloadImage(image.Url);
                ProgressTitle = $"{i}/{Images.Count} Images Downloaded";
            }
            IsLoading = false;
            ProgressTitle = "Cache is ready.";
            
        }

		/// <summary>
		/// Runs the three downloads in order, each in its own try, so an exception is swallowed and
		/// the next download still runs. Products and news add image items to the shared list;
		/// exhibitions add none. Each step is followed by a 1.5 second pause, so this takes at
		/// least 4.5 seconds.
		/// </summary>
		async Task<List<ImageItem>> InitialCache(IApi api)
		{
            var images = new List<ImageItem>();

            try
            {
                // The callback prefixes each reported title, so the progress shows the fixed
                // heading on the first line and the current title below it.
                await api.InitialCacheProducts(images, (title) => { ProgressTitle = "Downloading Initial Cache\n" + title; });
            }
            catch (Exception exc)
            {

            }
		    await Task.Delay(1500);
            try
            {
                await api.InitialCacheNews(images, (title) => { ProgressTitle = "Downloading Initial Cache\n" + title; });
            }
            catch (Exception exc)
            {

            }
            await Task.Delay(1500);
		    try
		    {
		        await api.InitialCacheExhibitions((title) => { ProgressTitle = "Downloading Initial Cache\n" + title; });
		    }
		    catch (Exception exc)
		    {
                
            }
            await Task.Delay(1500);

            return images;
		}

        #endregion
        #region Commands

        private Command mOnCachePressed;
        public Command OnCachePressed
        {
            get
            {
                return mOnCachePressed ?? (mOnCachePressed = new Command(() =>
                {
                    // The button is disabled first, and nothing in this class enables it again.
                    // ImageCache is started without being awaited, so the command returns while
                    // the downloads continue.
                    IsCacheButtonEnabled = false;
                    ImageCache(Images);
                }));
            }
        }
        #endregion
    }

}
