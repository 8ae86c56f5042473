/*
 * Downloadable file record that maps both from JSON and to the SQLite "File" table that App
 * creates, with Id as primary key.
 */
using Newtonsoft.Json;
using SQLite;

namespace BRADENOR.Models
{
    public class File
    {
        [PrimaryKey]
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("filename")]
        public string Filename { get; set; }

        [JsonProperty("mimetype")]
        public string Mimetype { get; set; }

        [JsonProperty("extension")]
        public string Extension { get; set; }

        /// <summary>
        /// Size and DateTime keep the text received rather than numbers or dates.
        /// </summary>
        [JsonProperty("size")]
        public string Size { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("dateTime")]
        public string DateTime { get; set; }

        /// <summary>
        /// Ignored only by JSON; sqlite-net still stores it as a column because it has no Ignore
        /// attribute.
        /// </summary>
        [JsonIgnore]
        public string ProductTitle { get; set; }
    }
}
