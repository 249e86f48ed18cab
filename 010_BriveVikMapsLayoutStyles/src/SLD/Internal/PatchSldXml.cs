/*
 * Rewrites SLD 1.1.0 text by resolving localized name, title and abstract elements to one plain
 * string for the current thread culture's two-letter language. Text with nothing to resolve is
 * returned as given.
 */
using System;
using System.Linq;
using System.Xml;

namespace BriveVik.Maps.Layout.Styles.SLD.Internal
{
    internal static class PatchSldXml
    {
        /// <summary>
        /// XPath expressions using the se prefix registered below; each matching element may carry
        /// sld:Localized children.
        /// </summary>
        private static string[] pathsWithLocalizedStrings = {
            "//se:Name",
            "//se:Description/se:Title",
            "//se:Description/se:Abstract",
        };

        public static string Patch110(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            s = Patch110_I18NNodes(s);
            return s;
        }

        private static string Patch110_I18NNodes(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // The result depends on CurrentCulture, so the same input can patch differently per
            // thread.
            string lang = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;

            var doc = new XmlDocument();
            doc.LoadXml(s);

            var namespaceManager = new XmlNamespaceManager(doc.NameTable);
            namespaceManager.AddNamespace("sld", "http://www.opengis.net/sld");
            namespaceManager.AddNamespace("se", "http://www.opengis.net/se");

            var navigator = doc.CreateNavigator();

            bool hasChanged = false;
            foreach (string path in pathsWithLocalizedStrings)
            {
                var titleIt = navigator.Select(path, namespaceManager);
                while (titleIt.MoveNext())
                {
                    // The default is the element's own text before its first child element,
                    // HTML-decoded; a Localized child whose lang matches replaces it, the last
                    // match winning.
                    string s1 = System.Net.WebUtility.HtmlDecode(titleIt.Current.InnerXml.Split('<').FirstOrDefault());
                    var localizedTitleIt = titleIt.Current.Select($"sld:Localized[@lang='{lang}']", namespaceManager);
                    while (localizedTitleIt.MoveNext())
                    {
                        s1 = localizedTitleIt.Current.Value;
                    }
                    // Every Localized child is removed, matching or not, so only plain text
                    // remains.
                    var localizedTitleIt2 = titleIt.Current.Select($"sld:Localized", namespaceManager);
                    while (localizedTitleIt2.MoveNext())
                    {
                        localizedTitleIt2.Current.DeleteSelf();
                        hasChanged = true;
                    }
                    if (s1 != titleIt.Current.InnerXml)
                    {
                        titleIt.Current.SetValue(s1);
                    }
                }
            }

            // Only deleting a Localized node marks a change; otherwise the input string is
            // returned unchanged.
            if (!hasChanged)
            {
                return s;
            }
            return doc.OuterXml;
        }
    }
}
