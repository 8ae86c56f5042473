/*
 * Wraps one downloadable PDF record for a list row, keeping a local copy in isolated storage under
 * the key "{Id}_{Title}" and a matching row in the product-files SQLite database. The storage key
 * and the file's parsed date feed IsDownloaded and HasUpdate, and those in turn drive the status
 * text and colour and which actions the action sheet offers. A chosen action runs OpenFile,
 * DownloadFile, DeleteFile, CancelDownload or the share service. DownloadFile writes to a
 * temporary GUID name and renames it only on success, then saves the record. DeleteFile removes
 * the local copy, notifies OnDeleteFile and deletes the database row.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using System.Net;
using SQLite;
using BRADENOR.Models;

namespace BRADENOR
{
    public class FileModel : SelectableItemModel
    {
        #region Private fields
        private readonly FilesManager filesManager;
        private readonly IIsolatedStorage storage;
        private readonly string fileName;
        private readonly ILocalization localization;

        /// <summary>
        /// Replaced by every DownloadFile call, so it always belongs to the newest run;
        /// CancelDownload cancels through it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private Command mOnItemSheetSelected;

        private File mFile;
        private double mDownloadProgress;
        private bool mIsDownloading;
        #endregion

        #region Public properties
        public OnDeleteFile OnDeleteFile { get; set; }
        public File File
        {
            get
            {
                return mFile;
            }
            set
            {
                if (value != mFile)
                {
                    mFile = value;
                    OnPropertyChanged();
                }
            }
        }

        public DateTime FileDateTime{ get; private set; }

        public double DownloadProgress
        {
            get
            {
                return mDownloadProgress;
            }
            set
            {
                if (value != mDownloadProgress)
                {
                    mDownloadProgress = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The getter builds a new list on each access, so changes made to the returned list are
        /// not kept.
        /// </summary>
        public static List<string> AcceptableMimeTypes { get => new List<string> { "application/pdf" }; }

        public Command OnItemSheetSelected
        {
            get
            {
                // Created once on first access and then reused; it passes the tapped view straight
                // on to FileActionsCommand.
                return mOnItemSheetSelected ?? (mOnItemSheetSelected = new Command((object view) =>
                {
                    FileActionsCommand.Execute(view);
                }));
            }
        }

        public bool IsDownloading
        {
            get
            {
                return mIsDownloading;
            }
            set
            {
                if (value != mIsDownloading)
                {
                    mIsDownloading = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Title => File.Title;

        public string Subtitle
        {
            get
            {
                // Size is in bytes and only values strictly above 1 MiB use MB. For example,
                // 2,621,440 gives "2.5 MB", exactly 1,048,576 gives "1,024.0 kB" (with
                // culture-dependent separators), and 512 gives "0.5 kB".
                string size = (Size > 1024 * 1024) ? $"{(Size / (1024.0f * 1024.0f)):N1} MB" : $"{(Size / 1024.0f):N1} kB";
                // The date shows day and month without leading zeros, followed by the four-digit
                // year.
                return $"{FileDateTime.ToString("d. M. yyyy")} • {size}";
            }
        }

        public int Size
        {
            get
            {
                int size = 0;
                // File.Size is a string; if it is missing or not an integer, TryParse leaves size
                // at 0.
                int.TryParse(File.Size, out size);
                return size;
            }
        }

        public string StatusText
        {
            get
            {
                // HasUpdate is tested before IsDownloaded, so a copy that has an update shows the
                // update text rather than "downloaded". When neither holds, the result is null.
                if(this.ObserveProperty(this, p => p.HasUpdate, nameof(StatusText)))
                {
                    return localization.GetText("TextUpdateAvailable");
                }
                if (this.ObserveProperty(this, p => p.IsDownloaded, nameof(StatusText)))
                {
                    return localization.GetText("TextDownloaded");
                }
                return null;
            }
        }

        public Color StatusColor
        {
            get
            {
                // Uses the same order as StatusText: dark grey for an update, blue for downloaded,
                // and transparent otherwise.
                if (this.ObserveProperty(this, p => p.HasUpdate, nameof(StatusColor)))
                {
                    return Theme.BradenorDarkGrey;
                }
                if (this.ObserveProperty(this, p => p.IsDownloaded, nameof(StatusColor)))
                {
                    return Theme.BradenorBlue;
                }
                return Color.Transparent;
            }
        }

        public bool IsDownloaded { get => storage.Exists(fileName); }
        public bool HasUpdate
        {
            get
            {
                // A null last-write time means storage reports no date for the key, so no update
                // is reported.
                var date = storage.GetLastWriteTime(fileName);
                if (date == null)
                {
                    return false;
                }
                // An update exists only when the server-side date parsed from File.DateTime is
                // later than the local copy's last write time.
                return FileDateTime > date.Value;
            }
        }

        public Command FileActionsCommand
        {
            get
            {
                // A new Command is built on each access. The chosen button text is compared with
                // the localized captions, so these must be the same keys that
                // CreateActionSheetItems uses. Cancel, or any text that matches no caption, does
                // nothing.
                return new Command(async () =>
                {
                    var result = await UserDialogs.Instance.ActionSheetAsync(localization.GetText("ActionSheetTitleActions"), localization.GetText("ButtonTextCancel"), null, null, CreateActionSheetItems());
                    if (result == localization.GetText("CaptionOpen"))
                    {
                        OpenFile();
                    }
                    else if (result == localization.GetText("CaptionUpdate") || result == localization.GetText("CaptionDownload"))
                    {
                        // Update and Download take the same path; DownloadFile replaces the local
                        // copy on success. Its task is not awaited here.
                        DownloadFile();
                    }
                    else if (result == localization.GetText("CaptionDelete"))
                    {
                        var delete = await UserDialogs.Instance.ConfirmAsync(localization.GetText("MessageConfirmDeleteFile"), localization.GetText("CaptionConfirm"), localization.GetText("ButtonTextYes"), localization.GetText("ButtonTextNo"));
                        if (delete)
                        {
                            DeleteFile();
                        }
                    }
                    else if (result == localization.GetText("CaptionCancelDownload"))
                    {
                        CancelDownload();
                    }
                    else if (result == localization.GetText("CaptionShare"))
                    {
                        // Shares the remote URL, not the local copy.
                        DependencyService.Get<IShareService>().Share("Bradenor", File.Title, File.Url);
                    }
                });
            }
        }
        #endregion

        #region Constructors
        public FileModel(File file, FilesManager filesManager, ILocalization localization, string productTitle = "")
        {
            File = file;
            this.filesManager = filesManager;
            storage = DependencyService.Get<IIsolatedStorage>();
            // This key identifies the local copy. Two records with the same Id and Title share one
            // stored file.
            fileName = $"{File.Id}_{File.Title}";
            this.localization = localization;

            DateTime dt = DateTime.Now;
            // FileDateTime is taken from the string File.DateTime and is used by both Subtitle and
            // HasUpdate.
            DateTime.TryParse(File.DateTime, out dt);
            FileDateTime = dt;
        }
        #endregion

        /// <summary>
        /// Open and Share are always first and last. For example: not downloaded and idle gives
        /// Open, Download, Share; downloaded with a newer server date gives Open, Update, Delete,
        /// Share; downloading gives Open, Cancel download, Share.
        /// </summary>
        public string[] CreateActionSheetItems()
        {
            var items = new List<string>();

            items.Add(localization.GetText("CaptionOpen"));

            if (IsDownloaded && HasUpdate && !IsDownloading)
            {
                items.Add(localization.GetText("CaptionUpdate"));
            }
            if (!IsDownloaded && !IsDownloading)
            {
                items.Add(localization.GetText("CaptionDownload"));
            }

            if (IsDownloaded && !IsDownloading)
            {
                items.Add(localization.GetText("CaptionDelete"));
            }

            if (IsDownloading)
            {
                items.Add(localization.GetText("CaptionCancelDownload"));
            }

            items.Add(localization.GetText("CaptionShare"));
            return items.ToArray();
        }

        /// <summary>
        /// A local copy is opened from its full storage path. Otherwise the PDF is opened from
        /// File.Url after a toast. A WebException shows the no-internet toast, and any other
        /// exception shows the generic failure toast. While a download runs, nothing happens.
        /// </summary>
        public async void OpenFile()
        {
            if (IsDownloading) return;

            if (IsDownloaded)
            {
                var path = storage.GetFullPath(fileName);
                DependencyService.Get<IPDFService>().OpenLocalPDF(path);
            }
            else
            {
                DependencyService.Get<IToastService>().ShowToastShort(localization.GetText("ToastOpeningFile"));
                try
                {
                    await DependencyService.Get<IPDFService>().OpenWebPDF(File.Url, File.Title);
                }
                catch (WebException e)
                {
                    DependencyService.Get<IToastService>().ShowToastShort(localization.GetText("ToastOpeningFailedNoInternet"));
                }
                catch (Exception e)
                {
                    DependencyService.Get<IToastService>().ShowToastShort(localization.GetText("ToastOpeningFailed"));
                }
            }
        }

        /// <summary>
        /// The storage delete comes first, so handlers of the IsDownloaded change already see the
        /// file as gone. RemoveFromInternal then notifies OnDeleteFile and deletes the database
        /// row.
        /// </summary>
        public void DeleteFile()
        {
            storage.Delete(fileName);
            OnPropertyChanged(nameof(IsDownloaded));
            RemoveFromInternal();
        }

        /// <summary>
        /// Clearing IsDownloading right away makes Download available in the sheet before the
        /// cancelled DownloadFile call has returned. That run's own cleanup still runs when its
        /// await completes.
        /// </summary>
        public void CancelDownload()
        {
            if (IsDownloading)
            {
                cancellationTokenSource.Cancel();
                OnPropertyChanged(nameof(IsDownloaded));
                IsDownloading = false;
            }
        }

        public async Task<DownloadFileResult> DownloadFile()
        {
            IsDownloading = true;
            // Progress values are applied on the main thread because DownloadProgress raises a
            // change notification that the UI is bound to.
            var progress = new Progress<double>(value =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DownloadProgress = value;
                });
            });

            // The download goes to a fresh GUID name, so a partial or cancelled transfer never
            // overwrites the existing copy under fileName.
            var tempFileName = Guid.NewGuid().ToString();
            var tokenSource = cancellationTokenSource = new CancellationTokenSource();
            var result = await filesManager.DownloadAndSaveFile(File.Url, progress, tempFileName, Size, tokenSource.Token);
            // A run cancelled and followed by a new one leaves the progress and flag to the new run.
            var isLatestRun = tokenSource == cancellationTokenSource;
            if (isLatestRun)
                DownloadProgress = 0;
            // Only an OK result promotes the temporary file to the real key; any other result
            // removes it.
            if (result == DownloadFileResult.OK)
            {
                storage.Rename(tempFileName, fileName);
            }
            else
            {
                storage.Delete(tempFileName);
            }

            OnPropertyChanged(nameof(IsDownloaded));
            OnPropertyChanged(nameof(HasUpdate));
            if (isLatestRun)
                IsDownloading = false;
            // The record is saved whatever the result, including a failure or a cancellation. The
            // call is async void, so it is not awaited before the result is returned.
            SaveToInternal();
            return result;
        }

        /// <summary>
        /// Looks the record up by Id and inserts it if it is absent, or updates it otherwise, then
        /// closes the connection. Any exception is caught, and nothing is reported to the caller.
        /// </summary>
        public async void SaveToInternal()
        {
            try
            {
                var conn = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);
                var curFile = await conn.Table<File>().FirstOrDefaultAsync(x => x.Id == this.File.Id);
                if (curFile == null)
                {
                    await conn.InsertAsync(this.File);
                }
                else
                {
                    await conn.UpdateAsync(this.File);
                }
                await conn.CloseAsync();

            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// The OnDeleteFile callback runs before the database delete and does not depend on its
        /// outcome.
        /// </summary>
        public async void RemoveFromInternal()
        {
            if (OnDeleteFile != null)
            {
                OnDeleteFile(this);
            }
            try
            {
                var conn = DependencyService.Get<ISQLiteService>().GetConnection(ApiConst.ProductFilesDB);
                await conn.DeleteAsync(this.File);
                await conn.CloseAsync();

            }
            catch (Exception e)
            {

            }
        }
    }
}
