/*
 * Asynchronous access to product categories, products and their details, news, exhibitions and
 * push-token registration, each returning an ApiResponse that wraps the typed data. The other
 * methods return plain tasks: one preloads a single image URL, and the rest bulk-cache products,
 * news and exhibitions, passing text to a progress callback.
 */
using System.Threading.Tasks;
using Xamarin.Forms.Renvetro;
using System;
using System.Collections.Generic;
using BRADENOR.Models;

namespace BRADENOR
{
    public interface IApi
    {
        Task<ApiResponse<List<ProductCategory>>> GetProductCategories();
        Task<ApiResponse<List<ProductItemModel>>> GetProductsForCategory(int categoryId);
        Task<ApiResponse<ProductDetail>> GetProductDetail(int productId);

        Task<ApiResponse<List<NewsFeedItemModel>>> GetNews(int limit = 0);
        Task<ApiResponse<NewsFeedItemModel>> GetNewsDetail(int id);

        Task<ApiResponse<List<ExhibitionItemModel>>> GetExhibitions();

        Task<ApiResponse<TokenStatus>> PushToken(string token);

        Task PreloadImage(string url);
        Task InitialCacheProducts(List<ImageItem> images, Action<string> progressNotifier);
        Task InitialCacheNews(List<ImageItem> images, Action<string> progressNotifier);
        Task InitialCacheExhibitions(Action<string> progressNotifier);
    }
}
