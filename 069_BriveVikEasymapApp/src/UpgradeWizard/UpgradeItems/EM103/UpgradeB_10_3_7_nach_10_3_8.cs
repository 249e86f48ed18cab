/*
 * Moves a document from 10.3.7 to 10.3.8 by rewriting the tile URL templates of user-defined
 * Mercator raster layers. Each EMUserDefinedMercatorRasterLayer under NodeManager/Items whose
 * FormatString equals one of four known templates gets the matching new template. Any other value,
 * including a template the user wrote, is kept.
 */
#region Using directives
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

#endregion

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM103
{
	/// <summary>
	/// XML-Dokument von 10.3.7 auf 10.3.8 hochstufen
	/// </summary>
	internal class UpgradeB_10_3_7_nach_10_3_8 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UpgradeB_10_3_7_nach_10_3_8() : base(new Version(9, 0, 0), new Version(10, 3, 7), new Version(10, 3, 8))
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
			XPathNavigator nav = doc.CreateNavigator();
			UpdatePredefinedInternetkarteProvider(nav);
			return UpgradeResult.UpgradeOK;
		}

		/// <summary>
		/// Die FormatString einer EMUserDefinedMercatorRasterLayer auf die neuen Urls ändern
		/// </summary>
		/// <param name="nav"></param>
		private void UpdatePredefinedInternetkarteProvider(XPathNavigator nav)
		{
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMUserDefinedMercatorRasterLayer, BriveVik.Easymap.Controls']";
			XPathNodeIterator iter = nav.Select(xp);
			while (iter.MoveNext())
			{
				// GetAttribute returns an empty string when FormatString is missing, so layers
				// without a template are skipped by the next check.
				string formatString = iter.Current.GetAttribute("FormatString", "");
				if (!string.IsNullOrEmpty(formatString))
				{
					string ns = formatString;
					// Each test compares the original formatString, not ns, and the four templates
					// all differ, so at most one replacement can apply. In each of them only the
					// layer segment after tile/1.0.0 changes, from Webatlas_v2 to a name for the
					// style (light, light grey, keyed, keyed grey). The [Z]/[Y]/[X] and [Key]
					// placeholders stay as they are.
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde.light/tile/1.0.0/Webatlas_v2/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://sg.geodatenzentrum.de/wmts_webatlasde.light/tile/1.0.0/webatlasde_light/default/default028mm/[Z]/[Y]/[X].png";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde.light_grau/tile/1.0.0/Webatlas_v2/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://sg.geodatenzentrum.de/wmts_webatlasde.light_grau/tile/1.0.0/webatlasde.light_grau/default/default028mm/[Z]/[Y]/[X].png";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde__[Key]/tile/1.0.0/Webatlas_v2/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://sg.geodatenzentrum.de/wmts_webatlasde__[Key]/tile/1.0.0/webatlasde/default/default028mm/[Z]/[Y]/[X].png";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde_grau__[Key]/tile/1.0.0/Webatlas_v2/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://sg.geodatenzentrum.de/wmts_webatlasde_grau__[Key]/tile/1.0.0/webatlasde_grau/default/default028mm/[Z]/[Y]/[X].png";
					}

					// The value is written only when it changed, so layers that match no template
					// are left as they are. MoveToParent then takes the iterator's current node
					// from the attribute back to the layer element.
					if (ns != formatString)
					{
						iter.Current.MoveToAttribute("FormatString", "");
						iter.Current.SetValue(ns);
						iter.Current.MoveToParent();
					}
				}
			}
		}
		
	}
}
