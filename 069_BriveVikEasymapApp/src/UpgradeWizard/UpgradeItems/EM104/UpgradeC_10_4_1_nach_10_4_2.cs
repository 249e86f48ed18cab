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
	/// XML-Dokument von 10.4.1 auf 10.4.2 hochstufen
	/// </summary>
	internal class UpgradeC_10_4_1_nach_10_4_2 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UpgradeC_10_4_1_nach_10_4_2() : base(new Version(9, 0, 0), new Version(10, 4, 1), new Version(10, 4, 2))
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
			UpdateCoordinatesPerMeterForMissingProj(nav);
			UpdatePredefinedInternetkarteProvider(nav);
			return UpgradeResult.UpgradeOK;
		}

		/// <summary>
		/// Coordinates per Meter anpassen, wenn keine Proj-Einstellungen vorhanden sind. Dies dient dem Erreichen von ähnlichen Maßstäben wie im EM 10.4.1
		/// </summary>
		/// <param name="nav"></param>
		private void UpdateCoordinatesPerMeterForMissingProj(XPathNavigator nav)
		{
			// Only geographic areas with exactly 9E-05 and no Proj4 settings are matched; the
			// attribute text must match literally, so 0.00009 would not be hit.
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicArea, BriveVik.Easymap.Controls' and @CoordinatesPerMeter='9E-05' and @Proj4Settings='[null]']";
			XPathNodeIterator iter = nav.Select(xp);
			while(iter.MoveNext())
			{
				iter.Current.MoveToAttribute("CoordinatesPerMeter", "");
				// One tenth of the previous value, 9E-05 to 9E-06, so scales look like those in
				// 10.4.1.
				iter.Current.SetValue("9E-06");
				iter.Current.MoveToParent();
			}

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
				// Layers with no or empty FormatString are left alone.
				if (!string.IsNullOrEmpty(formatString))
				{
					string ns = formatString;
					// Exact comparisons only; a URL differing in case or scheme is not rewritten.
					// The four cases are mutually exclusive, so at most one applies.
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

					// The attribute is written only when a mapping matched, so unknown user URLs
					// stay untouched.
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
