/*
 * Upgrades a saved map document's XML in place to the 12.0 layout by rewriting assembly-qualified
 * type names, renaming, moving and removing elements, and adding new child elements, all through
 * XPath navigators on the one XmlDocument. UpgradeXMLDoc runs the steps in a fixed order and
 * returns UpgradeOK once they finish. Legends are split into the legend element itself, a new
 * LegendBuilder child that takes over the old attributes and some child nodes, and a new
 * AnalysisLegendConnector child; the old Items are then emptied except for a header. Some steps
 * link elements across managers by name: analyses to their output layers through data bindings,
 * and diagram components to their bindings.
 */
using BriveVik.Classify;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Logging;
using BriveVik.Data.Matching.Tags;
using BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.InternalData;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM120
{
	/// <summary>
	/// Upgrade EM11 auf EM12
	/// </summary>
	internal class UpgradeL_112_nach_120 : XmlDocUpgradeItem
	{
		#region fields
		/// <summary>
		/// Type written onto every analysis legend converted in UpdateLegenden, as the last change
		/// to that legend.
		/// </summary>
		private static string NewLegendTypeName = "BriveVik.Easymap.Controls.WindowlessComponents.EMAnalysisLegendComponent, BriveVik.Easymap.Controls";
		/// <summary>
		/// Type given to the AnalysisLegendConnector child that UpdateLegenden appends to each
		/// converted legend.
		/// </summary>
		private static string AnalysisConnectorTypeName = "BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.ComponentLegendConnector, BriveVik.Maps.Analysis";
		#endregion

		/// <summary>
		/// Settings for one pass of UpdateGrenzGebietsLegenden: the old type that selects legends,
		/// the types for the legend, builder and connector, whether DrawSampleBorder is true, and
		/// whether the old MacroText becomes the ClassLabel.
		/// </summary>
		private class UpdateGrenzGebietsLegendenArgs
		{
			public string OldLegendType;
			public string NewLegendType;
			public string NewBuilderType;
			public string NewConnectorType;
			public bool DrawSampleBorderValue;
			public bool SetClassLabel;
		}

		#region ctor
		/// <summary>
		/// Hands the base class the versions 9.0.0, 11.2.999 and 12.0.0; how they gate the upgrade
		/// is decided there.
		/// </summary>
		public UpgradeL_112_nach_120()
			: base(
				new Version(9, 0, 0),
				new Version(11, 2, 999),
				new Version(12, 0, 0))
		{
		}
		#endregion

		protected override UpgradeResult UpgradeXMLDoc(System.Windows.Forms.IWin32Window wnd, XmlDocument doc)
		{
			XPathNavigator nav = doc.CreateNavigator();
			UpdateOldTransparentImage(nav);
			UpdateUmkreisanalyse(nav);
			UpdateIsolinienanalyse(nav);
			UpdateLegenden(nav);
			UpdateGrenzGebietsLegenden(nav);
			// Must follow UpdateLegenden, which renames DiagramLegendBinding to LegendBinding;
			// this step selects bindings by the new LegendBinding name.
			UpdateEinzeldiagrammAnalyseBindungen(nav);
			UpdateNamespacesChanges(nav);

			return UpgradeResult.UpgradeOK;
		}

		#region what
		#region umkreisanalyse
		/// <summary>
		/// Umkreisanalyse um die Settings Properties erweitern
		/// </summary>
		private void UpdateUmkreisanalyse(XPathNavigator nav)
		{
			// Three passes share names: Umkreisanalyse names are collected, bindings map them to
			// layer names, and only those layers are converted.
			string name_uk = "/EMDocument/AnalysisManager/Items//*[@Type='BriveVik.Maps.Analysis.Recordbased.Umkreisanalyse, BriveVik.Maps.Analysis']";

			HashSet<string> edited_anaylsis_name = new HashSet<string>();
			XPathNodeIterator nit = nav.Select(name_uk);
			while (nit.MoveNext())
			{
				// A missing Name yields an empty string, and the HashSet keeps each name once.
				edited_anaylsis_name.Add(nit.Current.GetAttribute("Name", ""));

				UpgradeHelper.RenameNode(nit.Current, "SymbolanalyseImplementation", "AnalyseImplementation");
				XPathNavigator analyse_impl = nit.Current.SelectSingleNode("AnalyseImplementation");
				if (analyse_impl != null)
				{
					// Colour and size classifications become the indexed Klassifizierung_0 and
					// Klassifizierung_1, while the form classification and the arrow and shadow
					// settings are dropped.
					UpgradeHelper.RenameNode(analyse_impl, "Klassifizierung_Farbe", "Klassifizierung_0");
					UpgradeHelper.RenameNode(analyse_impl, "Klassifizierung_Groesse", "Klassifizierung_1");
					UpgradeHelper.RemoveChild(analyse_impl, "Klassifizierung_Form");
					UpgradeHelper.RemoveChild(analyse_impl, "ShadowColor");
					UpgradeHelper.RemoveChild(analyse_impl, "StylePosArrows");
				}
				else
				{
					// A missing implementation node is only reported through the trace assert; the
					// analysis name is already in the set, so its layers are still converted
					// below.
					TraceHelper.Assert(false, false);
				}
			}

			//
			// Die Layer-Typen von Kreisen passsen ggf nicht mehr, da es in GL1;9 nur noch einen Typ gibt
			//
			// Alle Data-Bindungen holen, die zu unsere Symbolanalysen gehören
			string name_db = "/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.Analysen.Bindings.AnalysisLayerBinding, BriveVik.Easymap.App']";
			HashSet<string> edited_layer_name = new HashSet<string>();
			nit = nav.Select(name_db);
			while (nit.MoveNext())
			{
				string analyse_name = nit.Current.GetAttribute("BindFrom", "");
				// Only bindings whose BindFrom names an edited Umkreisanalyse contribute their
				// BindTo layer name.
				if (edited_anaylsis_name.Contains(analyse_name))
				{
					edited_layer_name.Add(nit.Current.GetAttribute("BindTo", ""));
				}
			}
			// und jetzt alle Symbolanalyse-Ausgabe-Layer, die diese Data-Bindungen haben,
			// nach EMShapeOutputLayer umwandeln
			string name_lay = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.App.Analysen.Layer.EMSymbolAnalysisLayer, BriveVik.Easymap.App']";
			nit = nav.Select(name_lay);
			while (nit.MoveNext())
			{
				string layer_name = nit.Current.GetAttribute("Name", "");
				if (edited_layer_name.Contains(layer_name))
				{
					UpgradeHelper.ChangeAttributeValue(nit.Current, "Type", "BriveVik.Easymap.App.Analysen.Layer.EMShapeOutputLayer, BriveVik.Easymap.App");

					// The new Logical_Layer child gets fresh GUIDs for UniqueID and FamilyID on
					// each run, so every converted layer has its own pair.
					nit.Current.AppendChildElement(String.Empty, "Logical_Layer", String.Empty, null);
					nit.Current.MoveToChild("Logical_Layer", String.Empty);
					UpgradeHelper.SetAttribute(nit.Current, "Type", "BriveVik.Maps.Analysis.Common.LogicalLayerModel.ShapeOutputLogicalAreaLayer, BriveVik.Maps.Analysis");
					UpgradeHelper.SetAttribute(nit.Current, "UniqueID", Guid.NewGuid().ToString());
					UpgradeHelper.SetAttribute(nit.Current, "FamilyID", Guid.NewGuid().ToString());
					UpgradeHelper.SetAttribute(nit.Current, "PreferredZOrderBlock", "4000");
					// Returns the navigator from Logical_Layer to the layer so RemoveChild acts on
					// the layer itself.
					nit.Current.MoveToParent();

					// Die ObjectStates _können_ da sein, müssen aber nicht. Darum
					// hier die Sicherheitsabfrage
					UpgradeHelper.RemoveChild(nit.Current, "ObjectStates");
				}
			}
		}
		#endregion

		#region isolinienanalyse
		private void UpdateIsolinienanalyse(XPathNavigator nav)
		{
			string name_uk = "/EMDocument/AnalysisManager/Items//AnalyseImplementation[@Type='BriveVik.Maps.Analysis.Common.IsolinienanalyseImplementation, BriveVik.Maps.Analysis']";

			XPathNodeIterator nit = nav.Select(name_uk);
			while (nit.MoveNext())
			{
				// Every Isoline implementation gets ResultPersistance set to Save, whatever value
				// it had before.
				UpgradeHelper.SetAttribute(nit.Current, "ResultPersistance", "Save");
			}
		}
		#endregion

		#region TransparentImage
		private void UpdateOldTransparentImage(XPathNavigator nav)
		{
			// Replaces the old TransparentImage type with the one from the graphics library
			// wherever it occurs under NodeManager.
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/NodeManager",
				"BriveVik.Maps.Analysis.Common.TransparentImage, BriveVik.Maps.Analysis",
				"BriveVik.Common.Graphics.TransparentImage.TransparentImage, BriveVik.Common.Graphics");
		}
		#endregion

		#region Legenden
		private static void UpdateLegenden(XPathNavigator nav)
		{
			// alte in neue Layouts übersetzen
			Dictionary<string, string> OldToNewType = new Dictionary<string, string>();
			// Assigning by key means a later conversion info with the same OldType replaces an
			// earlier one instead of throwing.
			foreach (_LegendeEM112Update inf in UpgradeL_112_nach_120_Umstellung_Legenden.GetLegendConversionInfos())
			{
				OldToNewType[inf.OldType] = inf.NewType;
			}

			string path =
				"/EMDocument/NodeManager/Items//*[@HdrCmpName]";
			HashSet<string> edited_layer_name = new HashSet<string>();
			// Every element under NodeManager/Items with an HdrCmpName attribute is a candidate,
			// but only those whose Type has a conversion entry are changed.
			XPathNodeIterator nit = nav.Select(path);
			while (nit.MoveNext())
			{
				string old_type = nit.Current.GetAttribute("Type", "");
				string new_type;
				if (OldToNewType.TryGetValue(old_type, out new_type))
				{
					// Fehlt das EditedFeature, wird es aus dem alten Typnamen abgeleitet.
					string edited_feature = nit.Current.GetAttribute("EditedFeature", "");
					// For example, an old type containing SizeLegend with no EditedFeature
					// attribute gets Size, which later reaches the connector and FixEM112_Bug5074.
					if (String.IsNullOrEmpty(edited_feature))
					{
						edited_feature = HackGetMissingEditedFeature(old_type);
					}

					nit.Current.AppendChildElement(String.Empty, "LegendBuilder", String.Empty, null);
					XPathNavigator nav_builder = nit.Current.SelectSingleNode("LegendBuilder");
					// The builder receives all legend attributes, so AppendClassLabelAttribute and
					// FixEM112_Bug5074 can read the Show settings from it; only HdrCmpName is
					// dropped from the copy.
					UpgradeHelper.CopyAttributes(nit.Current, nav_builder);
					UpgradeHelper.SetAttribute(nav_builder, "Type", new_type);
					UpgradeHelper.RemoveAttribute(nav_builder, "HdrCmpName");

					AppendClassLabelAttribute(nav_builder);
					FixEM112_Bug5074(nav_builder, edited_feature);

					UpgradeHelper.CopyChildNodes(nit.Current, nav_builder, CopyLegendComponentNodeToBuilder);
					// The three child nodes are moved, not shared: after copying into the builder
					// they are deleted from the legend.
					UpgradeHelper.RemoveChilds(nit.Current, CopyLegendComponentNodeToBuilder);
					// Must run before ClearItemsExceptHeader, because it reads the
					// BostonGridMatrix from the old Items that are emptied afterwards.
					SpecialInitBostonGrid(nit.Current, nav_builder, new_type);

					nit.Current.AppendChildElement(String.Empty, "AnalysisLegendConnector", String.Empty, null);
					// The navigator enters the new connector to set its attributes, and
					// MoveToParent returns it to the legend that the following steps work on.
					nit.Current.MoveToChild("AnalysisLegendConnector", String.Empty);
					UpgradeHelper.SetAttribute(nit.Current, "Type", AnalysisConnectorTypeName);
					UpgradeHelper.SetAttribute(nit.Current, "EditedFeature", edited_feature);
					nit.Current.MoveToParent();

					// VisController ist seit M_109_WWK_WindowlessComponents_zu_LTC ein Attribut
					// und ist nur übrig geblieben, wenn der Schritt M_109_WWK_WindowlessComponents_zu_LTC
					// nicht bzw nicht mehr gelaufen ist.
					if (nit.Current.MoveToChild("VisController", ""))
					{
						UpgradeHelper.ChangeAttributeValue(
							nit.Current,
							"Type",
							"BriveVik.Maps.Analysis.LegendComponents.Internal.AnalysisLegendVisibilityController, BriveVik.Maps.Analysis");
						nit.Current.MoveToParent()	;
					}

					ClearItemsExceptHeader(nit.Current);
					// The old Type was read into old_type at the start, so overwriting it here
					// does not affect the conversion lookup.
					UpgradeHelper.ChangeAttributeValue(nit.Current, "Type", NewLegendTypeName);
				}
			}



			// These swaps cover the whole ControlUIManager whether or not any legend above was
			// converted; three UI types collapse into EMAnalysisLegendUI.
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/ControlUIManager",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.BaseLegendKlassifizierungUI, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.EMAnalysisLegendUI, BriveVik.Easymap.App");
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/ControlUIManager",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.DiagramLegendControlUI, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.EMAnalysisLegendUI, BriveVik.Easymap.App");
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/ControlUIManager",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.LegendKlassifizierungUI, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.ControlUI.WindowlessComponents.EMAnalysisLegendUI, BriveVik.Easymap.App");

			// UpdateEinzeldiagrammAnalyseBindungen later picks some of these renamed bindings up
			// again by their LegendBinding name.
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/DataBindingManager",
				"BriveVik.Easymap.App.DataBinding.WindowlessComponents.DiagramLegendBinding, BriveVik.Easymap.App",
				"BriveVik.Easymap.App.DataBinding.WindowlessComponents.LegendBinding, BriveVik.Easymap.App");
		}

		private static void AppendClassLabelAttribute(XPathNavigator nav)
		{
			// XmlConvert.ToString(true) gives the lowercase text true, so only that exact value
			// switches a part on; a missing attribute leaves the part out.
			string trueAttributeValue = XmlConvert.ToString(true);

			// Value is always part of the label. For example, ShowBezeichnung true and
			// ShowKlassensummeOptions Both give Value, Bezeichnung, Absolut and Prozentual.
			WellKnownMacroParts macroParts = WellKnownMacroParts.Value;
			if (nav.GetAttribute("ShowKlassengrenzen", "") == trueAttributeValue)
			{
				macroParts |= WellKnownMacroParts.Klassengrenzen;
			}

			if (nav.GetAttribute("ShowBezeichnung", "") == trueAttributeValue)
			{
				macroParts |= WellKnownMacroParts.Bezeichnung;
			}

			if (nav.GetAttribute("ShowBelegung", "") == trueAttributeValue)
			{
				macroParts |= WellKnownMacroParts.Belegung;
			}

			// Any other value, including a missing attribute read as an empty string, adds no
			// class sum part.
			switch (nav.GetAttribute("ShowKlassensummeOptions", ""))
			{
				case "Absolute":
					macroParts |= WellKnownMacroParts.Absolut;
					break;
				case "Percentual":
					macroParts |= WellKnownMacroParts.Prozentual;
					break;
				case "Both":
					macroParts |= WellKnownMacroParts.Absolut | WellKnownMacroParts.Prozentual;
					break;
			}

			string macroForMacroParts = macroParts.ToMacro();

			UpgradeHelper.SetAttribute(nav, "ClassLabel", macroForMacroParts);
		}

		/// <summary>
		/// Fall 5074: Im EM 11 hatte man eine Symbolliste, die die Symbole für die Klassen unabhängig vom Editierten Merkmal korrekt ausgegeben hat,
		/// und sobald man im Controller Object in den LegendenArgs das Aspektverhältnis einschaltet, war Breite und Höhe gleich, und das war je nach Layout ggf falsch.
		///
		/// Im EM12 ist dies behoben worden, erfordert allerdings auch das Klassen (unabhängig vom Merkmal) nachinitialisiert  werden müssen.
		/// </summary>
		private static void FixEM112_Bug5074(XPathNavigator navBuilder, string editedFeature)
		{
			EditedFeature e = default(EditedFeature);
			// Enum.TryParse accepts member names, comma-separated name lists or numbers; anything
			// it rejects, such as an empty string, leaves the builder unchanged.
			if (!Enum.TryParse(editedFeature, out e))
			{
				return;
			}

			// Color alone changes nothing, while Size or a combination containing Size sets the
			// uniform aspect mode.
			if ((e & EditedFeature.Size) == EditedFeature.Size)
			{
				UpgradeHelper.SetAttribute(navBuilder, "UniformAspectDisplayMode", "UseAnalysisSettingIfUniform");
			}
		}
		#endregion

		#region namespacesChanges
		private static void UpdateNamespacesChanges(XPathNavigator nav)
		{
			// Both types keep their names and assembly and only change namespace, for every
			// matching element under NodeManager.
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/NodeManager",
				"BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.FixedTextElement, BriveVik.WindowlessComponents.Special",
				"BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls.FixedTextElement, BriveVik.WindowlessComponents.Special");

			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/NodeManager",
				"BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.FixedRect, BriveVik.WindowlessComponents.Special",
				"BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls.FixedRect, BriveVik.WindowlessComponents.Special");
		}

		private static string HackGetMissingEditedFeature(string typename)
		{
			// The checks test substrings in this order, so a type name containing both BostonGrid
			// and SizeLegend yields Color.
			if (typename.Contains("BostonGrid"))
			{
				// BostonGrid unterstützt Größenklassifizierung noch nicht, damit Color
				return "Color";
			}

			if (typename.Contains("SizeLegend"))
			{
				// SizeLegend
				return "Size";
			}

			if (typename.Contains("Histogramm"))
			{
				// DiagrammLegend kann noch keine Größenklassifizierung, darum immer Color
				return "Color";
			}

			// Unrecognised type names are reported through the trace assert and still fall back to
			// Color, so the conversion continues.
			TraceHelper.Assert(false, false);
			return "Color";
		}
		#endregion
		#endregion

		#region helpers
		/// <summary>
		/// Filter for the legend child nodes that move into the builder: true only for
		/// NeutralBrush, PseudKlassVals and PseudKlassLabels.
		/// </summary>
		private static bool CopyLegendComponentNodeToBuilder(string s)
		{
			if (s == "NeutralBrush"
				|| s == "PseudKlassVals"
				|| s == "PseudKlassLabels"
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true for the same three names as CopyLegendComponentNodeToBuilder.
		/// </summary>
		private static bool IsNotHeaderItem(string s)
		{
			if (s == "NeutralBrush"
				|| s == "PseudKlassVals"
				|| s == "PseudKlassLabels"
				)
			{
				return true;
			}

			return false;
		}

		private static void UpdateGrenzGebietsLegenden(XPathNavigator nav)
		{
			// Geographic layer legends get an entry list builder with no sample border, and their
			// MacroText is not converted.
			UpdateGrenzGebietsLegendenArgs liegenschaftargs = new UpdateGrenzGebietsLegendenArgs
			{
				OldLegendType = "BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicLayerLegend, BriveVik.Easymap.Controls",
				NewLegendType = "BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicLegendComponent, BriveVik.Easymap.Controls",
				NewBuilderType = "BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.LegendEntryListBuilder, BriveVik.WindowlessComponents.Special",
				NewConnectorType = "BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicLayerLegendConnector, BriveVik.Easymap.Controls",
				SetClassLabel  = false,
				DrawSampleBorderValue = false,
			};
			UpdateGrenzGebietsLegenden(nav, liegenschaftargs);

			// Area legends get an area builder with a sample border, and their MacroText becomes
			// the builder's ClassLabel; both passes produce the same new legend type.
			UpdateGrenzGebietsLegendenArgs buildingargs = new UpdateGrenzGebietsLegendenArgs
			{
				OldLegendType = "BriveVik.Easymap.Controls.WindowlessComponents.EMAreaLegend, BriveVik.Easymap.Controls",
				NewLegendType = "BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicLegendComponent, BriveVik.Easymap.Controls",
				NewBuilderType = "BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders.AreaLegendBuilder, BriveVik.WindowlessComponents.Special",
				NewConnectorType = "BriveVik.Easymap.Controls.WindowlessComponents.EMAreaLegendConnector, BriveVik.Easymap.Controls",
				SetClassLabel = true,
				DrawSampleBorderValue = true,
			};
			UpdateGrenzGebietsLegenden(nav, buildingargs);

			string newbuildereborderType = "BriveVik.WindowlessComponents.WindowlessComponent, BriveVik.WindowlessComponents";
			// Entry boxes of the old geographic layer legends become plain WindowlessComponent
			// elements.
			UpgradeHelper.ChangeType(
				nav,
				"/EMDocument/NodeManager",
				"BriveVik.WindowlessComponents.Special.Predefined.Decoration.GeographicLayerLegendeEntryBox, BriveVik.WindowlessComponents.Special",
				newbuildereborderType);
		}

		private static void UpdateGrenzGebietsLegenden(XPathNavigator nav, UpdateGrenzGebietsLegendenArgs args)
		{
			string path =
				"/EMDocument/NodeManager/Items//*[@Type='" + args.OldLegendType + "' ]";
			XPathNodeIterator nit = nav.Select(path);
			while (nit.MoveNext())
			{
				// Kopiere Komponenten in den LegendenBuilder
				string old_type = nit.Current.GetAttribute("Type", "");

				nit.Current.AppendChildElement(String.Empty, "LegendBuilder", String.Empty, null);
				XPathNavigator nav_builder = nit.Current.SelectSingleNode("LegendBuilder");
				UpgradeHelper.CopyAttributes(nit.Current, nav_builder);
				UpgradeHelper.SetAttribute(nav_builder, "Type", args.NewBuilderType);
				// XmlConvert writes the flag as the lowercase text true or false.
				UpgradeHelper.SetAttribute(nav_builder, "DrawSampleBorder", XmlConvert.ToString(args.DrawSampleBorderValue));
				UpgradeHelper.CopyChildNodes(nit.Current, nav_builder, CopyLegendComponentNodeToBuilder);
				UpgradeHelper.RemoveChilds(nit.Current, CopyLegendComponentNodeToBuilder);

				// Makrotext der alten Legende in das ClassLabel übernehmen
				if (args.SetClassLabel)
				{
					// Runs on the builder, which holds the copied MacroText attribute.
					ConvertMacrosOldToNew(nav_builder);
				}

				// Unlike UpdateLegenden, this connector gets only a Type and no EditedFeature.
				nit.Current.AppendChildElement(String.Empty, "AnalysisLegendConnector", String.Empty, null);
				nit.Current.MoveToChild("AnalysisLegendConnector", String.Empty);
				UpgradeHelper.SetAttribute(nit.Current, "Type", args.NewConnectorType);
				nit.Current.MoveToParent();

				// VisController ist seit M_109_WWK_WindowlessComponents_zu_LTC ein Attribut
				// und ist nur übrig geblieben, wenn der Schritt M_109_WWK_WindowlessComponents_zu_LTC
				// nicht bzw nicht mehr gelaufen ist.
				if (nit.Current.MoveToChild("VisController", ""))
				{
					UpgradeHelper.ChangeAttributeValue(
						nit.Current,
						"Type",
						"BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents.VisibilityControllers.LegendComponentVisibilityController, BriveVik.WindowlessComponents.Special");
					nit.Current.MoveToParent();
				}

				ClearItemsExceptHeader(nit.Current);
				UpgradeHelper.ChangeAttributeValue(nit.Current, "Type", args.NewLegendType);
			}
		}

		/// <summary>
		/// Convert the macros from the old analysis settings object to the new macros for legend assembling for the new legend system.
		/// </summary>
		private static void ConvertMacrosOldToNew(XPathNavigator nav)
		{
			// Prefix the old text with the pattern tag.
			string oldMacroText = "{Muster}|" + nav.GetAttribute("MacroText", string.Empty);

			// The Muster prefix makes the pattern tag part of the parsed text, so it is converted
			// like any other tag.
			List<Tag> tags = Tag.ParseTags(oldMacroText, string.Empty);

			// Get all conversion infos that apply to the AreaLegend
			var all = MacroAltNeu.GetLegendConversionInfos();
			// Only conversion entries marked for use AL are applied here.
			var conversions = all.Where(_i => _i.Verwendung == "AL").ToArray();

			foreach (Tag tag in tags)
			{
				string sTag = tag.ColumnName;
				// Search for the old macro in the conversion infos
				string newVersion = conversions.Where(_i => _i.Alt == sTag).Select(_i => _i.Neu).FirstOrDefault();
				if (newVersion == null)
				{
					// Construct a Value macro.
					newVersion = "Area.Data.Value(\"" + tag.ColumnName + "\")";
				}

				// Replace swaps every occurrence of the tag text, so a tag used twice is converted
				// in one go.
				oldMacroText = oldMacroText.Replace(tag.TagText, "{" + newVersion + "}");
			}

			// The converted text overwrites any ClassLabel copied from the legend.
			UpgradeHelper.SetAttribute(nav, "ClassLabel", oldMacroText);
		}


		/// <summary>
		/// Übernimmt das Header-Element als Header und leert die Items.
		/// </summary>
		private static void ClearItemsExceptHeader(XPathNavigator nav)
		{
			// Einzelne Header sammeln
			XPathNavigator nav_header = nav.SelectSingleNode("Items/*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.GridHeaderElements.EMGridHeaderTextElement, BriveVik.Easymap.Controls']");
			// Only the first header text element is kept; without one, no Header element is added.
			if (nav_header != null)
			{
				nav.AppendChildElement(String.Empty, "Header", String.Empty, null);
				XPathNavigator nav_newheader = nav.SelectSingleNode("Header");
				UpgradeHelper.CopyAttributes(nav_header, nav_newheader);
				UpgradeHelper.CopyChildNodes(nav_header, nav_newheader);
			}

			// Alles andere löschen
			if (nav.MoveToChild("Items", ""))
			{
				// Only the children of Items are removed and the Items element stays; MoveToParent
				// returns the navigator to the element the caller passed in, which the callers use
				// right after.
				UpgradeHelper.RemoveAllChilds(nav);
				nav.MoveToParent();
			}
		}

		/// <summary>
		/// Spezialinitialisierung für BostonGrid
		/// </summary>
		/// <param name="legende">Alte EM11 - Einzeldiagramm-Layout-Node</param>
		/// <param name="builder">Neuer Ziel-LegendenBuilder</param>
		private static void SpecialInitBostonGrid(XPathNavigator legende, XPathNavigator builder, string builderType)
		{
			//
			// Jetzt noch die BostonGrid-Settings kopieren, falls vorhanden
			//
			if (builderType != UpgradeL_112_nach_120_Umstellung_Legenden.TypeKuerzelToType("BG"))
			{
				return;
			}

			// Runs only for the builder type behind the BG code, checked just above; other builder
			// types return before this.
			XPathNavigator nav_bm = legende.SelectSingleNode("Items/*[@Type='BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrix, BriveVik.Maps.Analysis']");
			if (nav_bm != null && builder != null)
			{
				// Only the four attributes accepted by IsBostonGridMatrixSetting are copied from
				// the matrix onto the builder.
				UpgradeHelper.CopyAttributes(nav_bm, builder, IsBostonGridMatrixSetting);
				// GetAttribute returns an empty string for a missing attribute, so the builder
				// then gets an empty BelegungLabel.
				string s = builder.GetAttribute("BelegungLabel", string.Empty);
				if (s != null)
				{
					// For example, [n] Objekte becomes {Anzahl} Objekte.
					s = s.Replace("[n]", "{Anzahl}");
					UpgradeHelper.SetAttribute(builder, "BelegungLabel", s);
				}
			}
		}

		/// <summary>
		/// True only for BelegungLabel, ShowKlassengrenzen, ShowBezeichnung and ShowNonemptyOnly.
		/// </summary>
		private static bool IsBostonGridMatrixSetting(string s)
		{
			if (s == "BelegungLabel"
				|| s == "ShowKlassengrenzen"
				|| s == "ShowBezeichnung"
				|| s == "ShowNonemptyOnly"
				)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Ändern der Bindung für Einzeldiagramm-Legendenkomponenten, die an Symbolanalysen gebunden sind.
		/// </summary>
		private static void UpdateEinzeldiagrammAnalyseBindungen(XPathNavigator nav)
		{
			string path_legenden =
				"/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMAnalysisBoundDiagramComponent, BriveVik.Easymap.Controls']";
			HashSet<string> comp_names = new HashSet<string>();
			XPathNodeIterator nit = nav.Select(path_legenden);
			while (nit.MoveNext())
			{
				// Collects the names of all analysis-bound diagram components before the bindings
				// are scanned.
				comp_names.Add(nit.Current.GetAttribute("Name", ""));
			}

			string path_bindungen =
				"/EMDocument/DataBindingManager/Items//*[@Type='BriveVik.Easymap.App.DataBinding.WindowlessComponents.LegendBinding, BriveVik.Easymap.App']";
			nit = nav.Select(path_bindungen);
			while (nit.MoveNext())
			{
				string compname = nit.Current.GetAttribute("BindTo", "");
				// Only LegendBinding entries whose BindTo names one of those components switch to
				// the diagram-to-analysis binding type; all others keep LegendBinding.
				if (comp_names.Contains(compname))
				{
					UpgradeHelper.ChangeAttributeValue(
						nit.Current,
						"Type",
						"BriveVik.Easymap.App.DataBinding.WindowlessComponents.DiagramComponentToAnalysisBinding, BriveVik.Easymap.App");
				}
			}
		}
		#endregion
	}
}
