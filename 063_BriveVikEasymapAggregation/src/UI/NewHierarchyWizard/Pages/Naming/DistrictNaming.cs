/*
 * Provides district naming help from an embedded XML resource: plural and singular forms, dative
 * plurals, name suggestions and auto-complete lists for text boxes. A single shared instance loads
 * the resource lazily on first use and keeps the document for later calls. It picks the variant
 * for the current UI language and falls back to the neutral one. Most lookups apply regular
 * expressions stored in the XML in document order and take the first match. FormatString is shared
 * state on that instance and shapes every full name placed in the auto-complete lists.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming
{
    public class DistrictNaming : ILayerNamingSupport
    {
        static DistrictNaming s_instance = new DistrictNaming();
        public static DistrictNaming Instance { get { return s_instance; } }

        private XmlDocument m_namings;
        private string m_formatString;
        
        private Stream GetXmlResourceStream(string cultureID)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // A culture code "de" gives "Districtnames_de.xml", and null or empty gives
            // "Districtnames.xml". The type argument scopes the lookup to DistrictNaming's
            // namespace.
            string resourceName = string.Format("Districtnames{0}.xml", string.IsNullOrEmpty(cultureID) ? "" : "_" + cultureID);
            return assembly.GetManifestResourceStream(typeof(DistrictNaming), resourceName);
        }
        private void LoadNamings()
        {
            // The document is loaded once and reused, so later calls return immediately.
            if (m_namings != null)
                return;

            var assembly = Assembly.GetExecutingAssembly();
            // Tries the resource for the current UI language first, and falls back to the neutral
            // resource when that language has none.
            var stream = GetXmlResourceStream(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
            if (stream == null)
                stream = GetXmlResourceStream(null);
            
            m_namings = new XmlDocument();
            using (stream)
                m_namings.Load(stream);
        }

        public string FormatString 
        { 
            get {return m_formatString; }
            set { m_formatString = value; }
        }

        /// <summary>
        /// With a format string, the attribute value is inserted at {0]: format "{0} (A)" and value
        /// "Regions" give "Regions (A)". Without one, the raw value is used.
        /// </summary>
        string NodeValueToName(XmlNode nd)
        {
            if (string.IsNullOrEmpty(FormatString))
                return nd.Value;
            return string.Format(FormatString, nd.Value);
        }

        public void SetSingAutoCompleteSource(TextBox tbEntityNameSingular)
        {
            LoadNamings();
            if (m_namings == null)
                return;
            // A text box that already has a custom source is left alone. The list is therefore
            // built only once per box, and a later FormatString change does not reach it.
            if (tbEntityNameSingular.AutoCompleteSource == AutoCompleteSource.CustomSource)
                return;

            AutoCompleteStringCollection scoll = new AutoCompleteStringCollection();
            
            foreach (XmlNode node in m_namings.SelectNodes("//districtnames/fullnames/fullname/@value"))
            {
                // Each formatted full name is mapped through the singular rules, and names that no
                // singular rule matches are left out of the suggestions.
                string singular = GetSingular(NodeValueToName(node));
                if (singular == null)
                    continue;

                scoll.Add(singular);
            }
            tbEntityNameSingular.AutoCompleteMode = AutoCompleteMode.Suggest;
            tbEntityNameSingular.AutoCompleteSource = AutoCompleteSource.CustomSource;
            tbEntityNameSingular.AutoCompleteCustomSource = scoll;
        }

        public void SetPlutAutoCompleteSource(TextBox textBox2)
        {
            LoadNamings();
            if (m_namings == null)
                return;
            if (textBox2.AutoCompleteSource == AutoCompleteSource.CustomSource)
                return;

            AutoCompleteStringCollection scoll = new AutoCompleteStringCollection();

            // Unlike the singular list, every formatted full name is offered as is.
            foreach (XmlNode node in m_namings.SelectNodes("//districtnames/fullnames/fullname/@value"))
            {
                scoll.Add(NodeValueToName(node));
            }
            textBox2.AutoCompleteMode = AutoCompleteMode.Suggest;
            textBox2.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBox2.AutoCompleteCustomSource = scoll;
        }

        
        public string GetKernel(string name)
        {
            // "District (2)" becomes "District" and "Area_12" becomes "Area". If only the number
            // would remain, as for "123", the replacement is empty and the input is returned
            // unchanged.
            Regex regex = new Regex(@"[\W_]*\(?[0-9]+\)?$"); // remove trailing non-word characters and digits
            string res = regex.Replace(name, string.Empty);
            if (!string.IsNullOrWhiteSpace(res))
                return res;
            return name;
        }


        public string GetPlural(string singular)
        {
            LoadNamings();

            // Rules are tried in document order, and only the first matching pattern applies. Null
            // means no rule matched.
            foreach (XmlNode node in m_namings.SelectNodes("//districtnames/plurals/plural"))
            {
                string sPattern = node.Attributes["pattern"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(singular))
                    return rgx.Replace(singular, node.Attributes["plural_replacement"].Value);
            }
            return null;
        }
        public string GetDativPlural(string plural)
        {
            if (plural == null)
                return null;

            LoadNamings();

            // Same first-match scheme as GetPlural, with two differences. A plural that no rule
            // matches is returned unchanged instead of null, and a null input returns null before
            // the resource is loaded.
            foreach (XmlNode node in m_namings.SelectNodes("//districtnames/dativ_plurals/dativ_plural"))
            {
                string sPattern = node.Attributes["pattern"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(plural))
                    return rgx.Replace(plural, node.Attributes["dativ_plural_replacement"].Value);
            }
            return plural;
        }
        public string GetGenitivPlural(string plural)
        {
            // The genitive plural is taken to be identical to the plural.
            return plural;
        }
        public string GetSingular(string singular)
        {
            LoadNamings();

            // The first matching singular rule wins, and its replacement string may refer to the
            // pattern's groups. No match gives null, which SetSingAutoCompleteSource uses to drop
            // an entry.
            foreach(XmlNode node in m_namings.SelectNodes("//districtnames/singulars/singular"))
            {
                string sPattern = node.Attributes["pattern"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(singular))
                    return rgx.Replace(singular, node.Attributes["replacement"].Value);
            }
            return null;
            
        }

        public bool LooksLikePlural(string word)
        {
            LoadNamings();
            // A word counts as plural if it matches any plural detection pattern, any full name
            // value read as a pattern, or any singular pattern. The detection and singular queries
            // search the whole document, not only under districtnames.
            foreach (XmlNode node in m_namings.SelectNodes("//plurals_detections/plurals_detection"))
            {
                string sPattern = node.Attributes["pattern"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(word))
                    return true;
            }
            foreach (XmlNode node in m_namings.SelectNodes("//districtnames/fullnames/fullname"))
            {
                string sPattern = node.Attributes["value"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(word))
                    return true;
            }
            foreach (XmlNode node in m_namings.SelectNodes("//singulars/singular"))
            {
                string sPattern = node.Attributes["pattern"].Value;
                Regex rgx = new Regex(sPattern);
                if (rgx.IsMatch(word))
                    return true;
            }
            
            return false;
        }

        public int MaxPluralSuggestionIndex 
        { 
            get
            {
                LoadNamings();
                // Starts at -1, so a resource without any defprior attribute yields -1. Each
                // defprior value must parse as an integer, otherwise int.Parse throws.
                int nMax = -1;
                foreach(XmlNode node in m_namings.SelectNodes("//districtnames/fullnames/fullname/@defprior"))
                    nMax = Math.Max(nMax, int.Parse(node.Value));
                return nMax;
            }
        }

        public string GetPluralSuggestion(int n)
        {
            LoadNamings();
            // Selects the first full name whose defprior equals n. An index with no such entry
            // returns null, so gaps between 0 and MaxPluralSuggestionIndex give null.
            string s = string.Format("//districtnames/fullnames/fullname[@defprior={0}]", n);
            XmlNode node = m_namings.SelectSingleNode(s);
            if (node == null)
                return null;
            return node.Attributes["value"].Value;
        }

        #region ILayerNamingSupport Members

        bool ILayerNamingSupport.SupportsSingularToPlural()
        {
            return true;
        }

        string ILayerNamingSupport.SingularToPlural(string singularName)
        {
            return GetPlural(singularName);
        }

        bool ILayerNamingSupport.SupportsPluralToSingular()
        {
            return true;
        }

        string ILayerNamingSupport.PluralToSingular(string singularName)
        {
            return GetSingular(singularName);
        }

        #endregion
    }
}
