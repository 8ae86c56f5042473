/*
 * A plain holder for a product's header image, gallery, parameters and specifications; its setters
 * raise no change notifications.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ProductDetailInfoModel : BindableObject
    {
        public string HeaderImage { get; set; }

        public List<ProductGalleryImageItemModel> GalleryImages { get; set; }

        public List<ProductItemParameter> InfoParameters { get; set; }

        public List<ProductItemSpecification> InfoSpecifications { get; set; }
    }
}
