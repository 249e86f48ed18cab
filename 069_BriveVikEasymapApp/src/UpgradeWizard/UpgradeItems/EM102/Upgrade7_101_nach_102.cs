using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using BriveVik.Easymap.App.Analysen.Bindings;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM102
{
	/// <summary>
	/// XML-Dokument von 10.2.1 auf 10.2.2 hochstufen 
	/// </summary>
	internal class Upgrade7_101_nach_102 : XmlDocUpgradeItem
	{
		/// <summary>
		/// Konstruktor
		/// </summary>
		public Upgrade7_101_nach_102():base(new Version (9,0,0), new Version(10,2,1), new Version(10,2,2))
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
			// The namespace rename runs first so later steps see current type names.
			UpdateBriveVikDataNamespace(nav);
			UpdateNeueAnalyseDatenverwaltung(nav);
			UpdateOldMapForFreeRasterLayer(nav);
			UpdateFixedSizeText(nav);
			return UpgradeResult.UpgradeOK;
		}

		/// <summary>
		/// BriveVik.Data -> BriveVik.Data.Common impelementieren
		/// </summary>
		/// <param name="nav"></param>
		private void UpdateBriveVikDataNamespace(XPathNavigator nav)
		{
			// Looks at every element with a Type anywhere in the document, not only under
			// NodeManager.
			XPathNodeIterator iter = nav.Select("//*[@Type]");
			while(iter.MoveNext())
			{
				string type = iter.Current.GetAttribute("Type", "");
				// Only type strings whose assembly part ends in BriveVik.Data get .Common
				// appended; an existing BriveVik.Data.Common does not end that way and is not
				// changed again.
				if (!string.IsNullOrEmpty(type) && type.EndsWith("BriveVik.Data"))
				{
					type = type + ".Common";
					iter.Current.MoveToAttribute("Type", "");
					iter.Current.SetValue(type);
					iter.Current.MoveToParent();
				}
			}
		}

		/// <summary>
		/// Änderungen an den Datenbereich aufgrund der neuen Analysedatenverwaltung implementieren
		/// </summary>
		/// <param name="nav"></param>
		private void UpdateNeueAnalyseDatenverwaltung(XPathNavigator nav)
		{
			// BaseTableProvider ist in den Änderungen aufgegangen, aber die BaseTableProviderNode benötigt noch eine Quelle oder zumindest einen Bindungspartner, der per Name unterscheidbar ist. Die Analyseschicht ist am beste geeignet
			string from = "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericForceFromBinding, BriveVik.Easymap.App";
			// The new type string is built from the current type, so it follows a renamed class.
			string to = XmlConvertDataType.ToString(typeof (AnalysisDataSourceBinding));
			Action<XPathNavigator> action = UpgradeHelper.BindingSwitchFromToHandler;
			// Both BaseTableProvider bindings are reversed so the analysis layer is the named
			// binding partner.
			UpgradeHelper.ReplaceBinding(nav, from, to, "@BindFromProp='BaseTableProvider'", action);

			// BaseTableProviderWeakNode per AnalyseLayer verbinden
			from = "BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericIndependentBinding, BriveVik.Easymap.App";
			to = XmlConvertDataType.ToString(typeof (AnalysisDataSourceWeakBinding));
			UpgradeHelper.ReplaceBinding(nav, from, to, "@BindFromProp='BaseTableProvider'", action);

			// Marking one binding as Deleted restarts the select; every pass either marks one more
			// in-error binding or ends, so the loop ends.
			while(true)
			{
				// Die Verbindung zum AnalyseLayer muss berücksichtigt werden Hier wird ein Binding entfernt. Deshalb muss der Iterator nach jedem Ersetzen neu instantiiert werden. Daher die Wiederholung dieses Abschnitts
				// zu löschende Bindings finden
				XPathNodeIterator iter = nav.Select("/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.DataBinding.GenericBinding.NodeGenericDependentBinding, BriveVik.Easymap.App' and @BindFromProp='AnalyseLayer']");
				bool restart = false;
				while(iter.MoveNext())
				{
					string inError = iter.Current.GetAttribute("InError", "");
					// Bindings already marked Deleted are skipped, which keeps restarted passes
					// from handling them again.
					bool deleted = iter.Current.GetAttribute("Deleted", "") == "true";
					if (!deleted)
					{
						// wurde stillgelegt (wird an einer anderen Stelle gelöscht)
						if (inError == "true")
						{
							if (string.IsNullOrEmpty(iter.Current.GetAttribute("Deleted", "")))
							{
								// CreateAttribute needs the navigator on the element; it is, since
								// Deleted was missing or empty.
								iter.Current.CreateAttribute("", "Deleted", "" , "true");
							}
							else
							{
								iter.Current.MoveToAttribute("Deleted", "");
								iter.Current.SetValue("true");
								iter.Current.MoveToParent();
							}
							restart = true;
							break;
						}
						else
						{
							// ersetzen gegen AnalysisLayerBinding
							iter.Current.MoveToAttribute("Type", "");
							// Healthy bindings are retyped in place without restarting, since that
							// does not remove nodes.
							iter.Current.SetValue(XmlConvertDataType.ToString(typeof (AnalysisLayerBinding)));
							iter.Current.MoveToParent();
						}
					}
				}

				// raus aus der Schleife, wenn nichts mehr gelöscht wird
				if (!restart)
				{
					break;
				}
			}
		}

		private void UpdateOldMapForFreeRasterLayer(XPathNavigator nav)
		{
			XPathNodeIterator iter = nav.Select("/EMDocument/NodeManager/Items//*[@Type='BriveVik.WindowlessComponents.Special.Predefined.Raster.MapsForFreeRasterLayer, BriveVik.WindowlessComponents.Special']");
			while(iter.MoveNext())
			{
				// The raster layer becomes a user-defined mercator layer; after the parent move
				// the FormatString is read on the same element.
				iter.Current.MoveToAttribute("Type", "");
				iter.Current.SetValue(XmlConvertDataType.ToString(typeof(EMUserDefinedMercatorRasterLayer)));
				iter.Current.MoveToParent();
				// If FormatString is absent the navigator stays on the element and nothing more
				// is changed.
				if (iter.Current.MoveToAttribute("FormatString", ""))
				{
					string value = iter.Current.Value;
					// Positional placeholders map in order: {0} to [Z], {1} to [Y], {2} to [X], e.g.
					// a/{0}/{2}/{1}.png becomes a/[Z]/[X]/[Y].png.
					value = value.Replace("{0}", "[Z]");
					value = value.Replace("{1}", "[Y]");
					value = value.Replace("{2}", "[X]");
					iter.Current.SetValue(value);
					iter.Current.MoveToParent();
				}
			}
		}

		private void UpdateFixedSizeText(XPathNavigator nav)
		{

			XPathNodeIterator iter = nav.Select("/EMDocument/NodeManager/Items//*[@Type='BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.FixedSizeText, BriveVik.Maps.Analysis']");
			while(iter.MoveNext())
			{
				// Every FixedSizeText gets the fixed appearance value Sampletext; if the attribute
				// is missing, it is created with that value.
				if (iter.Current.MoveToAttribute("RectElementAppearance", ""))
				{
					iter.Current.SetValue("Sampletext");
					iter.Current.MoveToParent();
				}
				else
				{
					iter.Current.CreateAttribute("", "RectElementAppearance", "", "Sampletext");
				}
			}
		}
	}
}
