/*
 * Loads key/value translation texts from CSV resources embedded in assemblies and looks them up by
 * key. LocalizationManager is a lazily created shared instance that can be reloaded for a chosen
 * language through LoadLocalizations, while LocalizationManagerIoC loads once from its
 * constructor. For each assembly, resources matching the default suffix are read first, then those
 * matching the language file name, and CsvReader turns each into LocalizedText rows merged into
 * one dictionary. GetText returns the stored value, or a marker built from the key and language
 * when the key is absent.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms.Renvetro.Utils;

namespace Xamarin.Forms.Renvetro {
    /// <summary>
    /// One row from a localization CSV, where Key is the dictionary key and Value is the text that
    /// GetText returns.
    /// </summary>
    public class LocalizedText {

        public string Key { get; set; }

        public string Value { get; set; }

    }

    /// <summary>
    /// Localization manager is universal translation manager.
    /// </summary>
    public class LocalizationManager : ILocalization {

        /// <summary>
        /// Matching uses EndsWith, so "App.localization.csv" matches but "App.localization_de.csv"
        /// does not, which keeps default and language files apart.
        /// </summary>
        const string defaultLanguageFileSuffix = "localization.csv";

        /// <summary>
        /// This appears only in the missing-key marker and stays null until LoadLocalizations runs,
        /// so the marker then ends with an empty language.
        /// </summary>
        private string currentLanguage;

        private static LocalizationManager instance;

        /// <summary>
        /// The lazy creation is not synchronized, so concurrent first access can create two
        /// instances.
        /// </summary>
        public static LocalizationManager Instance {
            get {
                if (instance == null) {
                    instance = new LocalizationManager();

                }

                return instance;
            }
        }

        Dictionary<string, LocalizedText> localization = new Dictionary<string, LocalizedText>();

        public LocalizationManager() {
        }

        /// <summary>
        /// Assemblies are merged in list order, so a later assembly's default file overrides an
        /// earlier assembly's language-specific text for the same key.
        /// </summary>
        public void LoadLocalizations(List<Assembly> assemblies, string language = null) {
            if (language == null)
                language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

            // A reload replaces everything, so texts from an earlier language do not survive.
            localization.Clear();
            currentLanguage = language;

            foreach (Assembly assembly in assemblies) {
                LoadAssemblyLocalization(assembly, language);
            }
        }

        private void LoadAssemblyLocalization(Assembly a, string twoLetterISOLanguageName) {
            // For example, "DE" becomes "localization_de.csv", and resources whose names end with
            // it are loaded after the defaults.
            var filename = string.Format("localization_{0}.csv", twoLetterISOLanguageName.ToLower());

            // The default file loads first, then the language file overrides it key by key. Any
            // resource whose name ends with "localization.csv" matches, so several can be loaded
            // per assembly.
            LoadLanguageStreams(FindResourceStreams(a, defaultLanguageFileSuffix));
            LoadLanguageStreams(FindResourceStreams(a, filename));
        }

        private void LoadLanguageStreams(List<Stream> list) {
            foreach (var stream in list) {
                // Disposing the reader also closes the resource stream, so each stream is read
                // once.
                using (var reader = new StreamReader(stream, Encoding.UTF8)) {
                    var csv = new CsvReader<LocalizedText>(reader);
                    UpdateLocalizations(csv.ReadAll().ToList());
                }
            }
        }

        /// <summary>
        /// This method is public, so callers can merge extra texts after loading, and those texts
        /// override loaded ones with the same key.
        /// </summary>
        public void UpdateLocalizations(List<LocalizedText> texts) {
            foreach (var text in texts) {
                // A row whose Key is null makes ContainsKey throw ArgumentNullException, which
                // stops loading the remaining rows and files.
                if (localization.ContainsKey(text.Key)) {
                    // A later duplicate key replaces the earlier one, so the last file loaded, and
                    // the last row within it, wins.
                    localization[text.Key] = text;
                }
                else {
                    localization.Add(text.Key, text);
                }
            }
        }


        private List<Stream> FindResourceStreams(Assembly assembly, string dataResourceName) {
            var streams = new List<Stream>();

            foreach (var resourceName in assembly.GetManifestResourceNames()) {
                if (resourceName.EndsWith(dataResourceName)) {
                    streams.Add(assembly.GetManifestResourceStream(resourceName));
                }
            }

            return streams;
        }

        /// <summary>
        /// A missing key "Title" with language "en" yields "?Title?en", which makes untranslated
        /// keys visible in the UI.
        /// </summary>
        public string GetText(string key) {
            if (localization.ContainsKey(key))
                return localization[key].Value;
            else
                return string.Format("?{0}?{1}", key, currentLanguage);
        }

        /// <summary>
        /// If the text refers to a placeholder index beyond values.Length, string.Format throws
        /// FormatException, while unused extra values are ignored.
        /// </summary>
        public string GetText(string key, params object[] values) {
            // The translated text is the format string, so literal braces in a translation must be
            // doubled.
            return string.Format(GetText(key), values);
        }

    }

    /// <summary>
    /// Same loading rules as LocalizationManager, but it loads once in its constructor from the
    /// current culture, for use through dependency injection.
    /// </summary>
    public class LocalizationManagerIoC : ILocalization {

        const string defaultLanguageFileSuffix = "localization.csv";

        private string currentLanguage;

        Dictionary<string, LocalizedText> localization = new Dictionary<string, LocalizedText>();

        /// <summary>
        /// LoadLocalizations is private here, so the language is fixed to the current culture when
        /// the container builds this instance.
        /// </summary>
        public LocalizationManagerIoC(List<Assembly> assemblies) {
            LoadLocalizations(assemblies);            
        }

        private void LoadLocalizations(List<Assembly> assemblies, string language = null) {
            if (language == null)
                language = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

            localization.Clear();
            currentLanguage = language;

            foreach (Assembly assembly in assemblies) {
                LoadAssemblyLocalization(assembly, language);
            }
        }

        private void LoadAssemblyLocalization(Assembly a, string twoLetterISOLanguageName) {
            var filename = string.Format("localization_{0}.csv", twoLetterISOLanguageName.ToLower());

            LoadLanguageStreams(FindResourceStreams(a, defaultLanguageFileSuffix));
            LoadLanguageStreams(FindResourceStreams(a, filename));
        }

        private void LoadLanguageStreams(List<Stream> list) {
            foreach (var stream in list) {
                using (var reader = new StreamReader(stream, Encoding.UTF8)) {
                    var csv = new CsvReader<LocalizedText>(reader);
                    UpdateLocalizations(csv.ReadAll().ToList());
                }
            }
        }

        /// <summary>
        /// Same override rule as LocalizationManager, so the last file loaded and the last row
        /// within it win for a duplicate key.
        /// </summary>
        private void UpdateLocalizations(List<LocalizedText> texts) {
            foreach (var text in texts) {
                if (localization.ContainsKey(text.Key)) {
                    localization[text.Key] = text;
                }
                else {
                    localization.Add(text.Key, text);
                }
            }
        }


        private List<Stream> FindResourceStreams(Assembly assembly, string dataResourceName) {
            var streams = new List<Stream>();

            foreach (var resourceName in assembly.GetManifestResourceNames()) {
                if (resourceName.EndsWith(dataResourceName)) {
                    streams.Add(assembly.GetManifestResourceStream(resourceName));
                }
            }

            return streams;
        }

        /// <summary>
        /// Same marker form as LocalizationManager, for example "?Title?fr" when the key is absent.
        /// </summary>
        public string GetText(string key) {
            if (localization.ContainsKey(key))
                return localization[key].Value;
            else
                return string.Format("?{0}?{1}", key, currentLanguage);
        }

        public string GetText(string key, params object[] values) {
            return string.Format(GetText(key), values);
        }

    }
}
