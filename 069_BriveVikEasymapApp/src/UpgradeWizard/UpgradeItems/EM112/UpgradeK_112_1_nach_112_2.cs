/*
 * For single-class classifications marked NotDataBound, sets the size of the remainder class to
 * the size of the first class.
 */
using System.Xml.XPath;

using BriveVik.Classify;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM112
{
	internal class UpgradeK_112_1_nach_112_2 : XmlDocUpgradeItem
	{
		public UpgradeK_112_1_nach_112_2()
			: base(new System.Version(11, 1, 0), new System.Version(11, 2, 1), new System.Version(11, 2, 2))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, System.Xml.XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			UpgradeKlassfizierungSymbolgroesseRestklasse(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void UpgradeKlassfizierungSymbolgroesseRestklasse(XPathNavigator nav)
		{
			// 'NotDataBound=True;' kann auch als 'NotDataBound=True' enthalten sein, deswegen so wie hier oben
			// ansonsten kann es zu fehlern kommen, wenn z.B. noch weitere Optionen angehaengt sind
			string xPath = "/EMDocument/AnalysisManager/Items//*[@Type='BriveVik.Classify.Klassifizierung, BriveVik.Classify' and contains(@ExtendedProperties,'NotDataBound=True;') and @AnzKlassen='1']";
			XPathNodeIterator nodeIterator = nav.Select(xPath);
			// Only the first Klasse_0 child and the first Restklasse child are looked at.
			while (nodeIterator.MoveNext())
			{
				XPathNavigator tempNavigator = nodeIterator.Current;
				string klasse_0_size = string.Empty;
				XPathNodeIterator klasse_0_iterator = tempNavigator.Select("Klasse_0");
				if (klasse_0_iterator.MoveNext())
				{
					klasse_0_size = klasse_0_iterator.Current.GetAttribute("Size", "");
				}

				if (!string.IsNullOrEmpty(klasse_0_size))
				{
					XPathNodeIterator rest_klasse_iterator = tempNavigator.Select("Restklasse");
					if (rest_klasse_iterator.MoveNext())
					{
						string rest_klasse_size = rest_klasse_iterator.Current.GetAttribute("Size", "");
						// Size is written only when both values exist and differ. For example,
						// Klasse_0 Size 8 and Restklasse Size 5 leaves Restklasse at 8, while an
						// empty Restklasse size stays empty.
						if (!string.IsNullOrEmpty(rest_klasse_size) && (rest_klasse_size != klasse_0_size))
						{
							UpgradeHelper.SetAttribute(rest_klasse_iterator.Current, "Size", klasse_0_size);
						}
					}
				}
			}
		}
	}
}
