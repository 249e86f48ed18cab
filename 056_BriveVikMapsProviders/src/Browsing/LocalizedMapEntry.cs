/*
 * TranslationEntry reads <translation> elements into a source text, per-language translations,
 * optional file-name filters and a whole-string flag. LocalizedMapEntry is a singleton that first
 * loads the embedded MapfileLocalization.xml. It then loads a file of the same name in the
 * application startup folder, if one exists, whose entries replace built-in ones with the same
 * source. TranslateMapEntry applies every matching entry in turn to the text.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using BriveVik.Common;
using BriveVik.Common.Logging;
using System.Globalization;
using BriveVik.Maps.Providers.Properties;
using Resources = BriveVik.Maps.Providers.Properties.Resources;

namespace BriveVik.Maps.Providers.Browsing
{
    internal class TranslationEntry
    {
        public String Source;
        public Dictionary<String, String> Translations = new Dictionary<String, String>();
        /// <summary>
        /// Regular expressions matched against the lowercased map file name to decide whether the
        /// entry applies.
        /// </summary>
        public String NegativeFileFilter;
        public String PositiveFileFilter;
        public bool MatchWholeStringOnly;

        internal static void InitFromXml(XmlDocument doc, Dictionary<String, TranslationEntry> translationEntries)
        {
            XmlNodeList nodes = doc.SelectNodes("//translations/translation");
            foreach (XmlNode xn in nodes)
            {
                // Each entry has its own try block: a missing attribute, or a child node without
                // both lang_id and translated (a comment node, for example), traces the error and
                // skips only that entry.
                try
                {
                    TranslationEntry te = new TranslationEntry();
                    te.Source = xn.Attributes["source"].Value;
                    foreach (XmlNode xt in xn.ChildNodes)
                    {
                        String lang_id = xt.Attributes["lang_id"].Value;
                        String translated = xt.Attributes["translated"].Value;
                        te.Translations[lang_id] = translated;
                    }
                    XmlNode posFileFilter = xn.Attributes.GetNamedItem("positive_filefilter");
                    te.PositiveFileFilter = posFileFilter == null ? null : posFileFilter.Value;

                    XmlNode negFileFilter = xn.Attributes.GetNamedItem("negative_filefilter");
                    te.NegativeFileFilter = negFileFilter == null ? null : negFileFilter.Value;

                    XmlNode wholeMatch = xn.Attributes.GetNamedItem("match_whole_string_only");
                    // "True" in any letter case counts as true; a missing attribute or any other
                    // value means false.
                    te.MatchWholeStringOnly = wholeMatch != null && wholeMatch.Value.ToLower() == "true";

                    // Entries are keyed by source text, so a later entry with the same source
                    // replaces an earlier one; this is how the external file overrides the
                    // embedded table.
                    translationEntries[te.Source] = te;
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex);
                }
            }
        }
    }

    public sealed class LocalizedMapEntry
    {
        public static LocalizedMapEntry Instance { get; } = new LocalizedMapEntry();
        private Dictionary<String, TranslationEntry> _translationEntries;
        /// <summary>
        /// Field initializers run before the constructor body, so this path is set when
        /// InitTranslationEntries reads it.
        /// </summary>
        private string _filename = Path.Combine(BriveVik.Common.GlobalConfig.Application.StartupPath, "MapfileLocalization.xml");
        private LocalizedMapEntry() 
        {
            InitTranslationEntries();
        }

        private void InitTranslationEntries()
        {
            Dictionary<String, TranslationEntry> translationEntries = new Dictionary<string, TranslationEntry>();
            
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Stream res = assembly.GetManifestResourceStream(typeof(Resources), "MapfileLocalization.xml");
                
                // Zuerst mal die eingebaute XML laden
                using (StreamReader fs = new StreamReader(res, true))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(fs);
                    TranslationEntry.InitFromXml(doc, translationEntries);
                }

                if (File.Exists(_filename))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        doc.Load(_filename);
                    }
                    catch (Exception e)
                    {
                        TraceHelper.TraceError(e);
                        // The finally still stores the dictionary, so an external file that cannot
                        // be read leaves only the embedded translations active.
                        return;
                    }

                    TranslationEntry.InitFromXml(doc, translationEntries);
                }
            }
            finally
            {
                _translationEntries = translationEntries;
            }
        }

        public string TranslateMapEntry(string defaultEntry)
        {
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                return defaultEntry;
            return TranslateMapEntry(defaultEntry, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
        }

        public string TranslateMapEntry(string defaultEntry, string language)
        {
            // The three-argument overload has no "de" check, so it applies "de" translations if
            // any exist.
            if (language == "de")
                return defaultEntry;
            return TranslateMapEntry(defaultEntry, language, null);
        }

        public string TranslateMapEntry(string defaultEntry, string language, string mapFileName)
        {
            if (string.IsNullOrEmpty(defaultEntry))
                return defaultEntry;

            string ret = defaultEntry;

            if (language == null)
                language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            if (mapFileName != null)
                mapFileName = Path.GetFileName(mapFileName).ToLowerInvariant();

            foreach (TranslationEntry te in _translationEntries.Values)
            {
                // Filters are checked only when a map file name is given; with a null name every
                // entry can apply.
                if (mapFileName != null)
                {
                    bool skip = false;

                    // Result: with only a positive filter, skip unless it matches; with only a
                    // negative filter, skip if it matches; with both, skip when the negative
                    // matches and the positive does not.
                    if (string.IsNullOrEmpty(te.NegativeFileFilter) && !string.IsNullOrEmpty(te.PositiveFileFilter))
                        skip = true;

                    try
                    {
                        if (!string.IsNullOrEmpty(te.NegativeFileFilter))
                        {
                            Regex negativeRX = new Regex(te.NegativeFileFilter);
                            skip = negativeRX.IsMatch(mapFileName);
                        }

                        if (!string.IsNullOrEmpty(te.PositiveFileFilter))
                        {
                            Regex positiveRX = new Regex(te.PositiveFileFilter);
                            skip &= !positiveRX.IsMatch(mapFileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An invalid pattern leaves skip as it was before that pattern; a bad
                        // negative filter therefore leaves the entry applied, and its positive
                        // filter is not checked.
                        TraceHelper.TraceError(ex);
                    }

                    if (skip)
                        continue;
                }
                string translated = null;
                if (te.Translations.TryGetValue(language, out translated))
                {
                    // Whole-string entries replace the text only if the current text, after any
                    // earlier replacements, equals the source ignoring case; other entries replace
                    // each case-sensitive occurrence.
                    if (te.MatchWholeStringOnly)
                    {
                        if (ret.Equals(te.Source, StringComparison.InvariantCultureIgnoreCase))
                            ret = translated;
                    }
                    else
                    {
                        ret = ret.Replace(te.Source, translated);
                    }
                }
            }

            return ret;
        }
    }
}
