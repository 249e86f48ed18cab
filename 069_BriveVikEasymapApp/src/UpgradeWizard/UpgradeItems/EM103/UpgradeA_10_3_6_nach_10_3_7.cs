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
	/// XML-Dokument von 10.3.6 auf 10.3.7 hochstufen
	/// </summary>
	internal class UpgradeA_10_3_6_nach_10_3_7 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public UpgradeA_10_3_6_nach_10_3_7() : base(new Version(9, 0, 0), new Version(10, 3, 6), new Version(10, 3, 7))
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
		/// Die FormatString einer EMUserDefinedMercatorRasterLayer auf http: umstellen
		/// </summary>
		/// <param name="nav"></param>
		private void UpdatePredefinedInternetkarteProvider(XPathNavigator nav)
		{
			string xp = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMUserDefinedMercatorRasterLayer, BriveVik.Easymap.Controls']";
			XPathNodeIterator iter = nav.Select(xp);
			while (iter.MoveNext())
			{
				string formatString = iter.Current.GetAttribute("FormatString", "");
				if (!string.IsNullOrEmpty(formatString))
				{
					string ns = formatString;
					// Only the sg.geodatenzentrum.de host is moved from https to http; other https
					// URLs stay.
					if (formatString.StartsWith("https://sg.geodatenzentrum.de"))
					{
						ns = formatString.Replace("https://", "http://");
					}
					// The Vienna basemap switches from jpeg to png tiles; both checks read the
					// original value, so they never combine.
					if (formatString == "http://maps.wien.gv.at/basemap/geolandbasemap/normal/google3857/[Z]/[Y]/[X].jpeg")
					{
						ns = "http://maps.wien.gv.at/basemap/geolandbasemap/normal/google3857/[Z]/[Y]/[X].png";
					}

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
