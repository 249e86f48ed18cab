/*
 * A singleton that loads a translation table from the embedded GeoLevelTranslation.xml once, when
 * Instance is first created. It translates text by replacing every source string with its
 * translation for the target language. The one-argument overload returns the input unchanged when
 * the UI language is German; file filters and whole-string matching are not used here.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System.Globalization;
using BriveVik.Maps.Providers.Properties;
using Resources = BriveVik.Maps.Providers.Properties.Resources;

namespace BriveVik.Maps.Providers.Browsing
{
    public sealed class LocalizedGeoLevelEntry
    {
        public static LocalizedGeoLevelEntry Instance { get; } = new LocalizedGeoLevelEntry();

        private Dictionary<String, TranslationEntry> _translationEntries;
        private LocalizedGeoLevelEntry() 
        {
            InitTranslationEntries();
        }

        private void InitTranslationEntries()
        {
            Dictionary<String, TranslationEntry> translationEntries = new Dictionary<string, TranslationEntry>();
            
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream res = assembly.GetManifestResourceStream(typeof(Resources), "GeoLevelTranslation.xml");

                // Zuerst mal die eingebaute XML laden
                using (StreamReader fs = new StreamReader(res, true))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fs);
                    TranslationEntry.InitFromXml(doc, translationEntries);
                }
            }
            finally
            {
                // The finally stores whatever was read before an exception, but the exception
                // still leaves the constructor, so Instance cannot be created.
                _translationEntries = translationEntries;
            }
        }

        public string TranslateGeoLevelEntry(string defaultEntry)
        {
            // Only this overload returns early for "de"; calling the two-argument overload with
            // "de" still applies any "de" translations.
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                return defaultEntry;
            return TranslateGeoLevelEntry(defaultEntry, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        public string TranslateGeoLevelEntry(string defaultEntry, string language)
        {
            string ret = defaultEntry;
            // Each replacement works on the result of the previous one, and string.Replace is
            // case-sensitive; a null defaultEntry throws once any entry has a translation for the
            // language.
            foreach (TranslationEntry te in _translationEntries.Values)
            {
                string translated = null;
                if (te.Translations.TryGetValue(language, out translated))
                    ret = ret.Replace(te.Source, translated);
            }

            return ret;
        }
    }
}
