/*
 * Upgrade step for saved document XML that rewrites type names stored under the node and analysis
 * managers to their new namespaces and assemblies. The step always reports success. It is
 * registered with three version numbers that are passed to the base upgrade item.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Easymap.App.Data;
using System.Xml.XPath;
using BriveVik.Common.Printing;
using BriveVik.Easymap.Controls.PropertyView;
using System.Drawing;
using BriveVik.Drawing;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems
{
	class UpgradeG_105_nach_111:XmlDocUpgradeItem
	{
		public UpgradeG_105_nach_111()
			: base(new Version(9, 0, 0), new Version(11, 0, 0), new Version(11, 0, 1))
		{
		}

		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, System.Xml.XmlDocument doc)
		{
			XPathNavigator navigator = doc.CreateNavigator();

            ApplyChangedNamespaces(navigator);
			// No rewrite outcome is checked here, so the result is always UpgradeOK.
			return UpgradeResult.UpgradeOK;
		}

		private void ApplyChangedNamespaces(XPathNavigator nav)
		{
			// Each call is scoped to one subtree and maps one full assembly-qualified name,
			// including any generic arguments, to its replacement.
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Common.Printing.DeviceIndependentPageSettings, BriveVik.Common", "BriveVik.Common.Printing.DeviceIndependentPageSettings, BriveVik.Common.Winforms");
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Easymap.Controls.Dialogs.PropertyDialog.PropertyView, BriveVik.Easymap.Controls", "BriveVik.Easymap.Controls.PropertyView.PropertyView, BriveVik.Easymap.Controls");
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Common.Collections.NotifyingCollection`1[[System.Drawing.Color, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Common", "BriveVik.Common.Collections.NotifyingCollection`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Common");

			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", "BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Classify", "BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Classify");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", "BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Classify", "BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Classify");
		}
	}
}
