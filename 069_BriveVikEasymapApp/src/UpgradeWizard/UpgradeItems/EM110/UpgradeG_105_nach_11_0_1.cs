/*
 * Rewrites stored type names whose classes changed assembly or namespace, under NodeManager and
 * AnalysisManager. All the work goes through UpgradeHelper.ChangeType calls with exact old and new
 * strings.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM110
{
	internal class UpgradeG_105_nach_11_0_1 : XmlDocUpgradeItem
	{
	  public UpgradeG_105_nach_11_0_1()
			: base(new Version(9, 0, 0), new Version(11, 0, 0), new Version(11, 0, 1))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, System.Xml.XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			
			ApplyChangedNamespaces(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void ApplyChangedNamespaces(XPathNavigator nav)
		{
			// Only the assembly part changes here, from BriveVik.Common to
			// BriveVik.Common.Winforms; the type name stays the same.
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Common.Printing.DeviceIndependentPageSettings, BriveVik.Common", "BriveVik.Common.Printing.DeviceIndependentPageSettings, BriveVik.Common.Winforms");
			// Here the namespace changes, while the assembly stays BriveVik.Easymap.Controls.
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Easymap.Controls.Dialogs.PropertyDialog.PropertyView, BriveVik.Easymap.Controls", "BriveVik.Easymap.Controls.PropertyView.PropertyView, BriveVik.Easymap.Controls");
			// The old type names have to match the stored strings character for character,
			// including the assembly version inside the generic argument, so each type is
			// renamed for both System.Drawing versions.
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Common.Collections.NotifyingCollection`1[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Common", "BriveVik.Common.Collections.NotifyingCollection`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Common");
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Common.Collections.NotifyingCollection`1[[System.Drawing.Color, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Common", "BriveVik.Common.Collections.NotifyingCollection`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Common");
			// The same pair of renames is applied to Stuetzpunkt under AnalysisManager. The new
			// generic argument carries no version, so both old strings end up in one form.
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", "BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Classify", "BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Classify");
			UpgradeHelper.ChangeType(nav, "/EMDocument/AnalysisManager", "BriveVik.Classify.Stuetzpunkt`1[[System.Drawing.Color, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a]], BriveVik.Classify", "BriveVik.Classify.Stuetzpunkt`1[[BriveVik.Drawing.Color, BriveVik.Drawing]], BriveVik.Classify");
		}
	}
}
