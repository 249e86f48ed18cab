/*
 * Lazily created single translator that loads its tables from registry sections and looks up text
 * by a culture's two-letter language code. The section TranslationLanguages maps language keys to
 * the names of further sections, each holding key and translation pairs. Lookups return the input
 * unchanged when the language or the key is missing.
 */
using System.Collections.Generic;

namespace BriveVik.Common.Configuration
{
    public class Translator
    {
        #region Constructors

        /// <summary>
        /// Lazy with the default mode builds the instance once, in a thread-safe way, on the first
        /// read of Value.
        /// </summary>
        public static readonly System.Lazy<Translator> Current = new System.Lazy<Translator>(
            () =>
            {
                return new Translator();

            }
        );

        private Translator()
        {
            TranslationEntries = new Dictionary<string, Dictionary<string, string>>();
            Initialize();
        }

        #endregion

        #region Properties

        public Dictionary<string, Dictionary<string, string>> TranslationEntries { get; private set; }

        #endregion

        #region Methods

        private void Initialize()
        {
            var section = Registry.Registry.GetSectionEntries("TranslationLanguages");

            if (section == null) return;
            foreach (var entry in section)
            {
                var key = entry.Key;
                var value = entry.Value;

                // A language whose sub-section is missing is skipped. A duplicate key within one
                // sub-section makes Dictionary.Add throw, which aborts construction.
                var subSection = Registry.Registry.GetSectionEntries(value);

                var dictionary = new Dictionary<string, string>();

                if (subSection != null)
                {
                    foreach (var subEntry in subSection)
                    {
                        dictionary.Add(subEntry.Key, subEntry.Value);
                    }
                    TranslationEntries.Add(key, dictionary);
                }
            }
        }

        public string Translate(string s)
        {
            return Translate(s, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        public string Translate(string s, System.Globalization.CultureInfo culture)
        {
            // The key is the two-letter code, for example "de" for the culture de-DE; lookups are
            // case-sensitive.
            if (!TranslationEntries.ContainsKey(culture.TwoLetterISOLanguageName))
            {
                return s;
            }

            var entryForColumn = TranslationEntries[culture.TwoLetterISOLanguageName];

            if (!entryForColumn.ContainsKey(s))
            {
                return s;
            }
            return entryForColumn[s];
        }
        #endregion
    }
}
