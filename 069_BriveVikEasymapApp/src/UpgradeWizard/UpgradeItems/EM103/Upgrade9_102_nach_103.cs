/*
 * Moves a document from 10.3.1 to 10.3.2 by giving generic data bindings specialised binding
 * types. UpgradeXMLDoc builds one XPathNavigator over the document and passes it through nine
 * steps in turn. Each step calls UpgradeHelper.ReplaceBinding with the old binding type, the new
 * type, an XPath condition on the binding's attributes and an optional handler. The lupe, scale,
 * table and report steps first iterate those nodes and build the condition from each node's Name,
 * so only bindings tied to that node are retyped. UpdateBausteinAnalyseBinding passes
 * FindAnalyseForBerechnung as its handler, which points BindFrom at the element enclosing a nested
 * analysis.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Analysen.Bindings;
using BriveVik.Easymap.App.Reporting.DataBindings;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM103
{
	/// <summary>
	/// XML-Dokument von 10.3.1 auf 10.3.2 hochstufen
	/// </summary>
	internal class Upgrade9_102_nach_103 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public Upgrade9_102_nach_103():base(new Version(9,0,0), new Version(10,3,1), new Version(10,3,2))
		{
		}
		
		/// <summary>
		/// Das Upgrade eines XML-Dokumentes
		/// </summary>
		/// <param name="wnd">
		/// Das Fensterhandle. Dieses wird bei Upgrade 5.6 auf 5.7 zur Erzeugung der Layer gebraucht 
		/// </param>
		/// <param name="doc">
		/// Das Dokument
		/// </param>
		/// <returns></returns>
		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
		{
			// All XPath paths in the steps start at /EMDocument, so every step can reuse this one
			// navigator no matter where a previous step left its own iterators.
			XPathNavigator nav = doc.CreateNavigator();
			UpdateLupeBinding(nav);
			UpdateBaseMapLegendBinding(nav);
			UpdateAnalysisLegendBinding(nav);
			UpdateHiddenAreatextAnalysisBinding(nav);
			UpdateScaleBinding(nav);
			UpdateTableElementBinding(nav);
			UpdateReportBindings(nav);
			UpdateBasisDatenViewLöschweitergabe(nav);
			UpdateBausteinAnalyseBinding(nav);
			return UpgradeResult.UpgradeOK;
		}

		private void UpdateLupeBinding(XPathNavigator nav)
		{
			// Master bindings are told apart by the node they point to. Only bindings whose BindTo
			// equals the Name of an EMLupe become LupeBinding, and UpdateScaleBinding does the
			// same for EMScale nodes. ReplaceBinding is called once per lupe, so a document
			// without lupes is not changed here.
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMLupe, BriveVik.Easymap.Controls']";
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				string name = iter.Current.GetAttribute("Name", "");
				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceToBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.DataBinding.WindowlessComponents.LupeBinding, BriveVik.Easymap.App",
					string.Format("@BindTo={0} and @BindToProp='Master'", UpgradeHelper.Literal(name)), null);
			}
		}

		private void UpdateBaseMapLegendBinding(XPathNavigator nav)
		{
			// Legend-root and geographic-area bindings of the generic force-to type both get
			// BaseMapLegendBinding. The two calls differ only in the BindToProp they match.
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceToBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.DataBinding.WindowlessComponents.BaseMapLegendBinding, BriveVik.Easymap.App",
				string.Format("@BindToProp='LegendRoot'"), null);
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceToBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.DataBinding.WindowlessComponents.BaseMapLegendBinding, BriveVik.Easymap.App",
				string.Format("@BindToProp='GeographicArea'"), null);
		}

		private void UpdateAnalysisLegendBinding(XPathNavigator nav)
		{
			// Only force-from bindings that go from an Analyse property to the __null property are
			// matched. BindingSwitchFromToHandler is passed as the handler, as the 10.2.2 step
			// does for its base table bindings.
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.DataBinding.WindowlessComponents.LegendBinding, BriveVik.Easymap.App",
				string.Format("@BindToProp='__null' and @BindFromProp='Analyse'"), UpgradeHelper.BindingSwitchFromToHandler);
		}

		private void UpdateHiddenAreatextAnalysisBinding(XPathNavigator nav)
		{
			// Dependent bindings are retyped only when they go from Layer to AreatextAnalysis;
			// other dependent bindings keep their type.
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericDependentBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.Analysen.Bindings.HiddenAreatextAnalysisBinding, BriveVik.Easymap.App",
				string.Format("@BindFromProp='Layer' and @BindToProp='AreatextAnalysis'"), null);
		}

		private void UpdateScaleBinding(XPathNavigator nav)
		{
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMScale, BriveVik.Easymap.Controls']";
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				string name = iter.Current.GetAttribute("Name", "");
				// As with lupes, the condition pairs this scale's Name with BindToProp Master.
				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceToBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.DataBinding.WindowlessComponents.ScaleBinding, BriveVik.Easymap.App",
					string.Format("@BindTo={0} and @BindToProp='Master'", UpgradeHelper.Literal(name)), null);
			}
		}

		private void UpdateTableElementBinding(XPathNavigator nav)
		{
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMTableElement, BriveVik.Easymap.Controls']";
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				string name = iter.Current.GetAttribute("Name", "");
				// Table elements are matched on OriginalDataSource instead of Master.
				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceToBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.DataBinding.WindowlessComponents.TableElementDataSourceBinding, BriveVik.Easymap.App",
					string.Format("@BindTo={0} and @BindToProp='OriginalDataSource'", UpgradeHelper.Literal(name)), null);
			}
		}

		private void UpdateReportBindings(XPathNavigator nav)
		{
			// Reports sit under ReportsManager and are the source side of their bindings, so the
			// conditions compare BindFrom, not BindTo, with the report's Name. Each report gets up
			// to four calls: the Master, IterationArea and ControllingLayer object-reference
			// bindings each get their own report binding type, and the free variant bound to
			// DataSource becomes ReportDataSourceBinding.
			string xp = "/EMDocument/ReportsManager/Items//*[@Type='BriveVik.Easymap.App.Reporting.EMSimpleReport, BriveVik.Easymap.App']";
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				string name = iter.Current.GetAttribute("Name", "");

				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.ObjectReferencePropertyBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.Reporting.DataBindings.ReportMasterBinding, BriveVik.Easymap.App",
					string.Format("@BindFrom={0} and @BindFromProp='Master'", UpgradeHelper.Literal(name)), null);

				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.ObjectReferencePropertyBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.Reporting.DataBindings.ReportIterationAreaBinding, BriveVik.Easymap.App",
					string.Format("@BindFrom={0} and @BindFromProp='IterationArea'", UpgradeHelper.Literal(name)), null);

				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.ObjectReferencePropertyBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.Reporting.DataBindings.ReportControllingLayerBinding, BriveVik.Easymap.App",
					string.Format("@BindFrom={0} and @BindFromProp='ControllingLayer'", UpgradeHelper.Literal(name)), null);

				// hier ist ReportDataSourceBinding eine Free- man beachte das "Free-", die Klasse ReportDataSourceFreeBinding gibt es nicht
				UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.ObjectReferencePropertyFreeBinding, BriveVik.Easymap.App",
					"BriveVik.Easymap.App.Reporting.DataBindings.ReportDataSourceBinding, BriveVik.Easymap.App",
					string.Format("@BindFrom={0} and @BindFromProp='DataSource'", UpgradeHelper.Literal(name)), null);

			}
		}

		private void UpdateBasisDatenViewLöschweitergabe(XPathNavigator nav)
		{
			// The condition not(@BindFromProp) and not(@BindToProp) limits the change to
			// deletion-passing bindings that name no property on either side.
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.LoeschweitergabeBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.Aggregation.Bindings.BasisdatenViewLöschweitergabeBinding, BriveVik.Easymap.Aggregation", "not(@BindFromProp) and not(@BindToProp)", null);

		}

		/// <summary>
		/// This handler takes the name in the binding's BindFrom and looks for an element with that
		/// Name anywhere under AnalysisManager/Items. From the match it climbs two levels and
		/// writes the Name found there into BindFrom. Example: BindFrom 'A1' names an item inside
		/// the Items of a Berechnung named 'B', so BindFrom becomes 'B'. If nothing matches, the
		/// binding keeps its BindFrom.
		/// </summary>
		private void FindAnalyseForBerechnung(XPathNavigator current)
		{
			string name = current.GetAttribute("BindFrom", "");
			XPathNavigator sub = current.Clone();
			XPathNodeIterator subIter = sub.Select(string.Format("/EMDocument/AnalysisManager/Items//*[@Name={0}]", UpgradeHelper.Literal(name)));
			// Only the first match in document order is used.
			if (subIter.MoveNext())
			{
				XPathNavigator itm = subIter.Current;
				itm.MoveToParent(); // Items
				itm.MoveToParent(); // Berechnung
				string analyseName = itm.GetAttribute("Name", "");
				// MoveToParent after the write takes current from the attribute back to the
				// binding element it started on.
				current.MoveToAttribute("BindFrom", "");
				current.SetValue(analyseName);
				current.MoveToParent();
			}
		}

		private void UpdateBausteinAnalyseBinding(XPathNavigator nav)
		{
			// All four calls match generic force-from bindings whose BindToProp is __null, and
			// they differ only in BindFromProp. Struktur, Bausteine and DataSource get their own
			// Baustein binding types and have BindFrom redirected through
			// FindAnalyseForBerechnung. The Berechnung binding goes through the last call, which
			// has no handler.
			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors.BausteinAnalyseStrukturBinding, BriveVik.Easymap.Aggregation",
				"@BindFromProp='Struktur' and @BindToProp='__null'", FindAnalyseForBerechnung);

			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors.BausteinAnalyseBausteinBinding, BriveVik.Easymap.Aggregation",
				"@BindFromProp='Bausteine' and @BindToProp='__null'", FindAnalyseForBerechnung);

			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.Aggregation.AggregationAnalysis.BindingDescriptors.BausteinAnalyseDataSourceBinding, BriveVik.Easymap.Aggregation",
				"@BindFromProp='DataSource' and @BindToProp='__null'", FindAnalyseForBerechnung);

			UpgradeHelper.ReplaceBinding(nav, "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App",
				"", "@BindFromProp='Berechnung' and @BindToProp='__null'", null);
		}

	}
}
