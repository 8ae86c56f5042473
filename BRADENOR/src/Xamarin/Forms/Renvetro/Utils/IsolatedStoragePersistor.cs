using System.IO;
using Newtonsoft.Json;
using Xamarin.Forms.Renvetro.Services;

namespace Xamarin.Forms.Renvetro.Utils {

    /// <summary>
    /// Keeps one value per key as JSON in the app's isolated storage.
    /// </summary>
    public class IsolatedStoragePersistor<T> {

        public void Save(string key, T value) {
            var storage = DependencyService.Get<IIsolatedStorage>();
            using (var stream = storage.Exists(key) ? storage.OpenWrite(key) : storage.Create(key))
            using (var writer = new StreamWriter(stream)) {
                stream.SetLength(0);
                writer.Write(JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Gives default(T) when nothing was saved under the key.
        /// </summary>
        public T Load(string key) {
            var storage = DependencyService.Get<IIsolatedStorage>();
            if (!storage.Exists(key))
                return default(T);

            using (var reader = new StreamReader(storage.OpenRead(key)))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }
    }
}
