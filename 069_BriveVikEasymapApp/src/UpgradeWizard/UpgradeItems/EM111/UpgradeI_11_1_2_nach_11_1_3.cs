/*
 * Converts MultiChart fonts stored in points to World units and scales their Height by 4/3, so a
 * height of 12 becomes 16.
 */
using System;
using System.Xml.XPath;

using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM111
{
	internal class UpgradeI_11_1_2_nach_11_1_3 : XmlDocUpgradeItem
	{
		public UpgradeI_11_1_2_nach_11_1_3()
			: base(new Version(10, 5, 0), new Version(11, 1, 2), new Version(11, 1, 3))
		{	}

		protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, System.Xml.XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			FixChartFontUnit(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void FixChartFontUnit(XPathNavigator nav)
		{
			string xpath = "//MultiChart/Font[@Unit='Point']";
			XPathNodeIterator nodeIter = nav.Select(xpath);

			while (nodeIter.MoveNext())
			{
				UpgradeHelper.SetAttribute(nodeIter.Current, "Unit", "World");

				// Height is optional; MoveToParent returns from the attribute to the font element.
				if (nodeIter.Current.MoveToAttribute("Height", ""))
				{
					float height = (float)nodeIter.Current.ValueAs(typeof(float));
					height *= 4.0F / 3;
					nodeIter.Current.SetValue(System.Xml.XmlConvert.ToString(height));
					nodeIter.Current.MoveToParent();
				}
			}
		}
	}
}
