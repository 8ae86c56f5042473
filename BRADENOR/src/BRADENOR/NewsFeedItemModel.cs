/*
 * Maps a news-feed entry from JSON, with the "images" and "dateTime" fields renamed, and adds a
 * formatted date for display.
 */
using System;
using Newtonsoft.Json;
using BRADENOR.Models;

namespace BRADENOR
{
    public class NewsFeedItemModel : SelectableItemModel
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Teaser { get; set; }

        private string mText;
        /// <summary>
        /// Only Text raises a change notification; the other properties are plain auto-properties.
        /// </summary>
        public string Text
        {
            get
            {
                return mText;
            }
            set
            {
                if (value != mText)
                {
                    mText = value;
                    OnPropertyChanged();
                }
            }
        }

        [JsonProperty("images")]
        public ImageItem Image { get; set; }

        [JsonProperty("dateTime")]
        public string DateTimeString { get; set; }
        /// <summary>
        /// Formated date time (UI Purpose only)
        /// </summary>
        [JsonIgnore]
        public string DateTimeFormatted
        {
            get
            {
                DateTime dt;
                // A null or unparseable DateTimeString gives null. Otherwise the result has a
                // two-digit day and month, a four-digit year and a 24-hour time.
                if(DateTime.TryParse(DateTimeString, out dt))
                {
                    return dt.ToString("dd.MM.yyyy, HH:mm");
                }
                return null;
            }
        }

        public string Link { get; set; }

        /// <summary>
        /// Defaults to "#" until it is assigned.
        /// </summary>
        public string SocialSourceName { get; set; } = "#";
    }
}
