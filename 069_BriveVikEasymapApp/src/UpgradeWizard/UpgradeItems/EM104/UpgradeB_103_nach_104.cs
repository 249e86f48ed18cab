#region Using directives
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Xml;
#endregion

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM104
{
	/// <summary>
	/// XML-Dokument von 10.3.x auf 10.4.1 hochstufen
	/// </summary>
	internal class UpgradeB_103_nach_104 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UpgradeB_103_nach_104():base(new Version (9,0,0), new Version(10,3,999), new Version(10,04,1))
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
			// The type-name rewrite runs before the analysis type change; the two steps touch
			// different subtrees, so their order does not matter to each other.
			XPathNavigator nav = doc.CreateNavigator();
			UpdateAnalysisLegendHeaderType(nav);
			ChangeDatengebirgeTyp(nav);
			return UpgradeResult.UpgradeOK;
		}

		/// <summary>
		/// Legendenköpfe von analyse auf gridstruktur ändern
		/// </summary>
		/// <param name="nav">die dokumentstruktur</param>
		private void UpdateAnalysisLegendHeaderType(XPathNavigator nav)
		{
			// wurde im EM 10.01 eingefügt
			string xp = "/EMDocument/NodeManager/Items//*[@HdrCmpName]";
			// Each legend header names its text element through HdrCmpName; only elements below
			// that header with this name and the old TextElement type are retyped.
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				string cmpName = iter.Current.GetAttribute("HdrCmpName", "");
				// The name is inserted into the XPath expression as a quoted literal that may
				// contain apostrophes and quotation marks.
				string subXp = string.Format("Items//*[@Name={0} and @Type='{1}']", XPathLiteral(cmpName), "BriveVik.WindowlessComponents.Special.Predefined.Decoration.TextElement, BriveVik.WindowlessComponents.Special");
				XPathNodeIterator subIter = iter.Current.Select(subXp);
				while(subIter.MoveNext())
				{
					// Moving to the attribute and back to the element keeps the iterator's current
					// node on the element for the next MoveNext.
					subIter.Current.MoveToAttribute("Type", "");
					subIter.Current.SetValue("BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements.EMGridHeaderTextElement, BriveVik.Easymap.Controls");
					subIter.Current.MoveToParent();
				}
			}
		}

		/// <summary>
		/// Erzeugt ein XPath-Stringliteral für den übergebenen Wert
		/// </summary>
		private static string XPathLiteral(string value)
		{
			if(value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if(value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		/// <summary>
		/// Datengebirge auf Heatmap umstellen
		/// </summary>
		/// <param name="nav"></param>
		private void ChangeDatengebirgeTyp(XPathNavigator nav)
		{
			XPathNodeIterator iter = nav.Select("/EMDocument/AnalysisManager/Items//*[@Type='BriveVik.Maps.Analysis.Mapbased.Datengebirge, BriveVik.Maps.Analysis']");
			while(iter.MoveNext())
			{
				// Only elements that still carry a Type attribute are rewritten; the parent move
				// restores the element position.
				if(iter.Current.MoveToAttribute("Type", ""))
				{
					iter.Current.SetValue("BriveVik.Easymap.App.Analysen.EMAnalysen.Mapbased.HeatmapGebietsbezogen, BriveVik.Easymap.App");
					iter.Current.MoveToParent();
				}
			}
		}
	}
}
