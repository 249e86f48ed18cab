/*
 * Moves a document's reports to the iteration-controller layout and rewrites report header macros.
 * UpgradeXMLDoc hands a navigator over the whole document to UpgradeReports, which makes three
 * passes over the same tree. First, each report item gets a new IterationController child that
 * takes over its extra attributes and its Gebietsfilter. Next, the MacroText of each
 * EMReportHeader node has its bracket macros turned into the {Report.X} form. Last, three stored
 * type names are passed to UpgradeHelper.ChangeType. UpgradeOK is returned whenever no exception
 * escapes.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.DataBindings;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;

using BriveVik.Common.IO;
using BriveVik.Common.Xml;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM105
{
	class UpgradeE_104_nach_105 : XmlDocUpgradeItem
	{

	  public UpgradeE_104_nach_105()
			: base(new Version(9, 0, 0), new Version(10, 4, 999), new Version(10, 5, 0))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();

			UpgradeReports(nav);


			return UpgradeResult.UpgradeOK;
		}

		/// <summary>
		/// Builds a brace macro. The doubled braces in the format string are literal, so ("Report",
		/// "CurrentKey") gives {Report.CurrentKey}.
		/// </summary>
		private static string GetSubMakro(string objekt, string property)
		{
			return String.Format("{{{0}.{1}}}", objekt, property);
		}

		#region Reports

		private void UpgradeReports(XPathNavigator nav)
		{
			string xp = "/EMDocument/ReportsManager/Items/*";
			XPathNodeIterator iter = nav.Select(xp);

			while (iter.MoveNext())
			{
				// The clone is taken before the report element is changed, so the attribute copy
				// below reads from its own navigator.
				XPathNavigator tmpNav = iter.Current.Clone();
				XPathNavigator gebFilterNav = iter.Current.SelectSingleNode("Gebietsfilter");

				// AppendChildElement leaves iter.Current on the report element, so the Type set
				// next is the report's own Type, not the new child's.
				iter.Current.AppendChildElement("", "IterationController", "", "");
				iter.Current.MoveToAttribute("Type", "");
				iter.Current.SetValue(XmlConvertDataType.ToString(typeof(EMReportComponent)));
				// Returns from the attribute to the report element, so the SelectSingleNode below
				// and the iterator continue from there.
				iter.Current.MoveToParent();

				XPathNavigator iterNav = iter.Current.SelectSingleNode("IterationController");
				if (iterNav == null)
					throw new XmlException("Child wurde nicht angelegt");

				string iterType = XmlConvertDataType.ToString(typeof(EMInseldarstellungIterationController));

				// Hier kommt der Typ rein
				iterNav.CreateAttribute("", "Type", "", iterType);
				tmpNav.MoveToFirstAttribute();
				// Attributes named Type, Name or Caption stay only on the report; the other
				// attributes this loop reaches are added to the controller.
				while (tmpNav.MoveToNextAttribute())
				{
					if (tmpNav.Name != "Type" && tmpNav.Name != "Name" && tmpNav.Name != "Caption")
						iterNav.CreateAttribute("", tmpNav.Name, "", tmpNav.Value);
				}

				if (gebFilterNav != null)
				{
					// AppendChild puts a copy of Gebietsfilter under the controller, and
					// DeleteSelf then removes the original from the report.
					iterNav.AppendChild(gebFilterNav);
					// Da hier ein iterator draufsteht, müsste man den vorher wegmoven, aber nachdem
					// in der While Schleife eh nur noch geprüft wird, ob es noch childelemente gibt
					// geht das auch so
					gebFilterNav.DeleteSelf();
				}
			}

			// Anpassen der Makros für das ReportHeader - WolinkControl
			string type = XmlConvertDataType.ToString(typeof(EMReportHeader));
			// The // step matches header nodes at any depth below Items.
			string xpath = string.Format("/EMDocument/NodeManager/Items//*[@Type='{0}']", type);

			iter = nav.Select(xpath);
			while (iter.MoveNext())
			{
				string macroText = iter.Current.GetAttribute("MacroText", "");

				if (!string.IsNullOrEmpty(macroText))
				{
					// Each call handles both [Old] and [Old;a;b]. The results use braces, so later
					// calls, which look for a bracket, never match them again.
					macroText = ReplaceMacro(macroText, "Gebietsebene", "Elementbezeichnung");
					macroText = ReplaceMacro(macroText, "Gebietsnummer", "AktuelleNummer");
					macroText = ReplaceMacro(macroText, "Gebietsname", "AktuellerName");
					macroText = ReplaceMacro(macroText, "Arealayer", "EntityName");
					macroText = ReplaceMacro(macroText, "AreaID", "CurrentKey");
					macroText = ReplaceMacro(macroText, "AreaName", "CurrentName");
					macroText = ReplaceMacro(macroText, "EntityNameSing", "EntityName");
					macroText = ReplaceMacro(macroText, "Key", "CurrentKey");
					macroText = ReplaceMacro(macroText, "Name", "CurrentName");

					// The rewritten text is read from MacroText and stored back in MacroText.
					iter.Current.MoveToAttribute("MacroText", "");
					iter.Current.SetValue(macroText);
					iter.Current.MoveToParent();
				}
			}

			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.Easymap.App.Reporting.WindowlessComponents.EMSimpleReportWC, BriveVik.Easymap.App", "BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent, BriveVik.Easymap.App");

			UpgradeHelper.ChangeType(nav, "/EMDocument/ControlUIManager", "BriveVik.Easymap.App.Reporting.ControlUI.EMSimpleReportWCControlUI, BriveVik.Easymap.App", "BriveVik.Easymap.App.Reporting.ControlUI.EMReportWindowlessComponentControlUI, BriveVik.Easymap.App");
			UpgradeHelper.ChangeType(nav, "/EMDocument/ControlUIManager", "BriveVik.Easymap.App.Reporting.ControlUI.EMSimpleReportControlUI, BriveVik.Easymap.App", "BriveVik.Easymap.App.Reporting.ControlUI.EMReportComponentControlUI, BriveVik.Easymap.App");
		}

		private static string ReplaceMacro(string macroText, string macroOldName, string newMacroName)
		{
			string reportComponentName = "Report";
			string old = "[" + macroOldName + "]";
			string n_ew = GetSubMakro(reportComponentName, newMacroName);

			macroText = macroText.Replace(old, n_ew);

			// Matches the macro with two semicolon-separated fields of word characters or spaces,
			// e.g. [Gebietsname;x;y] becomes {Report.AktuellerName}; plain [Gebietsname] was
			// handled by Replace above.
			string regEx = @"\[" + macroOldName + @";[\w\s]*;[\w\s]*\]";
			macroText = Regex.Replace(macroText, regEx, n_ew);

			return macroText;
		}

		#endregion

	}
}
