/*
 * Debug-only upgrade step tied to version 12.3.0 that does nothing unless
 * GlobalConfig.DebugFeatures is set. It renames more type names under NodeManager, then repairs
 * logical layer connection strings that begin with DSN=URL by unpacking the nested DSN value and
 * moving URL into DSN. Finally it adds explicit Type attributes to inner view items that lack one.
 * The three steps share one navigator and edit the document in place, in that order.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Collections.Generic;

using BriveVik.Common;
using BriveVik.Common.Strings;
using BriveVik.Projection;
using BriveVik.Data.Common.Views;

using BriveVik.Easymap.App.UpgradeWizard;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM123
{
    class Upgrade_123_0_dev : XmlDocUpgradeItem
    {
        #region Konstruktor
        public Upgrade_123_0_dev() :
            base(new Version(9, 0, 0), new Version(12, 3, 0), new Version(12, 3, 0)) { }
        #endregion

        #region UpgradeXMLDoc
        protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
        {
            // Without debug features the document is left unchanged but is still reported as
            // UpgradeOK.
            if (!GlobalConfig.DebugFeatures)
            {
                return UpgradeResult.UpgradeOK;
            }

            XPathNavigator nav = doc.CreateNavigator();

            ChangeNamespaces(nav);

            ChangeMisencodedMapApiConnection(nav);

            SetNonserializedTypeAttributes(nav);

            return UpgradeResult.UpgradeOK;
        }
        #endregion

        #region ChangeNamespaces
        private void ChangeNamespaces(XPathNavigator nav)
        {
            // The dead polyline layer is renamed from both assembly spellings, SHP and Shp, and
            // both results use the SHP spelling.
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Providers.SHP.Layer.DeadPolylineLayer, BriveVik.Maps.Providers.SHP", "BriveVik.Maps.Providers.SHP.Layer.Special.DeadPolylineLayer, BriveVik.Maps.Providers.SHP");
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Providers.SHP.Layer.DeadPolylineLayer, BriveVik.Maps.Providers.Shp", "BriveVik.Maps.Providers.SHP.Layer.Special.DeadPolylineLayer, BriveVik.Maps.Providers.SHP");

            // The four Sld-prefixed option templates lose the prefix and move into the
            // OptionTemplates namespace.
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.SldArealLabelPlacementOptionsTemplate, BriveVik.Maps.Layout", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.ArealLabelPlacementOptionsTemplate, BriveVik.Maps.Layout");
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.SldElementSelectionOptionsTemplate, BriveVik.Maps.Layout", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.ElementSelectionOptionsTemplate, BriveVik.Maps.Layout");
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.SldLinearLabelPlacementOptionsTemplate, BriveVik.Maps.Layout", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.LinearLabelPlacementOptionsTemplate, BriveVik.Maps.Layout");
            UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.SldPointLabelAutoplacementOptionsTemplate, BriveVik.Maps.Layout", "BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.OptionTemplates.PointLabelAutoplacementOptionsTemplate, BriveVik.Maps.Layout");
        }
        #endregion


        /// <summary>
        /// Scans every Logical_Layer under NodeManager and rewrites only connection strings that
        /// start with DSN=URL. A first DSN value is parsed as a connection string of its own, and
        /// its keys are copied into the outer arguments before DSN is removed. A URL entry, if
        /// present, then becomes the DSN value and URL is dropped, so URL=abc ends up as DSN=abc.
        /// </summary>
        private void ChangeMisencodedMapApiConnection(XPathNavigator nav)
        {
            // string.Format with no placeholders returns the path unchanged.
            string queryEMNodes = string.Format(@"/EMDocument/NodeManager/Items//Logical_Layer", "");
            XPathNodeIterator emNodesIterator = nav.Select(queryEMNodes);
            string connectionString;
            ArgumentDictionary arguments;
            string originalConnectionStringForDSN = null;
            string originalConnectionStringForURL = null;
            while (emNodesIterator.MoveNext())
            {
                connectionString = emNodesIterator.Current.GetAttribute("ConnectionString", "");
                // GetAttribute yields an empty string for a missing attribute, so layers without
                // ConnectionString fail the StartsWith test.
                if ((connectionString != null) && connectionString.StartsWith("DSN=URL"))
                {
                    // Clean wrong COnnectionstring like: DSN=URL;U... and DSN=URL;DSN=URL;U...
                    arguments = ConnectionStringParser.Parse(connectionString);
                    // The out variables live outside the loop but are overwritten by every
                    // TryGetFirstValue call, so no value carries over from one layer to the next.
                    if (ArgumentParser.TryGetFirstValue(arguments, "DSN", out originalConnectionStringForDSN, false))
                    {
                        ArgumentDictionary argumentForDSN = ConnectionStringParser.Parse(originalConnectionStringForDSN);
                        foreach (KeyValuePair<string, List<string>> pairDSN in argumentForDSN)
                        {
                            // Each key from the nested string is set on the outer arguments with
                            // its full list of values.
                            ArgumentParser.Set(arguments, pairDSN.Key, pairDSN.Value);
                        }

                        // DSN is removed after the merge, so a DSN key copied in from the nested
                        // string is removed as well.
                        arguments.Remove("DSN");
                    }

                    if (ArgumentParser.TryGetFirstValue(arguments, "URL", out originalConnectionStringForURL, false))
                    {
                        // Runs after DSN has been removed, so the URL value becomes the only DSN
                        // entry.
                        ArgumentParser.Set(arguments, "DSN", originalConnectionStringForURL);
                        arguments.Remove("URL");
                    }

                    // The attribute is rewritten only for layers that entered this branch; other
                    // layers are not touched.
                    ArgumentString newConnectionString = ConnectionStringParser.ToString(arguments);
                    UpgradeHelper.SetAttribute(emNodesIterator.Current, "ConnectionString", newConnectionString);
                }
            }
        }

        /// <summary>
        /// Finds InnerItem elements without a Type attribute below AggregateViewItem source items
        /// in the ViewManager and writes one, so each such element names an explicit view item
        /// type.
        /// </summary>
        private void SetNonserializedTypeAttributes(XPathNavigator nav)
        {
            string queryEMNodes = string.Format(@"/EMDocument/ViewManager/Items//SourceItem[@Type=""BriveVik.Data.Common.Views.AggregateViewItem, BriveVik.Data.Common""]/InnerItem[not(@Type)]");
            XPathNodeIterator emNodesIterator = nav.Select(queryEMNodes);
            while (emNodesIterator.MoveNext())
            {
                bool isJoinItem = emNodesIterator.Current.SelectSingleNode("LeftChild") != null;
                // The type is chosen by the LeftChild element check: JoinViewItem in one case,
                // SourceItem in the other.
                string type = (isJoinItem ? "BriveVik.Data.Common.Views.JoinViewItem, BriveVik.Data.Common" : "BriveVik.Data.Common.Views.SourceItem, BriveVik.Data.Common");
                // An empty prefix and namespace put Type in no namespace, which is the same
                // attribute the not(@Type) test looks for.
                emNodesIterator.Current.CreateAttribute("", "Type", "", type);
            }
        }

    }
}
