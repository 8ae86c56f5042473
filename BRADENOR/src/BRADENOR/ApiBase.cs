/*
 * Sends JSON API requests with an offline fallback. Call builds the URL and sends it through the
 * HttpClient registered in the app kernel. On a success status it writes the raw body to isolated
 * storage under a file name derived from the full URL. When sending fails or the status is not a
 * success, it uses the last cached body for that same URL instead. Either body is then
 * deserialized from UTF-8 JSON into ApiResponse<T>, and TokenContent with TokenData shape the body
 * for registering a push token.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using FFImageLoading;
using Newtonsoft.Json;
using Ninject;

namespace BRADENOR
{
    public abstract class ApiBase
    {
        protected ApiBase()
        {
        }

        protected async Task<ApiResponse<T>> Call<T>(string url, HttpMethod method, Dictionary<string, string> httpParameters = null, string content = null)
        {            
            var urlBuilder = new StringBuilder();
            if (httpParameters != null && httpParameters.Keys.Count > 0)
            {
                urlBuilder.AppendFormat("{0}?", url);
                foreach (var key in httpParameters.Keys)
                {
                    urlBuilder.AppendFormat("{0}={1}&", WebUtility.UrlEncode(key), WebUtility.UrlEncode(httpParameters[key]));
                }
            }
            else
                urlBuilder.Append(url);

            url = urlBuilder.ToString();

            var message = new HttpRequestMessage()
            {
                RequestUri = new Uri(url),
                Method = method
            };

            // A body is attached only for non-empty content; StringContent sends it as text/plain
            // UTF-8.
            if (!string.IsNullOrEmpty(content))
                message.Content = new StringContent(content);

			ApiResponse<T> response = new ApiResponse<T>();
            HttpResponseMessage res = null;
            byte[] cachedData = null;
            try
            {
                res = await Xamarin.Forms.Renvetro.BaseApp.CurrentApp.Kernel.Get<HttpClient>().SendAsync(message);
                response.StatusCode = res.StatusCode;
                response.IsOK = res.IsSuccessStatusCode;
                cachedData = await res.Content.ReadAsByteArrayAsync();

                // A non-success status throws on purpose, so the catch block takes the same cache
                // fallback as a network failure. StatusCode keeps the server's value even if
                // cached data then sets IsOK back to true.
                if (response.IsOK)
                    SaveToCache(url, cachedData);
                else
                    throw new Exception("Dummy Exception - Just Catch Trigger");
            }
            catch (Exception ex)
            {
                Xamarin.Forms.Renvetro.Log.Console(ex.ToString());
                cachedData = GetDataFromCache(url);
                // Here IsOK means only that cached bytes exist; a cache miss leaves Data at its
                // default.
                response.IsOK = cachedData != null;
            }
            finally
            {
                // Disposing before parsing is fine because the body is already copied into
                // cachedData.
                res?.Dispose();
                message.Dispose();
            }

            if (response.IsOK) 
            {
                try
                {
                    var responseString = Encoding.UTF8.GetString(cachedData, 0, cachedData.Length);
                    response.Data = JsonConvert.DeserializeObject<T>(responseString);
                }
                catch (JsonException)
                {
                    // Malformed JSON, fresh or cached, reports failure with Data left at its
                    // default.
                    response.IsOK = false;
                }
            }

            return response;
        }

        /// <summary>
        /// SetLength truncates an existing file, so a shorter body leaves no bytes of an older one.
        /// Any storage error is swallowed, so caching never fails a request.
        /// </summary>
        public void SaveToCache(string url, byte[] data)
        {
            try
            {
                url = UrlToFileName(url);
                var isolatedStorage = Xamarin.Forms.DependencyService.Get<IIsolatedStorage>();
                System.IO.Stream stream;
                if (!isolatedStorage.Exists(url))
                    stream = isolatedStorage.Create(url);
                else
                    stream = isolatedStorage.OpenWrite(url);

                using (stream)
                {
                    stream.SetLength(data.Length);
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the whole cached body, or null when no file exists for the URL or reading
        /// throws.
        /// </summary>
        public byte[] GetDataFromCache(string url)
        {
            try
            {
                url = UrlToFileName(url);
                var isolatedStorage = Xamarin.Forms.DependencyService.Get<IIsolatedStorage>();

                if (isolatedStorage.Exists(url))
                {
                    using (var stream = isolatedStorage.OpenRead(url))
                    {
                        stream.Position = 0;
                        var data = new byte[stream.Length];
                        stream.Read(data, 0, data.Length);
                        stream.Flush();
                        return data;
                    }
                }
            }
            catch (Exception) { }

            return null;
        }

        public string UrlToFileName(string url)
        {
            return url
                .Replace("http://", "")
                .Replace("https://", "")
                .Replace("/", ".")
                .Replace("\\", ".")
                .Replace("?", "_")
                .Replace("%", "_")
                .Replace("*", "")
                .Replace("|", ".")
                .Replace("\"", "")
                .Replace("'", "")
                .Replace(">", "_gr_")
                .Replace("<", "_ls_")
                .Replace(":", "_")
                .Replace("&", "_")
                .Replace("=", ".")
                .ToLower();
        }
    }

    public class ApiResponse<T>
    {
        public T Data { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public WebExceptionStatus WebExceptionStatus { get; set; }
        public bool IsOK { get; set; }
    }

    public class TokenContent
    {
        [JsonProperty("ApiKey")]
        public string apiKey { get; set; } = "YOUR_API_KEY";
        [JsonProperty("token")]
        public TokenData Token { get; set; }

        /// <summary>
        /// Type is "android" on Android and "ios" on every other platform; ApiKey keeps its
        /// property initializer.
        /// </summary>
        public static TokenContent Init(string token)
        {
            return new TokenContent()
            {
                Token = new TokenData()
                {
                    Type = Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.Android ? "android" : "ios",
                    Token = token
                }
            };
        }
    }

    public class TokenData
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
