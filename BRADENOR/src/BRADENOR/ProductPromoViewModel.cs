/*
 * Backs a product's promo tab, which offers a video link and a leaflet PDF, each with a thumbnail
 * taken from the product's images. Init copies these values from a ProductDetail. HasNoItems
 * reports when neither link is set.
 */
using BRADENOR;
using Newtonsoft.Json;
using Plugin.Calendars;
using System;
using System.Net;
using Xamarin.Forms;
using Xamarin.Forms.Renvetro;
using BRADENOR.Models;

namespace BRADENOR
{
    public class ProductPromoViewModel : BradenorTabViewModelBase<ProductPromoPage>
    {

        public bool HasNoItems
        {
            // && binds tighter than ||, so this is true when both URLs are null or empty, or when
            // both equal "False". For example, a null video with a "False" leaflet gives false.
            get { return String.IsNullOrEmpty(VideoUrl) && String.IsNullOrEmpty(LeafletUrl) || VideoUrl=="False" && LeafletUrl == "False"; }
        }

		private string mVideoUrl;
		public string VideoUrl
		{
			get => mVideoUrl;
			set
			{
				if(value != mVideoUrl)
				{
					mVideoUrl = value;
					OnPropertyChanged(nameof(VideoUrl));
                    // HasNoItems is derived from both URLs, so its change is raised along with
                    // each of them.
                    OnPropertyChanged(nameof(HasNoItems));
				}
			}
		}

		private string mLeafletUrl;
		public string LeafletUrl
		{
			get => mLeafletUrl;
			set
			{
				if(value != mLeafletUrl)
				{
					mLeafletUrl = value;
					OnPropertyChanged(nameof(LeafletUrl));
                    OnPropertyChanged(nameof(HasNoItems));
				}
			}
		}

        private string mVideoImage;
        public string VideoImage
        {
            get => mVideoImage;
            set
            {
                if (value != mVideoImage)
                {
                    mVideoImage = value;
                    OnPropertyChanged(nameof(VideoImage));
                }
            }
        }

		private string mLeafletImage;
		public string LeafletImage
		{
			get => mLeafletImage;
			set
			{
				if(value != mLeafletImage)
				{
					mLeafletImage = value;
					OnPropertyChanged(nameof(LeafletImage));
				}
			}
		}

		ProductDetail Product;

		/// <summary>
		/// Images must not be null, but Videos may be. With one image both thumbnails use it, and
		/// with no images both are null.
		/// </summary>
		public void Init(ProductDetail product)
        {
            Product = product;
            VideoImage = product.Images.Count > 0 ? product.Images[0].Url : null;
            LeafletImage = product.Images.Count > 1 ? product.Images[1].Url : VideoImage;
            VideoUrl = product.Videos?.Count > 0 ? product.Videos[0].Url : null;
            LeafletUrl = product.Leaflet;
        }


		private Command mOpenVideo;
		public Command OpenVideo
		{
			get
			{
				// Created once and cached. Exceptions from building or opening the Uri, such as
				// one from a malformed URL, are swallowed, so a bad link does nothing.
				return mOpenVideo ?? (mOpenVideo = new Command(() => {
					try
					{
						if (String.IsNullOrEmpty(VideoUrl))
							return;

                        Device.OpenUri(new Uri(VideoUrl));
					} catch(Exception){}
				}));
			}
		}

		private Command mOpenLeaflet;
		public Command OpenLeaflet
		{
			get
			{
				return mOpenLeaflet ?? (mOpenLeaflet = new Command(async () =>
				{
					// The toast appears before the PDF opens. A WebException gets the no-internet
					// message and any other failure gets the generic one.
					DependencyService.Get<IToastService>().ShowToastShort(Localization.GetText("ToastOpeningFile"));
					try
					{
						await DependencyService.Get<IPDFService>().OpenWebPDF(LeafletUrl, Product.Title);
					}
					catch (WebException)
					{
						DependencyService.Get<IToastService>().ShowToastShort(Localization.GetText("ToastOpeningFailedNoInternet"));
					}
					catch (Exception)
					{
						DependencyService.Get<IToastService>().ShowToastShort(Localization.GetText("ToastOpeningFailed"));
					}
				}));
			}
		}
	}
}
