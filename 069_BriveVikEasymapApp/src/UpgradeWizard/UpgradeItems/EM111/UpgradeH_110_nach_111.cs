/*
 * Rewrites stored type names and adds attributes so that a document fits the newer class layout.
 * UpgradeXMLDoc runs four passes over one navigator, in order. Decoration elements move to a new
 * assembly, and legacy calculated column types are mapped to their replacements. Several analysis
 * types are then merged into fewer general ones, and scale elements get an explicit setting. Each
 * pass only calls UpgradeHelper with fixed strings, and the order of calls matters inside
 * ConvertAnalysisTypes.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;

using BriveVik.Common.Xml;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM111
{
	internal class UpgradeH_110_nach_111 : XmlDocUpgradeItem
	{
	  public UpgradeH_110_nach_111()
			: base(new Version(9, 0, 0), new Version(11, 0, 999), new Version(11,1,0))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();

			ApplyChangedNamespaces(nav);
			ConvertLegacyCalculatedColumns(nav);
			ConvertAnalysisTypes(nav);
			CorrectScaleElementSettings(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void ApplyChangedNamespaces(XPathNavigator nav)
		{
			// FixedRect and FixedTextElement keep their class names but move to a new namespace
			// and assembly.
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.FixedRect, BriveVik.Maps.Analysis", "BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.FixedRect, BriveVik.WindowlessComponents.Special");
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.FixedTextElement, BriveVik.Maps.Analysis", "BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.FixedTextElement, BriveVik.WindowlessComponents.Special");
		}

		private void ConvertLegacyCalculatedColumns(XPathNavigator nav)
		{
			// Columns are passed to ChangeColumnType with the document root as path, so columns
			// under any manager are reached. This path ends in a slash, unlike the ChangeType
			// paths.
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.SubstringColumn, BriveVik.Easymap.App",
				"BriveVik.Data.Common.Columns.Substring.SubstringColumnBase, BriveVik.Data.Common");
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.ProjectingColumn, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.CalculatedData.LegacyColumns.FormerProjectionColumn, BriveVik.Easymap.App");
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.ForeignKeyLookupColumn, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.CalculatedData.EMReferenceColumn, BriveVik.Easymap.App");
			
			// The three geographic columns move from the app assembly to BriveVik.Maps.Analysis
			// and drop their EM prefix.
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.Geographic.EMLiegtInColumnGeocoded, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Data.CalculatedColumns.LiegtInColumnGeocoded, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.Geographic.EMAnzahlElementeInColumn, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Data.CalculatedColumns.AnzahlElementeInColumn, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeColumnType(nav, "/EMDocument/",
				"BriveVik.Easymap.App.CalculatedData.Geographic.EMRepresentativePointColumn, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Data.CalculatedColumns.RepresentativePointColumn, BriveVik.Maps.Analysis");
		}

		private void ConvertAnalysisTypes(XPathNavigator nav)
		{
			// Univariate and uniform symbol analyses both become Symbolanalyse, so after this step
			// the two old kinds share one stored type.
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.UnivariateSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Mapbased.Symbolanalyse, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.UniformeSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Mapbased.Symbolanalyse, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.UnivariateTextuelleSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Mapbased.TextuelleSymbolanalyse, BriveVik.Maps.Analysis");

			// The same merge is repeated for the record-based variants, plus the graph analysis.
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Recordbased.UnivariateSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Recordbased.Symbolanalyse, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Recordbased.UniformeSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Recordbased.Symbolanalyse, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Recordbased.UnivariateTextuelleSymbolanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Recordbased.TextuelleSymbolanalyse, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Recordbased.UnivariateGraphanalyse, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Recordbased.Graphanalyse, BriveVik.Maps.Analysis");

			// Univariat=true is appended while the node still has the old type. After the
			// ChangeType below, the old string would no longer match, so these two calls must stay
			// in this order.
			UpgradeHelper.AppendAttributeForType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.UnivariateLinienfaerbung, BriveVik.Maps.Analysis", "Univariat", "true");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.UnivariateLinienfaerbung, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Mapbased.EinfacheLinienfaerbung, BriveVik.Maps.Analysis");

			// The fixed-width and analysed-width variants both map to MultiFlaechenfarbung, which
			// is spelled without the e.
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", 
				"BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased.EMMultiFlaechenfaerbungFixedWidth, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", 
				"BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased.EMMultiFlaechenfaerbungAnalysedWidth, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung, BriveVik.Maps.Analysis");
			// A + in a type name marks a nested class. The nested property classes, both the old
			// one and the one already moved, become the top-level MultiFlaechenfarbungProperties.
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", 
				"BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased.EMMultiFlaechenfaerbungFixedWidth+EMMultiFlaechenfarbungFixedWidthProperties, BriveVik.Easymap.App",
				"BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbungProperties, BriveVik.Maps.Analysis");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager",
				"BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbung+MultiFlaechenfarbungProperties, BriveVik.Maps.Analysis",
				"BriveVik.Maps.Analysis.Mapbased.MultiFlaechenfarbungProperties, BriveVik.Maps.Analysis");
		}

		private void CorrectScaleElementSettings(XPathNavigator nav)
		{
			// EMScale nodes get UseAutomaticInnerBorders with the string value false.
			UpgradeHelper.AppendAttributeForType(nav, "/EMDocument/NodeManager",
				"BriveVik.Easymap.Controls.WindowlessComponents.EMScale, BriveVik.Easymap.Controls", "UseAutomaticInnerBorders", "false");
		}
	}
}
