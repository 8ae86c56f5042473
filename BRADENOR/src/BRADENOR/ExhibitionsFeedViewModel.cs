/*
 * Shows the exhibitions feed, filters it by search text, and adds a tapped exhibition to the
 * device calendar. Loading reverses the fetched list and tags each item with callbacks, a
 * lowercase search phrase and a future flag. It also finds the upcoming show that starts soonest,
 * stores the list in both Items and allItems, and scrolls to that show shortly after. Search
 * filters allItems into Items and switches the empty state on or off. Selecting an item asks for
 * calendar permission on Android, then adds the event to the first editable calendar unless an
 * event with the same name already exists in its date range.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;
using Plugin.Permissions;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions.Abstractions;
using System.Collections.ObjectModel;
using System.Globalization;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ExhibitionsFeedViewModel : SearchableViewModelBase<ExhibitionsFeedPage>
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
        private ObservableCollection<ExhibitionItemModel> mItems;
        public ObservableCollection<ExhibitionItemModel> Items
        {
            get { return mItems; }
            set
            {
                if (value != mItems)
                {
                    mItems = value;
                    OnPropertyChanged(nameof(Items));
                }
            }
        }
        #endregion
        /// <summary>
        /// Holds the full unfiltered list from the last load; Items is either this same instance or
        /// a filtered copy of it.
        /// </summary>
        private ObservableCollection<ExhibitionItemModel> allItems;
        #region Lifecycle

        protected override async Task<LoadDataResult> DoLoadData()
        {
            var response = await Api.GetExhibitions();

            // When IsOK is false nothing changes here: no error or empty state is shown and the
            // old lists stay.
            if (response.IsOK)
            {
                if (response.Data == null || response.Data.Count == 0)
                {
                    Empty(Localization.GetText("EmptyPageLabel"));
                }
                else
                {

                    // The list is reversed in place before indexing, so the search for the nearest
                    // show starts from the new first item; one that has ended or has no date seeds
                    // no date, so any upcoming show wins over it.
                    response.Data.Reverse();
                    ExhibitionItemModel nearestItem = response.Data[0];
                    var nearestDate = new DateTime();
                    // nearestDate serves as the running minimum start date. It starts as the first
                    // item's start only when that show has not ended and its start parses;
                    // otherwise it starts as MaxValue.
                    if (!IsDateInFuture(nearestItem.EndDate) || !DateTime.TryParse(nearestItem.StartDate, out nearestDate))
                        nearestDate = DateTime.MaxValue;
                    response.Data.ForEach(i =>
                    {
                        i.OnSelected = OnItemSelected;
                        i.OnInfoSelected = OnItemInfoSelected;
                        // The phrase is built once per load and lowercased so OnSearchTextChanged
                        // can do a plain Contains on lowercased input.
                        i.SearchPhrase = (i.Title + " " + i.Place + " " + i.DatesFotmatted).ToLower();
                        i.IsDateFuture = IsDateInFuture(i.EndDate);
                        if (i.IsDateFuture)
                        {
                            // Only shows whose end date is still ahead compete. IsDateNearer
                            // writes back either the parsed start or the old minimum. For example,
                            // with the minimum at MaxValue, the first future show with a parseable
                            // start takes it, and a later one replaces it only if it starts
                            // earlier.
                            if (IsDateNearer(i.StartDate, nearestDate, out nearestDate))
                            {
                                nearestItem = i;
                            }
                        }
                    });
                    // Both fields point to the same collection until a search replaces Items with
                    // a filtered copy.
                    Items = allItems = new ObservableCollection<ExhibitionItemModel>(response.Data);

                    // The scroll runs after a 100 ms delay, on the main thread, and DoLoadData
                    // does not wait for it. If no show qualified, nearestItem stays the first item
                    // of the reversed list.
                    Task.Run(async () => {
                        await Task.Delay(100);
                        Device.BeginInvokeOnMainThread(() => {
                            ((ExhibitionsFeedPage)Page).ListView.ScrollTo(nearestItem, ScrollToPosition.Start, true);
                        });
                    });
                }
            }
            return await base.DoLoadData();
        }

        /// <summary>
        /// A date that is missing or does not parse counts as not in the future; parsing uses the
        /// current culture and compares against local time.
        /// </summary>
        private bool IsDateInFuture(string date)
        {
            DateTime futureDate;
            if(DateTime.TryParse(date, out futureDate))
            {
                if (futureDate > DateTime.Now)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true and the parsed date when dateX parses to something strictly earlier than
        /// dateY. Otherwise it returns false and passes dateY through unchanged, so the caller's
        /// minimum is kept.
        /// </summary>
        private bool IsDateNearer(string dateX, DateTime dateY, out DateTime nearestDate)
        {
            DateTime parsedDate;
            if (DateTime.TryParse(dateX, out parsedDate) && parsedDate < dateY)
            {
                nearestDate = parsedDate;
                return true;
            }
            nearestDate = dateY;
            return false;
        }
        #endregion

        #region Navigation
        /// <summary>
        /// Opens the item's info link with the system handler; a null model, or one that is not an
        /// exhibition, is ignored.
        /// </summary>
        private void OnItemInfoSelected(object model)
        {
            var item = model as ExhibitionItemModel;
            if (item == null)
                return;
            Device.OpenUri(new Uri(item.InfoUrl));
        }
        private async void OnItemSelected(object model)
        {
            var item = model as ExhibitionItemModel;
            PermissionStatus status;
            // Only Android asks for runtime calendar permission here. The rationale alert appears
            // when the plugin says it should, the request follows, and a denied result ends with
            // an alert.
            if (Device.OS == TargetPlatform.Android)
            {
                #region Android Permission
                try
                {
                    status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                    if (status != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar))
                        {
                            await Page.DisplayAlert("Need calendar access", "Need calendar access to save event into calendar", "OK");
                        }
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Calendar });
                        status = results[Permission.Calendar];
                    }
                    if (status != PermissionStatus.Granted)
                    {
                        await Page.DisplayAlert("Calendar access denied", "Can't add event to calendar without permission", "OK");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during the permission flow ends the handler without a message.
                    return;
                }
                #endregion
            }
            if (item != null)
            {
                var cals = await CrossCalendars.Current.GetCalendarsAsync();
                // The first calendar that allows editing events is used; if there is none, the
                // user is told and nothing is added.
                var defaultCalendar = cals.FirstOrDefault(i => i.CanEditEvents);
                if (defaultCalendar == null)
                {
                    await Page.DisplayAlert("No calendar", "There's no editable calendar", "OK");
                    return;
                }

                // Start and end come from the formatted date strings, which must match dd.MM.yyyy
                // exactly or ParseExact throws.
                var calEvent = new CalendarEvent
                {
                    Name = item.Title,
                    Description = item.Description,
                    Location = item.Place,
                    Start = DateTime.ParseExact(item.StartDateFormatted, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    End = DateTime.ParseExact(item.EndDateFormatted, "dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture),
                    AllDay = false
                };

                var calEvents = await CrossCalendars.Current.GetEventsAsync(defaultCalendar, calEvent.Start, calEvent.End);
                // An event with the same name anywhere in the show's date range in that calendar
                // counts as already added; otherwise the user confirms before the event is
                // written.
                if (calEvents.FirstOrDefault((i) => i.Name == calEvent.Name) == null)
                {
                    if (await AskQuestion("BRADENOR", Localization.GetText("MessageCalendarInsert"), "YES", "NO"))
                    {
                        await CrossCalendars.Current.AddOrUpdateEventAsync(defaultCalendar, calEvent);
                        await Page.DisplayAlert("Event added", "Event successfuly added to calendar", "OK");
                    }
                }
                else
                {
                    await Page.DisplayAlert("Event exists", "Event already is set in calendar", "OK");
                }
            }
        }
        #endregion
        /// <summary>
        /// Blank or whitespace text, or an empty or unloaded list, restores the full list.
        /// Otherwise the lowercased text is matched as a substring of each item's SearchPhrase; for
        /// example "expo" matches a title containing "Expo" because both sides are lowercased.
        /// </summary>
        protected override void OnSearchTextChanged(string text)
        {
            if(!string.IsNullOrWhiteSpace(text) && allItems != null && allItems.Count > 0)
            {
                text = text.ToLower();
                Items = new ObservableCollection<ExhibitionItemModel>(allItems.Where(i => i.SearchPhrase.Contains(text)).ToList());
                
            }
            else
            {
                Items = allItems;
            }
            // The empty state follows the result, so a search with no hits shows it and clearing
            // the search hides it again.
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
                // IsRefreshingNews is true for the whole reload and turns false once DoLoadData
                // completes.
                return mRefreshCommand ?? (mRefreshCommand = new Command(async () =>
                {
                    IsRefreshingNews = true;
                    await DoLoadData();
                    IsRefreshingNews = false;
                }));
            }
        }
        #endregion
    }

}
