/*
 * Product category from JSON, linked to its parent by ParentId. The singular-named Image holds the
 * whole "images" list, whose first URL FirstItemConverter can extract.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRADENOR.Models
{
    public class ProductCategory : SelectableItemModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("parent_id")]
        public int ParentId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("images")]
        public List<ImageItem> Image { get; set; }
    }
}
