/*
 * Shows a product's downloadable files and lets the user open, download, update, delete and sort
 * them, along with a summary of device storage. Files come in through InitFiles, or from a local
 * SQLite table read in DoLoadData when no product id is set. allFileModels is the master list that
 * bulk actions and sorting read from. FileModels is the displayed copy, rebuilt after each sort,
 * and deletions are removed from both lists. The menu and filter commands turn IsMenuEnabled off
 * while their sheets and work are pending and back on when they finish.
 */
using BRADENOR;
using Newtonsoft.Json;
using Ninject;
using Plugin.Calendars;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    public class ProductFilesViewModel : BradenorTabViewModelBase<ProductFilesPage>
    {
        [Inject]
        public FilesManager FilesManager
        {
            get;
            set;
        }

        /// <summary>
        /// Master list in load order. The bulk actions, the action sheet options and every sort are
        /// built from it.
        /// </summary>
        private List<FileModel> allFileModels;
        /// <summary>
        /// The displayed list. Each sort assigns a whole new collection through the setter, which
        /// raises the change notification.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<FileModel> mFileModels;
		public System.Collections.ObjectModel.ObservableCollection<FileModel> FileModels
		{
			get
			{
                return mFileModels;
			}
			set
			{
                if (value != mFileModels)
                {
                    mFileModels = value;
                    OnPropertyChanged(nameof(FileModels));
                }
			}
		}

        /// <summary>
        /// Starts true so both commands can run before any sheet has been shown. Each command sets
        /// it false while it runs.
        /// </summary>
        private bool mIsMenuEnabled = true;
        public bool IsMenuEnabled
        {
            get
            {
                return mIsMenuEnabled;
            }
            set
            {
                if (value != mIsMenuEnabled)
                {
                    mIsMenuEnabled = value;
                    OnPropertyChanged(nameof(IsMenuEnabled));
                }
            }
        }

        /// <summary>
        /// Used fraction of storage, computed in UpdateStorageInfo as 1 minus free space over total
        /// space.
        /// </summary>
        private double mSpaceProgress;
        public double SpaceProgress
        {
            get
            {
                return mSpaceProgress;
            }
            set
            {
                if (mSpaceProgress != value)
                    mSpaceProgress = value;
                
            }
        }

        private string mTotalSpaceFormatted;
        public string TotalSpaceFormatted
        {
            get => mTotalSpaceFormatted;
            set
            {
                if (value != mTotalSpaceFormatted)
                {
                    mTotalSpaceFormatted = value;
                    OnPropertyChanged(nameof(TotalSpaceFormatted));
                }


            }
        }
        private string mFreeSpaceFormatted;
        public string FreeSpaceFormatted
        {
            get => mFreeSpaceFormatted;
            set
            {
                if (value != mFreeSpaceFormatted)
                {
                    mFreeSpaceFormatted = value;
                    OnPropertyChanged(nameof(FreeSpaceFormatted));
                }
            }
        }

        /// <summary>
        /// Caption of the last chosen sort. The filter sheet compares its localized captions with
        /// it to skip a repeated pick and to flip a sort's direction next time.
        /// </summary>
        private string CurrentFilter = "All"; 
		public ProductItemModel Product
		{
			get;
			set;
		}

		/// <summary>
		/// Storage figures are first filled in here, before any files are loaded.
		/// </summary>
		public ProductFilesViewModel(ProductItemModel product)
		{
            Product = product;
            UpdateStorageInfo();
		}

		/// <summary>
		/// Keeps the passed list itself as the master list, so later deletions also remove items
		/// from the caller's list. The display gets a copy of it.
		/// </summary>
		public void InitFiles(List<FileModel> files)
		{
            allFileModels = files;
			this.FileModels = new System.Collections.ObjectModel.ObservableCollection<FileModel>(allFileModels);
		}

        /// <summary>
        /// Reads files from the local database only when there is no product or its id is 0.
        /// Otherwise it leaves both lists as they are and goes straight to the base load.
        /// </summary>
        protected override async Task<LoadDataResult> DoLoadData()
        {
            if (Product == null || Product.Id == 0)
            { 
                try
                {
                    var conn = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);
                    var datas = await conn.QueryAsync<Models.File>($"SELECT * FROM [{nameof(Models.File)}]");
                    // Each row becomes a FileModel wired to OnItemSelected for opening and to
                    // OnItemDeleted for deletion.
                    allFileModels = datas.ConvertAll(file => new FileModel(file, FilesManager, Localization, "") {OnSelected = OnItemSelected, OnDeleteFile=OnItemDeleted});
                    FileModels = new System.Collections.ObjectModel.ObservableCollection<FileModel>(allFileModels);
                    await conn.CloseAsync();
                }
                catch(Exception)
                {
                }
 
                // Any failure above is swallowed, so an unreadable database reaches this
                // empty-page check just as a table with no rows would.
                if(FileModels == null || FileModels.Count == 0)
                {
                    Empty(Localization.GetText("EmptyPageLabel"));
                }
            }
            return await base.DoLoadData();
        }

		/// <summary>
		/// Takes object because it serves as the item's selection callback, and it ignores anything
		/// that is not a FileModel. The event is logged with the file's title before the file
		/// opens.
		/// </summary>
		public void OnItemSelected(object model)
		{
			var fileModel = model as FileModel;

            if(fileModel != null)
            {
				DependencyService.Get<IAnalyticsService>().TrackEvent("OpenedFile", AnalyticsConsts.ACTION_CLICK, fileModel.File.Title);

				fileModel.OpenFile();
            }
		}

		/// <summary>
		/// Removes the item from both lists so the master list and the displayed, possibly sorted,
		/// list stay in step. Both Remove calls return false rather than throw when the item is
		/// missing.
		/// </summary>
		public void OnItemDeleted(FileModel model)
		{
            allFileModels.Remove(model);
            FileModels.Remove(model);
		}

		/// <summary>
		/// Each read of this property builds a new Command. The sheet offers only the actions that
		/// apply, as chosen by CreateActionSheetItems, and the returned caption is matched against
		/// the same localized texts.
		/// </summary>
		public Command MenuCommand
		{
			get
			{
				return new Command(async () =>
				{
                    IsMenuEnabled = false;
                    string action = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(Localization.GetText("ActionSheetTitleActions"), Localization.GetText("ButtonTextCancel"), null, null, CreateActionSheetItems());
                    if (action == Localization.GetText("CaptionDownloadAll"))
                    {
                        DependencyService.Get<IAnalyticsService>().TrackEvent(AnalyticsConsts.DOWNLOAD, AnalyticsConsts.ACTION_CLICK, "All");
                        // Starts every download that is neither finished nor running and waits for
                        // all of them together. Files already downloading are left alone.
                        await Task.WhenAll(allFileModels.FindAll(fm => !fm.IsDownloaded && !fm.IsDownloading).ConvertAll(i => i.DownloadFile()));
                    }
                    else if (action == Localization.GetText("CaptionUpdateAll"))
                    {
                        DependencyService.Get<IAnalyticsService>().TrackEvent(AnalyticsConsts.DOWNLOAD, AnalyticsConsts.ACTION_CLICK, "UpdateAll");
                        // Re-fetches only downloaded files that have an update and are not
                        // downloading right now.
                        await Task.WhenAll(allFileModels.FindAll(fm => fm.IsDownloaded && !fm.IsDownloading && fm.HasUpdate).ConvertAll(i => i.DownloadFile()));
                    }
                    else if (action == Localization.GetText("CaptionDeleteAll"))
                    {
                        // Asks for confirmation first; answering no leaves every file in place.
                        if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(Localization.GetText("MessageConfirmDeleteAll"), Localization.GetText("CaptionConfirm"), Localization.GetText("ButtonTextYes"), Localization.GetText("ButtonTextNo"), null))
                        {

                            // Files that are still downloading are skipped.
                            allFileModels.FindAll(fm => fm.IsDownloaded && !fm.IsDownloading).ForEach(i => i.DeleteFile());
                        }
                    }
                    // Reached after every branch, including cancel or an unmatched caption, so the
                    // menu is re-enabled whatever was chosen.
                    IsMenuEnabled = true;

                }, () => this.ObserveProperty(this, p => p.IsMenuEnabled, "MenuCommand"));
			}
		}

		public Command FilterCommand
		{
			get
			{
				return new Command(async () =>
				{
                    IsMenuEnabled = false;
                    string selectedFilter = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(Localization.GetText("FilterTitle"), Localization.GetText("ButtonTextCancel"), null, null, CreateFilterSheetItems());
                    // Picking the current sort again, or cancelling or dismissing the sheet, leaves
                    // the list as it is.
                    if (selectedFilter == CurrentFilter || selectedFilter == null || selectedFilter == Localization.GetText("ButtonTextCancel"))
                    {
                        IsMenuEnabled = true;
                        return;
                    }
                    // Stored before sorting so that CreateFilterSheetItems offers the reverse
                    // direction the next time the sheet opens. For example, after the size caption
                    // is chosen, the sheet shows the size Z-A caption in its place.
                    CurrentFilter = selectedFilter;
                    IEnumerable<FileModel> items;
                    // Size and date captions sort descending (largest and newest first) and their
                    // Z-A forms sort ascending. The name caption sorts ascending and its Z-A form
                    // descending. "All" and any unknown caption restore the master list's load
                    // order.
                    if (selectedFilter == Localization.GetText("FilterAll"))
                        items = allFileModels;
                    else if (selectedFilter == Localization.GetText("FilterSize"))
                        items = allFileModels.OrderByDescending(i => i.Size).ToList();
                    else if (selectedFilter == Localization.GetText("FilterSizeZA"))
                        items = allFileModels.OrderBy(i => i.Size).ToList();
                    else if (selectedFilter == Localization.GetText("FilterName"))
                        items = allFileModels.OrderBy(i => i.File.Title).ToList();
                    else if (selectedFilter == Localization.GetText("FilterNameZA"))
                        items = allFileModels.OrderByDescending(i => i.File.Title).ToList();
                    else if (selectedFilter == Localization.GetText("FilterDate"))
                        items = allFileModels.OrderByDescending(i => i.FileDateTime).ToList();
                    else if (selectedFilter == Localization.GetText("FilterDateZA"))
                        items = allFileModels.OrderBy(i => i.FileDateTime).ToList();
                    else
                        items = allFileModels;

                    // A new collection is assigned rather than reordering FileModels in place, so
                    // allFileModels keeps its original order.
                    FileModels = new System.Collections.ObjectModel.ObservableCollection<FileModel>(items);
                    DependencyService.Get<IAnalyticsService>().TrackEvent(AnalyticsConsts.FILTER, AnalyticsConsts.ACTION_CLICK, CurrentFilter);
                    IsMenuEnabled = true;
                }, () => this.ObserveProperty(this, p => p.IsMenuEnabled, "FilterCommand"));
			}
		}

		/// <summary>
		/// Downloads are started but not awaited, so the storage figures are refreshed right after
		/// the downloads begin, not after they end.
		/// </summary>
		private async void DownloadAllFiles()
		{
			if (FileModels == null)
				return;

			foreach (FileModel model in allFileModels.FindAll(fm => !fm.IsDownloaded))
			{
				model.DownloadFile();
			}

            UpdateStorageInfo();
		}

        /// <summary>
        /// Builds the menu from the current file states: update-all when any file has an update,
        /// download-all when any file is not downloaded, and delete-all when any file is
        /// downloaded. With no files the array is empty.
        /// </summary>
        private string[] CreateActionSheetItems()
        {
            List<string> items = new List<string>();

            if (allFileModels.Exists(fm => fm.HasUpdate))
                items.Add(Localization.GetText("CaptionUpdateAll"));
            if (allFileModels.Exists(fm => !fm.IsDownloaded))
                items.Add(Localization.GetText("CaptionDownloadAll"));
            if (allFileModels.Exists(fm => fm.IsDownloaded))
                items.Add(Localization.GetText("CaptionDeleteAll"));
            return items.ToArray();
        }
        /// <summary>
        /// Size, name and date each show their Z-A caption only while that sort is current.
        /// Choosing the same item twice in a row therefore flips its direction.
        /// </summary>
        private string[] CreateFilterSheetItems()
        {
            string nameText = Localization.GetText("FilterName");
            string dateText = Localization.GetText("FilterDate");
            string sizeText = Localization.GetText("FilterSize");
            return new string[]
            {
                Localization.GetText("FilterAll"),
                CurrentFilter == sizeText ? Localization.GetText("FilterSizeZA") : sizeText,
                CurrentFilter == nameText ? Localization.GetText("FilterNameZA") : nameText,
                CurrentFilter == dateText ? Localization.GetText("FilterDateZA") : dateText,
            };
        }

        private  void UpdateStorageInfo()
        {
            ulong totalSpace = DependencyService.Get<IStorageSpaceService>().getStorageSpace();
            ulong freeSpace = DependencyService.Get<IStorageSpaceService>().getStorageFreeSpace();

            // A zero total would make the free-to-total ratio below undefined, so the bar shows as
            // full and both figures read zero.
            if (totalSpace == 0)
            {
                this.SpaceProgress = 1;
                this.TotalSpaceFormatted = "0 GB";
                this.FreeSpaceFormatted = "0 GB";
                return;
            }
            else
            {
                // gbRatio is 1/1024. A total of 2048 and a free amount of 512 give SpaceProgress 1
                // - 512/2048 = 0.75, "Total space: 2.0 GB" and "Free space: 0.5 GB".
                double gbRatio = 0.0009765625;
                this.SpaceProgress = 1 - (double)freeSpace / totalSpace;
                this.TotalSpaceFormatted = $"Total space: {(totalSpace * gbRatio).ToString("0.0")} GB";
                this.FreeSpaceFormatted = $"Free space: {(freeSpace * gbRatio).ToString("0.0")} GB";
            }
        }
    }
}
