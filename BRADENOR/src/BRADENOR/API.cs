/*
 * Builds each content-server URL from a base and a path, passes it with at most one query
 * parameter to the inherited Call helper, and returns Call's typed response. The InitialCache
 * methods walk the catalogue ahead of use. Products go categories, then each category's products,
 * then each product's detail, and news goes from the list to each item's detail. Along the way
 * they gather unique image items into the caller's list and report progress text before each
 * request. PreloadImage fetches one image's bytes and stores them with SaveToCache.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ninject;
using BRADENOR.Models;

namespace BRADENOR
{
    /// <summary>
    /// The content server's calls. The base URL is the environment variable BRADENOR_BASE_URL when
    /// set, else ApiConst.BaseURL; paths: categories, products?categoryId=, product?id=,
    /// news?limit=, newsdetail?id=, exhibitions, token (POST).
    /// </summary>
    public class API : ApiBase, IApi
    {
        public const string BaseUrlVariable = "BRADENOR_BASE_URL";

        static string Url(string path)
        {
            // The variable is read on every call, so changing it redirects later requests without
            // building a new API object.
            var baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable);
            if (string.IsNullOrEmpty(baseUrl))
                baseUrl = ApiConst.BaseURL;

            // Trailing slashes are trimmed to avoid a doubled separator. A base ending in "/api/"
            // with "categories" gives ".../api/categories".
            return baseUrl.TrimEnd('/') + "/" + path;
        }

        static Dictionary<string, string> Parameter(string name, int value)
        {
            // Every call that takes a parameter sends exactly one name/value pair built here.
            return new Dictionary<string, string> { { name, value.ToString() } };
        }

        public Task<ApiResponse<List<ProductCategory>>> GetProductCategories()
        {
            return Call<List<ProductCategory>>(Url("categories"), HttpMethod.Get);
        }

        public Task<ApiResponse<List<ProductItemModel>>> GetProductsForCategory(int categoryId)
        {
            return Call<List<ProductItemModel>>(Url("products"), HttpMethod.Get, Parameter("categoryId", categoryId));
        }

        public Task<ApiResponse<ProductDetail>> GetProductDetail(int productId)
        {
            return Call<ProductDetail>(Url("product"), HttpMethod.Get, Parameter("id", productId));
        }

        /// <summary>
        /// A limit of 0 asks for every news item.
        /// </summary>
        public Task<ApiResponse<List<NewsFeedItemModel>>> GetNews(int limit = 0)
        {
            return Call<List<NewsFeedItemModel>>(Url("news"), HttpMethod.Get, Parameter("limit", limit));
        }

        public Task<ApiResponse<NewsFeedItemModel>> GetNewsDetail(int id)
        {
            return Call<NewsFeedItemModel>(Url("newsdetail"), HttpMethod.Get, Parameter("id", id));
        }

        public Task<ApiResponse<List<ExhibitionItemModel>>> GetExhibitions()
        {
            return Call<List<ExhibitionItemModel>>(Url("exhibitions"), HttpMethod.Get);
        }

        /// <summary>
        /// Only a live success counts: a cached answer of an earlier push must not mark a new token
        /// as synced.
        /// </summary>
        public async Task<ApiResponse<TokenStatus>> PushToken(string token)
        {
            var response = await Call<TokenStatus>(Url("token"), HttpMethod.Post, null, JsonConvert.SerializeObject(TokenContent.Init(token)));
            // Any status other than 200 OK is made a failure, whatever IsOK Call set.
            if (response.StatusCode != HttpStatusCode.OK)
                response.IsOK = false;

            return response;
        }

        /// <summary>
        /// Fetches the image once and keeps its bytes in the offline cache; failures are swallowed.
        /// </summary>
        public async Task PreloadImage(string url)
        {
            try
            {
                // The HttpClient is resolved from the current app's Ninject kernel on every call.
                var bytes = await Xamarin.Forms.Renvetro.BaseApp.CurrentApp.Kernel.Get<HttpClient>().GetByteArrayAsync(url);
                SaveToCache(url, bytes);
            }
            catch (Exception) { }
        }

        public async Task InitialCacheProducts(List<ImageItem> images, Action<string> progressNotifier)
        {
            progressNotifier("Categories");
            var categories = await GetProductCategories();
            // Without the category list no products can be found, so the walk stops before adding
            // any images.
            if (!categories.IsOK || categories.Data == null)
                return;

            var products = new List<ProductItemModel>();
            for (int i = 0; i < categories.Data.Count; i++)
            {
                // Progress counts from 1, so the third of five categories reports "Categories
                // 3/5".
                progressNotifier($"Categories {i + 1}/{categories.Data.Count}");
                AddImages(images, categories.Data[i].Image);
                var response = await GetProductsForCategory(categories.Data[i].Id);
                // A failed product list for one category is skipped, and the walk goes on with the
                // remaining categories.
                if (response.IsOK && response.Data != null)
                    products.AddRange(response.Data);
            }

            for (int i = 0; i < products.Count; i++)
            {
                progressNotifier($"Products {i + 1}/{products.Count}");
                // A list entry carries a single image, wrapped in an array so AddImages can take
                // it. The detail response then adds its full image list.
                AddImages(images, new[] { products[i].Images });
                var detail = await GetProductDetail(products[i].Id);
                if (detail.IsOK && detail.Data != null)
                    AddImages(images, detail.Data.Images);
            }
        }

        public async Task InitialCacheNews(List<ImageItem> images, Action<string> progressNotifier)
        {
            progressNotifier("News");
            var news = await GetNews(0);
            if (!news.IsOK || news.Data == null)
                return;

            for (int i = 0; i < news.Data.Count; i++)
            {
                progressNotifier($"News {i + 1}/{news.Data.Count}");
                AddImages(images, new[] { news.Data[i].Image });
                var detail = await GetNewsDetail(news.Data[i].Id);
                if (detail.IsOK && detail.Data != null)
                    AddImages(images, new[] { detail.Data.Image });
            }
        }

        public async Task InitialCacheExhibitions(Action<string> progressNotifier)
        {
            progressNotifier("Exhibitions");
            // The response is discarded, and exhibitions add no images to any list.
            await GetExhibitions();
        }

        /// <summary>
        /// Adds each image with a URL that the list does not hold yet.
        /// </summary>
        static void AddImages(List<ImageItem> images, IEnumerable<ImageItem> items)
        {
            if (items == null)
                return;

            foreach (var item in items)
            {
                // Because of the URL check, an image that appears in both a list entry and its
                // detail is kept only once. Null items and items with an empty URL are dropped.
                if (item != null && !string.IsNullOrEmpty(item.Url) && !images.Exists(i => i.Url == item.Url))
                    images.Add(item);
            }
        }
    }
}
