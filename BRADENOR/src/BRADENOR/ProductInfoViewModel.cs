/*
 * Holds a product's detail and its image gallery, keeps one image marked as selected and exposes
 * that image's URL as SelectedImage. Assigning a new gallery wires each image's selection callback
 * to OnSelectedImage and selects the first image.
 */
using BRADENOR;
using Newtonsoft.Json;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro.ViewModels;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ProductInfoViewModel : BradenorTabViewModelBase<ProductInfoPage>
    {
		/// <summary>
		/// Setting a new list selects its first image. A null or empty list leaves SelectedImage
		/// unchanged.
		/// </summary>
		public List<ProductGalleryImageItemModel> GalleryImages
		{
			get => mGalleryImages;
			set
			{
				if(value != mGalleryImages)
				{
					mGalleryImages = value;
					OnPropertyChanged(nameof(GalleryImages));
					if (value != null)
					{
						foreach(ProductGalleryImageItemModel model in value)
						{
							model.OnSelected = OnSelectedImage;
						}
					}
					if (mGalleryImages != null && mGalleryImages.Count > 0)
					{
						SelectedImage = mGalleryImages[0].Url;
						mGalleryImages[0].IsSelected = true;
					}
				}
			}
		}

		private string mSelectedImage;
		public string SelectedImage
		{
			get => mSelectedImage;
			set
			{
				if(value != mSelectedImage)
				{
					mSelectedImage = value;
					OnPropertyChanged(nameof(SelectedImage));
				}
			}
		}

        private ProductDetail mProduct;
        public ProductDetail Product
        {
            get => mProduct;
            set
            {
                if (value != mProduct)
                {
                    mProduct = value;
                    OnPropertyChanged(nameof(Product));
                }
            }
        }

        private List<ProductGalleryImageItemModel> mGalleryImages;

        /// <summary>
        /// Clears the flag on every gallery image before setting it on the chosen one, so only the
        /// chosen image stays marked. Items that are not gallery images are ignored.
        /// </summary>
        public void OnSelectedImage(object item)
		{
			var galleryImage = item as ProductGalleryImageItemModel;

            if (galleryImage == null)
                return;

            SelectedImage = galleryImage.Url;
			foreach(ProductGalleryImageItemModel model in GalleryImages)
			{
				model.IsSelected = false;
			}
			galleryImage.IsSelected = true;
		}
	}
}
