/*
 * Corrects ControlUI entries that point at shape output layers but use the symbol-analysis
 * ControlUI type. The names of all EMShapeOutputLayer nodes under NodeManager are gathered first.
 * Then each EMSymbolAnalysisLayerControlUI whose ControlName is in that set gets the shape output
 * ControlUI type, so the collecting loop must run first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM120
{
	internal class UpgradeM_120_0_nach_120_1 : XmlDocUpgradeItem
	{

		public UpgradeM_120_0_nach_120_1()
			: base(new Version(9, 0, 0), new Version(12, 0, 0), new Version(12, 0, 1))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, System.Xml.XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			FixInvalidControlUITypesForShapeOutputLayers(nav);

			return UpgradeResult.UpgradeOK;
		}


		private void FixInvalidControlUITypesForShapeOutputLayers(XPathNavigator nav)
		{
			// Wir suchen nach allen Analyselayern, deren Datenquelle vom Typ EMShapeOutputLayer ist.
			string analysisLayerPath = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.App.Analysen.Layer.EMShapeOutputLayer, BriveVik.Easymap.App']";
			// The HashSet keeps each layer name once and lets the second loop check membership in
			// constant time.
			HashSet<String> shapeOutputLayerNames = new HashSet<String>();
			XPathNodeIterator analysisLayerIterator = nav.Select(analysisLayerPath);
			while (analysisLayerIterator.MoveNext())
			{
				shapeOutputLayerNames.Add(analysisLayerIterator.Current.GetAttribute("Name", ""));
			}

			// Überall wo diese Analyselayer referenziert werden, sollte die ControlUI stimmen.
			// Im Fehlerfall wird eine falsche ControlUI mit Typ EMSymbolAnalysisLayerControlUI referenziert.
			string analysisLayerControlUIPath = "/EMDocument/ControlUIManager/Items//*[@Type='BriveVik.Easymap.App.ControlUI.AnalyseLayer.EMSymbolAnalysisLayerControlUI, BriveVik.Easymap.App']";
			analysisLayerIterator = nav.Select(analysisLayerControlUIPath);
			while (analysisLayerIterator.MoveNext())
			{
				string controlName = analysisLayerIterator.Current.GetAttribute("ControlName", "");
				// Symbol-analysis ControlUIs that belong to other layers keep their type.
				if (shapeOutputLayerNames.Contains(controlName))
				{
					UpgradeHelper.ChangeAttributeValue(analysisLayerIterator.Current, "Type", "BriveVik.Easymap.App.ControlUI.AnalyseLayer.EMShapeOutputLayerControlUI, BriveVik.Easymap.App");
				}
			}
		}
	}
}
