/*
 * Mutable holder for one translation: the key text, its translated form and the language it
 * belongs to, all settable after construction.
 */
namespace BriveVik.Common.Configuration
{
    public class TranslationEntry
    {
        #region Constructors

        public TranslationEntry(string key, string translation, string language)
        {
            Key = key;
            Translation = translation;
            Language = language;
        }
        #endregion

        #region Properties

        public string Key { get; set; }

        public string Translation { get; set; }

        public string Language { get; set; }

        #endregion
    }
}
