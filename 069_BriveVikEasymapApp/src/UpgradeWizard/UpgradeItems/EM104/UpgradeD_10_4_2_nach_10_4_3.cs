/*
 * Moves a document from 10.4.2 to 10.4.3 by pointing five known tile URL templates of user-defined
 * Mercator raster layers at a new tile service. The values matched are exactly the templates
 * written by the 10.3.7, 10.3.8 and 10.4.2 steps. Each layer whose template is rewritten also gets
 * PredefinedService set to the new template. Layers with other templates, or without one, are not
 * changed.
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

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM104
{
	/// <summary>
	/// XML-Dokument von 10.4.2 auf 10.4.3 hochstufen
	/// </summary>
	internal class UpgradeD_10_4_2_nach_10_4_3 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UpgradeD_10_4_2_nach_10_4_3() : base(new Version(9, 0, 0), new Version(10, 4, 2), new Version(10, 4, 3))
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
			while(iter.MoveNext())
			{
				string formatString = iter.Current.GetAttribute("FormatString", "");
				if (!string.IsNullOrEmpty(formatString))
				{
					string ns = formatString;
					// Only exact matches are replaced, and the new templates have no .png suffix.
					// In the two keyed templates, [Key] leaves the path segment and comes back as
					// a key query parameter after [X]. For example, the keyed grey template ends
					// in [Z]/[Y]/[X]?key=[Key].
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde.light/tile/1.0.0/webatlasde_light/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://tiles.mapservice.example/WebAtlasDE.light/[Z]/[Y]/[X]";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde.light_grau/tile/1.0.0/webatlasde.light_grau/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://tiles.mapservice.example/WebAtlasDE.light.graustufen/[Z]/[Y]/[X]";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde__[Key]/tile/1.0.0/webatlasde/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://tiles.mapservice.example/WebAtlasDE/[Z]/[Y]/[X]?key=[Key]";
					}
					if (formatString == "http://sg.geodatenzentrum.de/wmts_webatlasde_grau__[Key]/tile/1.0.0/webatlasde_grau/default/default028mm/[Z]/[Y]/[X].png")
					{
						ns = "http://tiles.mapservice.example/WebAtlasDE.graustufen/[Z]/[Y]/[X]?key=[Key]";
					}
					if (formatString == "http://maps.wien.gv.at/basemap/geolandbasemap/normal/google3857/[Z]/[Y]/[X].png")
					{
						ns = "http://tiles.mapservice.example/BasemapAT/[Z]/[Y]/[X]";
					}

					if (ns != formatString)
					{
						iter.Current.MoveToAttribute("FormatString", "");
						iter.Current.SetValue(ns);
						iter.Current.MoveToParent();

						// An existing PredefinedService, empty or not, is overwritten; a missing
						// one goes through CreateAttribute.
						if (iter.Current.Clone().MoveToAttribute("PredefinedService", ""))
						{
							// The probe runs on a clone, so iter.Current stays on the layer
							// element whatever the result. This second move is made only after the
							// attribute is known to exist.
							iter.Current.MoveToAttribute("PredefinedService", "");
							iter.Current.SetValue(ns);
							iter.Current.MoveToParent();
						}
						else
						{
							// CreateAttribute is called on the layer element, which MoveToParent
							// above has made current again.
							iter.Current.CreateAttribute(null, "PredefinedService", "", ns);
						}
					}
				}
			}
		}
		
	}
}
