/*
 * JSON shapes for a product's detail: texts, images, files, videos and four specification icons.
 * ProductItemParameter and ProductItemSpecification are display types with no JSON mapping.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRADENOR.Models
{
    public class ProductTextItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Not read from JSON; stays null until assigned.
        /// </summary>
        [JsonIgnore]
        public List<string> ContentList { get; set; }
    }

    public class ImageItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class ProductSpecification
    {
        /// <summary>
        /// These keys contain hyphens, so each needs an explicit JsonProperty name.
        /// </summary>
        [JsonProperty("icon-light_icon")]
        public string Light { get; set; }
        [JsonProperty("icon-lumen_icon")]
        public string Lumen { get; set; }
        [JsonProperty("icon-zoom_icon")]
        public string Zoom { get; set; }
        [JsonProperty("icon-effects_icon")]
        public string Effects { get; set; }
    }

    public class ProductDetail
    {
        /// <summary>
        /// Properties without JsonProperty bind by name, which Json.NET matches case-insensitively,
        /// for example "title" to Title.
        /// </summary>
        public int Id { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public List<ProductTextItem> Text { get; set; }
        public List<ProductTextItem> Specification { get; set; }
        [JsonProperty("productlist")]
        public string ProductListUrl { get; set; }
        public List<ImageItem> Images { get; set; }
        /// <summary>
        /// Reuses the File model, so these entries fit the SQLite File table.
        /// </summary>
        public List<Models.File> Files { get; set; }
        [JsonProperty("specparam")]
        public ProductSpecification ProductSpecification { get; set; }
        public List<ImageItem> Videos { get; set; }
        public string Leaflet { get; set; }
    }

    public class ProductItemParameter
    {
        public string Icon { get; set; }
        public string Title { get; set; }
        public string Info { get; set; }
    }

    public class ProductItemSpecification
    {
        public string Title { get; set; }
        public List<string> Items { get; set; }
    }
}
