/*
 * Converts column-report iteration columns into expression columns and fills in defaults for
 * special number formats. UpgradeSpaltenReports follows each column report through its
 * ReportDataSourceBinding to the data source or view it binds to. There it finds the
 * EMIterationColumn named by the report's IterationController and rewrites that column's type,
 * expressions and property bag. A link missing anywhere along that chain leaves the column and
 * property bag untouched. UpgradeSonderformatSettings then, independently, sets the thousands
 * separator, decimal places and text suffix on EMZahlFormatSetting nodes whose special format type
 * lies beyond Produktlevel.
 */
using System;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;
using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.Common.IO;
using BriveVik.Common.Xml;

using BriveVik.Data;
using BriveVik.Data.FormatSettings;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM105
{
	class UpgradeF_10_5_1_nach_10_5_2 : XmlDocUpgradeItem
	{
		public UpgradeF_10_5_1_nach_10_5_2()
			: base(new Version(10, 5, 0), new Version(10, 5, 1), new Version(10, 5, 2))
		{ }

		protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			UpgradeSpaltenReports(nav);
			UpgradeSonderformatSettings(nav);

			return UpgradeResult.UpgradeOK;
		}

		private void UpgradeSpaltenReports(XPathNavigator nav)
		{
			// Alle Reportkomponenten, die vom Spaltenreport erben, haben als Type BriveVik.Easymap.App.Reporting.IterationController.EMColumnIterationController, BriveVik.Easymap.App

			string xp = "/EMDocument/ReportsManager/Items/*[IterationController[@Type='BriveVik.Easymap.App.Reporting.IterationController.EMColumnIterationController, BriveVik.Easymap.App']]";
			// Only reports whose IterationController has the column controller type are selected;
			// the predicate tests the child, not the report element.
			XPathNodeIterator iter = nav.Select(xp);
			while (iter.MoveNext())
			{
				XPathNavigator reportNav = iter.Current;

				// Name and Caption are read before the navigator moves to the child, because after
				// the move GetAttribute would read the controller's attributes.
				string reportName = reportNav.GetAttribute("Name", "");
				string reportCaption = reportNav.GetAttribute("Caption", "");

				// Der Name des Reports sollte nicht leer sein, und es sollte das Child "IterationController" existieren
				if (!string.IsNullOrEmpty(reportName) && reportNav.MoveToChild("IterationController", ""))
				{
					// reportNav now stands on IterationController, so IterationColumnName is read
					// from there and CurrentColumnName below is written there as well.
					string iterColumnName = reportNav.GetAttribute("IterationColumnName", "");

					if (!string.IsNullOrEmpty(iterColumnName))
					{
						// Wir brauchen den Datenbaum, wo der Reportname als binding von einer Dataquelle enthalten ist.
						// Hierzu suchen wir das Binding
						XPathNavigator dataBindingNav = nav.SelectSingleNode("/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.Reporting.DataBindings.ReportDataSourceBinding, BriveVik.Easymap.App'][@BindFrom=" + UpgradeHelper.Literal(reportName) + "]");
						if (dataBindingNav != null)
						{
							string dataBindingTo = dataBindingNav.GetAttribute("BindTo", "");
							if (!string.IsNullOrEmpty(dataBindingTo))
							{
								// Nun nehmen wir das Binding als Name der DataSource und holen die Spalte
								XPathNavigator dataSourceNav = nav.SelectSingleNode("/EMDocument/DataManager/Items/*[@Name=" + UpgradeHelper.Literal(dataBindingTo) + "]");
								// DataManager items are tried first; a view's DataSource is
								// searched only when no data item has that name.
								if (dataSourceNav == null)
								{
									// Wir versuchen es vielleicht auch erstmal mit den Views
									dataSourceNav = nav.SelectSingleNode("/EMDocument/ViewManager/Items/*[@Name=" + UpgradeHelper.Literal(dataBindingTo) + "]/ViewItem/DataSource");
									if (dataSourceNav == null)
									{
										// When no data source is found, continue moves on to the
										// next report with nothing written.
										continue;
									}
								}

								// Only an EMIterationColumn carrying the controller's column name
								// is converted; other columns in the same source keep their type.
								XPathNavigator columnNav = dataSourceNav.SelectSingleNode("./Columns/*[@Type='BriveVik.Easymap.App.Reporting.Factories.CalculatedColumns.EMIterationColumn, BriveVik.Easymap.App'][@Name=" + UpgradeHelper.Literal(iterColumnName) + "]");
								if (columnNav != null)
								{
									// Jetzt sollten wir an der Spalte oder dessen Child angekommen sein
									string currentDataType = columnNav.GetAttribute("CurrentLinkedColumnName", "");
									// The column's CurrentLinkedColumnName is copied to the
									// controller as CurrentColumnName before the column changes
									// type.
									UpgradeHelper.SetAttribute(reportNav, "CurrentColumnName", currentDataType);

									string srcColumnDataType = columnNav.GetAttribute("DataType", "");
									//Der Iterationscolumn-Spalten Column wird zu einer Expression-Column
									UpgradeHelper.SetAttribute(columnNav, "Type", "BriveVik.Easymap.App.CalculatedData.ExpressionColumn, BriveVik.Easymap.App");

									string convertExpression;
									// Double maps to Val and Boolean to Bool. Any other value,
									// including an empty one, maps to Str, and the data type is
									// set to String for the settings below.
									switch (srcColumnDataType)
									{
										case "Double":
											convertExpression = "Val";
											break;
										case "Boolean":
											convertExpression = "Bool";
											break;
										default:
											convertExpression = "Str";
											srcColumnDataType = "String";
											break;
									}

									//Bsp. ValColumnReport(SpaltenReportName);
									string localizedExpression = convertExpression + "ColumnReport([Reports\\" + reportCaption + "])";
									//Bsp: ValColumnReport(Spaltenreport1\Spaltenreport1;LocalisedText)
									//Bsp: ValColumnReport(Store_class;Store_class_SpaltenReport;GetLTComponent)
									string expression = convertExpression + "ColumnReport([" + reportName + ";Reports\\" + reportCaption + ";GetLTComponent])";
									// For Name R1, Caption Summe and DataType Double,
									// LocalizedExpression becomes ValColumnReport([Reports\Summe])
									// and Expression becomes
									// ValColumnReport([R1;Reports\Summe;GetLTComponent]).
									UpgradeHelper.SetAttribute(columnNav, "LocalizedExpression", localizedExpression);

									UpgradeHelper.SetAttribute(columnNav, "Expression", expression);

									// Nun brauchen wir noch das SETTINGS element, was geändert werden muss.
									XPathNavigator propertiesNav = columnNav.SelectSingleNode("Properties");
									// Without a Properties child the property bag is left as it
									// is; the type and both expressions have already been written.
									if (propertiesNav != null)
									{
										// <PropertyBagEntry Type="PropertyBagEntry" Key="ExpressionName" Value="EXPRESSION_NAME_SPALTEN_REPORT" />
										UpgradeHelper.SetCollectionItem(propertiesNav, @"./*[@Type='PropertyBagEntry'][@Key='ExpressionName']", "Entry_", delegate(XPathNavigator n)
										{
											UpgradeHelper.SetAttribute(n, "Type", "PropertyBagEntry");
											UpgradeHelper.SetAttribute(n, "Key", "ExpressionName");
											UpgradeHelper.SetAttribute(n, "Value", "IterationColumnExpression");
										});

										//<PropertyBagEntry Type="PropertyBagEntry" Key="ExpressionCaption" Value="SPALTEN_REPORT" />
										UpgradeHelper.SetCollectionItem(propertiesNav, @"*[@Type='PropertyBagEntry'][@Key='ExpressionCaption']", "Entry_", delegate(XPathNavigator n)
										{
											UpgradeHelper.SetAttribute(n, "Type", "PropertyBagEntry");
											UpgradeHelper.SetAttribute(n, "Key", "ExpressionCaption");
											UpgradeHelper.SetAttribute(n, "Value", "SpaltenReport");
										});

										//<PropertyBagEntry Type="PropertyBagEntry" Key="ExpressionSettings" Value="<ExpressionSettings Type="BriveVik.Easymap.App.CalculatedData.IterationColumnExpression.IterationColumnExpression, BriveVik.Easymap.App"><Settings Type="BriveVik.Easymap.App.CalculatedData.IterationColumnExpression.IterationColumnSettings, BriveVik.Easymap.App" ReportComponentName="Spaltenreport1" DataType="tString" /></ExpressionSettings>" />
										UpgradeHelper.SetCollectionItem(propertiesNav, @"*[@Type='PropertyBagEntry'][@Key='ExpressionSettings']", "Entry_", delegate(XPathNavigator n)
										{
											UpgradeHelper.SetAttribute(n, "Type", "PropertyBagEntry");
											UpgradeHelper.SetAttribute(n, "Key", "ExpressionSettings");
											// DataType gets a t prefix, so the normalized type
											// yields tDouble, tBoolean or tString. The inner XML
											// is stored as the attribute's text.
											UpgradeHelper.SetAttribute(n, "Value", @"<ExpressionSettings Type=""BriveVik.Easymap.App.CalculatedData.IterationColumnExpression.IterationColumnExpression, BriveVik.Easymap.App""><Settings Type=""BriveVik.Easymap.App.CalculatedData.IterationColumnExpression.IterationColumnSettings, BriveVik.Easymap.App"" ReportComponentName=""" + reportName + @""" DataType=""t" + srcColumnDataType + @""" /></ExpressionSettings>");
										});
									}
								}
							}
						}
					}
				}
			}
		}
		private void UpgradeSonderformatSettings(XPathNavigator nav)
		{
			//Alle Sonderformate aufsuchen
			string sonderXPath;

			// The // step finds these settings anywhere in the document, not only under one
			// manager.
			sonderXPath = string.Format("/EMDocument//*[@Type='{0}' and @NumberType='Sonderformat']", "BriveVik.Easymap.App.DataManager.FormatSettings.EMZahlFormatSetting, BriveVik.Easymap.App");

			XPathNodeIterator iter = nav.Select(sonderXPath);
			while (iter.MoveNext())
			{
				//Wert des SonderformatTypes holen, und passend setzen.
				string sonderType = iter.Current.GetAttribute("SonderformatType", "");

				if (!string.IsNullOrEmpty(sonderType))
				{
					// -1 marks a value that did not parse. It is not above Produktlevel, so such
					// nodes stay unchanged.
					SonderformatType sType = (SonderformatType)(-1);
					try
					{
						// Enum.Parse throws on a name that is not in the enum; the empty catch
						// keeps -1 in that case.
						sType = (SonderformatType)Enum.Parse(typeof(SonderformatType), sonderType);
					}
					catch (Exception)
					{
					}

					//0. none
					//1. SeitenAreaCode
					//2. Produktlevel
					//Alles ab 3 hat das zusätzliche Property, wenn es nicht in der Schnittmenge des Enums ist, ist es -1 und alles ist falsch, das bleibt sicherheitshalber so
					if (sType > SonderformatType.Produktlevel)
					{
						// XmlConvert.ToString writes the flag as true or false and the decimal
						// count as a plain integer.
						bool tausender = SonderformatExtensions.AllowEditTausender(sType);
						UpgradeHelper.SetAttribute(iter.Current, "Tausendertrennzeichen", XmlConvert.ToString(tausender));

						int defaultDezimal = SonderformatExtensions.GetDefaultDezimalstellen(sType);
						UpgradeHelper.SetAttribute(iter.Current, "Dezimalstellen", XmlConvert.ToString(defaultDezimal));

						// The text suffix is cleared only for types that do not allow editing it;
						// otherwise the stored text is kept.
						if (!SonderformatExtensions.AllowEditZusatz(sType))
							UpgradeHelper.SetAttribute(iter.Current, "SonderformatTextzusatz", String.Empty);
					}
				}
			}
		}
	}
}
