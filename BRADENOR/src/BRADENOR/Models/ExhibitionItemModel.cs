/*
 * Exhibition record read from JSON, with display helpers that reformat its text dates. A lazily
 * built command forwards an info tap to the OnInfoSelected callback.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BRADENOR.Models
{
    public class ExhibitionItemModel : SelectableItemModel
    {
        private Command mOnItemInfoSelected;
        public OnSelected OnInfoSelected;

        [JsonProperty("place")]
        public string Place { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }
        [JsonProperty("perex")]
        public string Perex { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("startDate")]
        public string StartDate { get; set; }
        [JsonProperty("endDate")]
        public string EndDate { get; set; }
        [JsonProperty("url")]
        public string InfoUrl { get; set; }

        /// <summary>
        /// Not part of the JSON; stays at its default until assigned.
        /// </summary>
        [JsonIgnore]
        public string SearchPhrase { get; set; }

        [JsonIgnore]
        public bool IsDateFuture { get; set; }

        [JsonIgnore]
        public string StartDateFormatted
        {
            get
            {
                DateTime result;
                // Parses with the current culture and shows the result as
                // day.month.four-digit-year; null or unparseable text yields null.
                if (DateTime.TryParse(this.StartDate, out result))
                    return result.ToString("dd.MM.yyyy");

                return null;
            }
        }

        [JsonIgnore]
        public string EndDateFormatted
        {
            get
            {
                DateTime result;
                if (DateTime.TryParse(this.EndDate, out result))
                    return result.ToString("dd.MM.yyyy");

                return null;
            }
        }

        [JsonIgnore]
        public string DatesFotmatted
        {
            get
            {
                // A null part becomes empty, so a missing end date still leaves the " - "
                // separator after the start date.
                return this.StartDateFormatted + " - " + this.EndDateFormatted;
            }
        }

        public Command OnItemInfoSelected
        {
            get
            {
                // Created once and reused. OnInfoSelected is read when the command runs, so it may
                // be assigned after binding; nothing happens while it is null.
                return mOnItemInfoSelected ?? (mOnItemInfoSelected = new Command(() =>
                {
                    if (this.OnInfoSelected != null)
                        this.OnInfoSelected(this);
                }));
            }
        }
    }
}
