using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.XPath;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM102
{
    using System;
    using System.Linq;
    using System.Xml;

    using BriveVik.Easymap.App.Analysen.Bindings;
    using BriveVik.Easymap.App.DataManager;

    /// <summary>
    /// Korrektur von Upgrade 7: Bindungen an Layer datenbasierter Analysen werden
    /// nachträglich in Analyse-Layer-Bindungen umgewandelt oder als gelöscht markiert.
    /// </summary>
    internal class Upgrade8_KorrekturVonUpdate7 : XmlDocUpgradeItem
    {
        /// <inheritdoc cref="Upgrade8_KorrekturVonUpdate7"/>
        public Upgrade8_KorrekturVonUpdate7()
            : base(
                new System.Version(9, 0, 0) /*m_DocVersionMin*/ ,
                new System.Version(10, 2, 7) /*m_DocVersionMax*/ ,
                new System.Version(10, 2, 8) /*m_DocVersionMaxUpgraded*/)
        {
        }

        /// <inheritdoc />
        protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
        {
            XPathNavigator nav = doc.CreateNavigator();

            UpdateNeueAnalyseDatenverwaltung(nav);

            return UpgradeResult.UpgradeOK;
        }

        /// <summary>
        /// Sammelt die Namen aller datenbasierten Analysen.
        /// </summary>
        /// <param name="nav">Zugriff auf XML Dokument.</param>
        /// <returns>Liste der Analysennamen.</returns>
        private HashSet<string> GetMapbasedAnalysisNames(XPathNavigator nav)
        {
            var mapbasedAnalysesNames = new HashSet<string>();
            // Analyses that carry GroupByColumnName count as data based; the HashSet drops
            // duplicate names.
            XPathNodeIterator iter = nav.Select("/EMDocument/AnalysisManager/Items//*[@GroupByColumnName]/@Name");
            while (iter.MoveNext())
            {
                mapbasedAnalysesNames.Add(iter.Current.Value);
            }

            return mapbasedAnalysesNames;
        }

        /// <summary>
        /// Erzeugt einen XPath-Literal für einen beliebigen Wert.
        /// </summary>
        /// <param name="value">Wert.</param>
        /// <returns>Literal für XPath-Ausdrücke.</returns>
        private static string ToXPathLiteral(string value)
        {
            // XPath 1.0 has no escape inside literals, so the quote kind is picked from the value.
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }

            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            // Holds both quote kinds, so single quotes are split out. For example a'b"c gives
            // concat('a',"'",'b"c').
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        /// <summary>
        /// Stellt Layer-Bindungen zu datenbasierten Analysen um. Fehlerhafte Bindungen werden als gelöscht markiert.
        /// Nach jeder Markierung beginnt die Suche neu.
        /// </summary>
        /// <param name="nav">Zugriff auf XML Dokument.</param>
        void UpdateNeueAnalyseDatenverwaltung(XPathNavigator nav)
        {
            // Aus den Bindungen zu den Layern der datenabhängigen
            // Analysen machen wir Bindungen zu den daraus resultierenden Analyse-Layern
            bool datenbasierteBindungenVorhanden = true;
            // Every change breaks off the loop and starts a new search, because the iterator must
            // not run on after the document changes. Each pass marks one binding, so the loop
            // ends.
            while (datenbasierteBindungenVorhanden)
            {
                datenbasierteBindungenVorhanden = false;
                // Collected again on each pass, although this loop never changes analyses.
                HashSet<string> mapbasedAnalysesNames = this.GetMapbasedAnalysisNames(nav);
                XPathNodeIterator iter = nav.Select("/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App' and @BindFromProp='Layer']");
                // Holds "true" even though the name says otherwise, so the "false" marks on later
                // lines also write "true".
                string strFalse = XmlConvert.ToString(true);
                while (iter.MoveNext())
                {
                    string inError = iter.Current.GetAttribute("InError", string.Empty);
                    bool deleted = (iter.Current.GetAttribute("Deleted", string.Empty) == "true");

                    // Gelöscht markierte Bindungen ignorieren
                    if (deleted)
                    {
                        // Bindings already marked "true" are skipped, so each pass moves on to
                        // unmarked ones.
                        continue;
                    }
                    
                    if (inError == "true")
                    {
                        // In Error markierte Bindung wird als gelöscht markiert.
                        if (string.IsNullOrEmpty(iter.Current.GetAttribute("Deleted", string.Empty)))
                        {
                            iter.Current.CreateAttribute(string.Empty, "Deleted", string.Empty, "true");
                        }
                        else
                        {
                            iter.Current.MoveToAttribute("Deleted", string.Empty);
                            iter.Current.SetValue("true");
                            iter.Current.MoveToParent();
                        }

                        // Das Dokument wurde geändert, daher beginnt die Suche neu.
                        datenbasierteBindungenVorhanden = true;
                        break;
                    }

                    // Compares with "true" as well, so this branch is only reached when Deleted is
                    // absent or holds another value.
                    bool newDependentBinding = object.Equals(iter.Current.GetAttribute("Deleted", string.Empty), strFalse);
                    if (!newDependentBinding)
                    {
                        // Ein Layer kommt aus bekannten Layeranalysen 
                        string bindFrom = iter.Current.GetAttribute("BindFrom", string.Empty);
                        if (mapbasedAnalysesNames.Contains(bindFrom))
                        {
                            // Gibt es noch keine AnalysisBaseLayerBinding zu dieser Analyse, wird die Bindung umgewandelt
                            string query = string.Format("/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.Analysen.Bindings.AnalysisBaseLayerBinding, BriveVik.Easymap.App' and @BindFrom={0}]", ToXPathLiteral(bindFrom));

                            // Only one AnalysisBaseLayerBinding per analysis is kept; further
                            // bindings to it are marked.
                            XPathNavigator existingBinding = nav.SelectSingleNode(query);
                            if (existingBinding == null)
                            {
                                // The Type is rewritten in place with no restart; later bindings
                                // to the same analysis now find this one and are marked.
                                iter.Current.MoveToAttribute("Type", string.Empty);
                                iter.Current.SetValue(BriveVik.Common.Xml.XmlConvertDataType.ToString(typeof(AnalysisBaseLayerBinding)));
                                iter.Current.MoveToParent();
                            }
                            else
                            {
                                // Sonst wird die Bindung als gelöscht markiert
                                if (string.IsNullOrEmpty(iter.Current.GetAttribute("Deleted", string.Empty)))
                                {
                                    iter.Current.CreateAttribute(string.Empty, "Deleted", string.Empty, strFalse);
                                }
                                else
                                {
                                    iter.Current.MoveToAttribute("Deleted", string.Empty);
                                    iter.Current.SetValue(strFalse);
                                    iter.Current.MoveToParent();
                                }

                                datenbasierteBindungenVorhanden = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
