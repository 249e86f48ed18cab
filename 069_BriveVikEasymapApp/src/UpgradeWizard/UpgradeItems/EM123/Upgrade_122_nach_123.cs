/*
 * Rewrites a saved project XML document from the 12.2 layout to the 12.3 layout by running a fixed
 * chain of XPath-based edits over one navigator. UpgradeXMLDoc creates the navigator once and
 * hands it to each step, which selects nodes by absolute paths from /EMDocument. The steps rewrite
 * type names, convert projection and connection string values, turn VirtualEarth raster layers
 * into user-defined Mercator layers, and delete PTV layers together with their UI and binding
 * entries. They also drop a Verydoc export format and paper shadow widths, rename legacy text
 * styles, copy labelling anchors into style alignments and set a unit on arrow styles. Every step
 * edits the same document in place, so each one sees the changes made by the steps before it.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi;
using BriveVik.Common.Xml;
using BriveVik.Common.Strings;

using BriveVik.Easymap.App.UpgradeWizard;
using LabellingHelper = BriveVik.Common.Graphics.Labelling.LabellingHelper;

namespace BriveVik.Easymap.App.UpgradeWizard.UpgradeItems.EM123
{
	/// <summary>
	/// Upgrade item whose whole work happens in UpgradeXMLDoc; the constructor only hands the three
	/// versions to the base item.
	/// </summary>
	class Upgrade_122_nach_123 : XmlDocUpgradeItem
    {
        #region Konstruktor
        public Upgrade_122_nach_123() :
            base (new Version (9, 0, 0), new Version (12, 2, 999), new Version (12, 3, 0) ) { }
        #endregion

		#region UpgradeXMLDoc
        protected override UpgradeResult UpgradeXMLDoc(IWin32Window wnd, XmlDocument doc)
        {
            // One navigator over the document serves every step; each step starts its queries with
            // absolute paths from /EMDocument.
            XPathNavigator nav = doc.CreateNavigator();

            ChangeNamespaces(nav);

			ChangeProjectionStringRepresentation(nav);

			ChangeConnectionStrings(nav);

			ChangeVirtualEarthRasterLayers(nav);

			RemoveVerydocExportFormat(nav);

			RemovePTVLayers(nav);

			FixScaledPaperShadows(nav);

			HandleOldSpecialShpStyles(nav);

			MoveLabellingAnchorToStyle(nav);

			SetMissingStyleUnit(nav);

			// No step reports failure through a return value: problems either throw out of this
			// method or, for removed PTV layers, are recorded as status warnings.
			return UpgradeResult.UpgradeOK;
		}		
		#endregion

		#region ChangeNamespaces
		/// <summary>
		/// ChangeType and ChangeAttribute take the root path to search from as their second
		/// argument, so the geocoding settings rename starts at /EMDocument while the other two
		/// stay under NodeManager.
		/// </summary>
		private void ChangeNamespaces(XPathNavigator nav)
        {
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", "BriveVik.WindowlessComponents.Special.Predefined.Raster.TileSystem, BriveVik.WindowlessComponents.Special", "BriveVik.Maps.Providers.OgcApi.Tiles.TileSystem, BriveVik.Maps.Providers.OgcApi");
			UpgradeHelper.ChangeAttribute(nav, "/EMDocument", "Type", "BriveVik.Maps.Providers.Geocoding.AdressGeocoding.AdressGeocodeSettings, BriveVik.Maps.Providers", "BriveVik.Maps.Services.Geocoding.AdressGeocoding.AdressGeocodeSettings, BriveVik.Maps.Services");
			UpgradeHelper.ChangeAttribute(nav, "/EMDocument/NodeManager", "Type", "BriveVik.Maps.Providers.SHP.Layer.DeadPolylineLayer, BriveVik.Maps.Providers.Shp", "BriveVik.Maps.Providers.SHP.Layer.Special.DeadPolylineLayer, BriveVik.Maps.Providers.Shp");
		}
		#endregion

        #region ChangeProjectionStringRepresentation
        /// <summary>
        /// Converts stored spatial references on analysis settings, mask objects and logical layers
        /// into the MapApi encoding. Each query matches only elements that carry the attribute, so
        /// elements without it are left alone.
        /// </summary>
        private void ChangeProjectionStringRepresentation(XPathNavigator nav)
        {
			string queryEmVektoranalysenGraphanalyse = @"/EMDocument/AnalysisManager/Items//GraphanalyseImplementation/GraphanalyseRoutingSupport[@LastSpatialReference]";
			TransformProjectionSettingAttribute(nav, queryEmVektoranalysenGraphanalyse, "LastSpatialReference");

			string queryIsolinie = @"/EMDocument/AnalysisManager/Items//AnalyseImplementation[@Type='BriveVik.Maps.Analysis.Common.IsolinienanalyseImplementation, BriveVik.Maps.Analysis'][@LastSpatialReference]";
			TransformProjectionSettingAttribute(nav, queryIsolinie, "LastSpatialReference");

			string queryEmCommonMaskObject = @"/EMDocument/NodeManager/Items//MaskObject[@ProjectionSettings]";
			TransformProjectionSettingAttribute(nav, queryEmCommonMaskObject, "ProjectionSettings");

			string queryBaseLogicalLayer = @"/EMDocument/NodeManager/Items//Logical_Layer[@ProjectionSettings]";
			TransformProjectionSettingAttribute(nav, queryBaseLogicalLayer, "ProjectionSettings");
			// Logical layers held by base layer holder components in the aggregation structure
			// store the same attribute on an element named LogicalLayer, without the underscore.
			queryBaseLogicalLayer = @"/EMDocument/AggregationStructureManager/Items//*[@Type='BriveVik.Easymap.Aggregation.Components.BaseLayerHolderComponent, BriveVik.Easymap.Aggregation']/LogicalLayer[@ProjectionSettings]";
			TransformProjectionSettingAttribute(nav, queryBaseLogicalLayer, "ProjectionSettings");

			string queryBaseLogicalLayerOutput = @"/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.App.Analysen.Layer.EMShapeOutputLayer, BriveVik.Easymap.App']/Logical_Layer[@ProjectionSettings]";
			// These Logical_Layer elements also match the NodeManager query above, so by the time
			// this runs their value has already passed through the Proj4-to-MapApi conversion.
			TransformProjectionSettingAttribute2(nav, queryBaseLogicalLayerOutput, "ProjectionSettings");
		}

		/// <summary>
		/// Shared loop: for every node matched by queryObjects, the attributeName value is replaced
		/// by transform applied to the old value. An empty match set changes nothing.
		/// </summary>
		private static void TransformProjectionSettingAttributeBase(XPathNavigator nav, string queryObjects, string attributeName, Func<string, string> transform)
		{
			XPathNodeIterator objectsIterator = nav.Select(queryObjects);
			while (objectsIterator.MoveNext())
			{
				UpgradeHelper.ChangeAttributeValue(objectsIterator.Current, attributeName, (_v => transform(_v)));
			}
		}

		private static void TransformProjectionSettingAttribute(XPathNavigator nav, string queryObjects, string attributeName)
		{
			// Reads the value as a Proj4 string and writes it back in MapApi encoding.
			TransformProjectionSettingAttributeBase(nav, queryObjects, attributeName, (_v => SpatialReferenceEncoding.Transform(_v, SpatialReferenceEncodings.Proj4, SpatialReferenceEncodings.MapApi)));
		}

		private static void TransformProjectionSettingAttribute2(XPathNavigator nav, string queryObjects, string attributeName)
		{
			TransformProjectionSettingAttributeBase(nav, queryObjects, attributeName, (_v =>
			{
				// The as cast gives null when the converter returns something other than a
				// SpatialReference, and that null is passed on to FromSpatialReference.
				BriveVik.Projection.SpatialReference spatialReference = BriveVik.Projection.ProjectionConverter.Instance.ConvertFromInvariantString(_v) as BriveVik.Projection.SpatialReference;
				string result = SpatialReferenceEncoding.FromSpatialReference(spatialReference, SpatialReferenceEncodings.MapApi);
				return result;
			}));
		}
		#endregion

		#region ChangeConnectionStrings
		/// <summary>
		/// Normalises connection strings on PersistanceSupport elements and on WMTS file raster
		/// layers by parsing them and writing them back out. Elements without the attribute are not
		/// selected.
		/// </summary>
		private void ChangeConnectionStrings(XPathNavigator nav)
		{
			string queryEmCommonOrEmWindowlessNodes = "/EMDocument/NodeManager/Items//PersistanceSupport[@ConnectionString]";

			TransformConnectionStringAttribute(nav, queryEmCommonOrEmWindowlessNodes, "ConnectionString");
			queryEmCommonOrEmWindowlessNodes = "/EMDocument/NodeManager/Items//*[@ConnectionString][@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMWmtsFileRasterLayer, BriveVik.Easymap.Controls']";
			TransformConnectionStringAttribute(nav, queryEmCommonOrEmWindowlessNodes, "ConnectionString");
		}

		private static string TransformConnectionString(string oldConnectionString)
		{
			// The value is split into arguments, and the result is whatever StringRepresentation
			// builds from them with its flag set to true.
			Hashtable arguments = ArgumentParser.Parse(oldConnectionString);
			string result = ArgumentParser.StringRepresentation(arguments, true);
			return result;
		}

		private static void TransformConnectionStringAttribute(XPathNavigator nav, string queryObjects, string attributeName)
		{
			XPathNodeIterator objectsIterator = nav.Select(queryObjects);
			while (objectsIterator.MoveNext())
			{
				UpgradeHelper.ChangeAttributeValue(objectsIterator.Current, attributeName, (_v => TransformConnectionString(_v)));
			}
		}

		#endregion


		#region ChangeVirtualEarthRasterLayers
		private static string GetVirtualEarthUrl(bool bRoad, bool bAerial)
		{
			// Takes the current thread culture's IETF tag, so the market value written into the
			// document depends on the machine that runs the upgrade.
			string currentLanguageIso3 = System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag;
			string requestType = "r";
			string fileExtension = ".png";
			if (bRoad && bAerial)
			{
				requestType = "h";
				fileExtension = ".jpeg";
			}
			else if (bAerial)
			{
				requestType = "a";
				fileExtension = ".jpeg";
			}

			string fmt = "http://{0}[Q0].ortho.tiles.virtualearth.net/tiles/{0}[q]{1}?g=1&&mkt={2}";
			string result = string.Format(fmt, requestType, fileExtension, currentLanguageIso3);
			return result;
		}

		private void ChangeVirtualEarthRasterLayers(XPathNavigator nav)
		{
			// D Die VirtualEarth-Rasterschicht wird auf eine Mercator-Rasterschicht abgebildet.
			string queryVirtualEarthNodes = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.WindowlessComponents.Special.Predefined.Raster.VirtualEarthRasterLayer, BriveVik.WindowlessComponents.Special']";
			XPathNodeIterator virtualEarthNodesIterator = nav.Select(queryVirtualEarthNodes);
			while (virtualEarthNodesIterator.MoveNext())
			{
				// The type is switched first; Aerial and Road are then read from the same element
				// to pick the URL.
				UpgradeHelper.ChangeAttributeValue(virtualEarthNodesIterator.Current, "Type", "BriveVik.Easymap.Controls.WindowlessComponents.EMUserDefinedMercatorRasterLayer, BriveVik.Easymap.Controls");

				string Aerial = virtualEarthNodesIterator.Current.GetAttribute("Aerial", "");
				string Road = virtualEarthNodesIterator.Current.GetAttribute("Road", "");
				// Flags are compared with the exact text true; a missing attribute reads as an
				// empty string and counts as false.
				string formatString = GetVirtualEarthUrl(Road == "true", Aerial == "true");
				UpgradeHelper.SetAttribute(virtualEarthNodesIterator.Current, "FormatString", formatString);
			}

			// D Die VirtualEarth-Rasterschicht wird auf eine Mercator-Rasterschicht abgebildet.
			UpgradeHelper.ChangeType(nav, "/EMDocument/ControlUIManager", "BriveVik.Easymap.App.ControlUI.WindowlessComponents.VirtualEarthRasterLayerUI, BriveVik.Easymap.App", "BriveVik.Easymap.App.ControlUI.WindowlessComponents.UserDefinedMercatorRasterLayerControlUI, BriveVik.Easymap.App");
		}
		#endregion


		#region RemovePTVLayers
		/// <summary>
		/// Removes every PTV map server raster layer and warns once per layer, giving its caption.
		/// It then deletes the PTV control UI entries and, for each collected layer name, the data
		/// bindings whose BindTo or BindFromProp equals that name and the BaseRasterLayerUI entries
		/// with that ControlName.
		/// </summary>
		private void RemovePTVLayers(XPathNavigator nav)
		{
			List<string> layerNames = new List<string>();
			string queryPTVNodes = @"/EMDocument/NodeManager/Items//*[@Type='BriveVik.PTVConnector.EM.WindowlessComponents.EMPTVMapserverRasterLayer, BriveVik.PTVConnector.EM']";
			XPathNodeIterator ptvNodesIterator = nav.Select(queryPTVNodes);
			List<XPathNavigator> ptvNodes = new List<XPathNavigator>();
			while (ptvNodesIterator.MoveNext())
			{
				string Name = ptvNodesIterator.Current.GetAttribute("Name", "");
				if (!string.IsNullOrEmpty(Name))
				{
					layerNames.Add(Name);
				}

				string Caption = ptvNodesIterator.Current.GetAttribute("Caption", "");
				UpgradeHelper.AddXmlStatusInfo(this, XmlStatusInfoType.Warning, UpgradeWizard_Resources.HdrPtvStrassenkarteEntfernt, string.Format(UpgradeWizard_Resources.MsgFmtPtvStrassenkarteEntfernt, Caption), null);
				// Matches are cloned and deleted only after the loop: Current is a single
				// navigator that moves on with each MoveNext, and deleting during the iteration
				// would disturb the iterator.
				ptvNodes.Add(ptvNodesIterator.Current.Clone());
			}
			foreach (XPathNavigator ptvNode in ptvNodes)
			{
				ptvNode.DeleteSelf();
			}


			string xPath;
			xPath = @"/EMDocument/ControlUIManager/Items//*[@Type='BriveVik.Easymap.App.ControlUI.WindowlessComponents.PTVMapserverRasterLayerControlUI, BriveVik.Easymap.App']";
			UpgradeHelper.RemoveMatched(nav, xPath);

			// Uses names collected before the layers were deleted; a layer without a Name
			// attribute leaves its bindings and UI entries in place.
			foreach (string layer in layerNames)
			{
				queryPTVNodes = @"/EMDocument/DataBindingManager/Items//*[@BindTo=" + UpgradeHelper.Literal(layer) + @" or @BindFromProp=" + UpgradeHelper.Literal(layer) + @"]";
				UpgradeHelper.RemoveMatched(nav, queryPTVNodes);
				UpgradeHelper.RemoveMatched(nav, @"/EMDocument/ControlUIManager/Items//*[@Type='BriveVik.Easymap.App.ControlUI.WindowlessComponents.BaseRasterLayerUI, BriveVik.Easymap.App' and @ControlName=" + UpgradeHelper.Literal(layer) + @"]");
			}
		}
		#endregion

		#region RemoveVerydocExportFormat
		/// <summary>
		/// Drops ImageFormat values of the XPS/PDF Verydoc export type found under any node
		/// property.
		/// </summary>
		private void RemoveVerydocExportFormat(XPathNavigator nav)
		{
			List<string> layerNames = new List<string>();

			UpgradeHelper.RemoveMatched(nav, "/EMDocument/NodeManager/Items//Properties/*/Value/ImageFormat[@Type='BriveVik.Easymap.Controls.MapViewHelper.ExportFormats.XPSPdfVerydocExportFormat, BriveVik.Easymap.Controls']");

		}
		#endregion

		#region FixScaledPaperShadows
		/// <summary>
		/// Removes the Width attribute from the Shadow child of every EMPaper node; shadows without
		/// Width are not matched.
		/// </summary>
		private void FixScaledPaperShadows(XPathNavigator nav)
		{
			string queryPaperNodes = "/EMDocument/NodeManager/Items//*[@Type='BriveVik.Easymap.Controls.WindowlessComponents.EMPaper, BriveVik.Easymap.Controls']/Shadow[@Width]";
			XPathNodeIterator paperNodesIterator = nav.Select(queryPaperNodes);
			while (paperNodesIterator.MoveNext())
			{
				UpgradeHelper.RemoveAttribute(paperNodesIterator.Current, "Width");
			}
		}
		#endregion

		#region HandleOldSpecialShpStyles
		/// <summary>
		/// Points the existing TextualStyleForLines and TextualStyleWithAnchor entries at the
		/// Legacy Old* types in the same assembly.
		/// </summary>
		private void HandleOldSpecialShpStyles(XPathNavigator nav)
		{
			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", 
				"BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.TextualStyleForLines, BriveVik.Maps.Providers.Shp", 
				"BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy.OldTextualStyleForLines, BriveVik.Maps.Providers.Shp");

			UpgradeHelper.ChangeType(nav, "/EMDocument/NodeManager", 
				"BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.TextualStyleWithAnchor, BriveVik.Maps.Providers.Shp", 
				"BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy.OldTextualStyleWithAnchor, BriveVik.Maps.Providers.Shp");
		}
		#endregion

		#region MoveLabellingAnchorToStyle
		/// <summary>
		/// For point structure text layers the anchor goes to the DefaultStyle child; for district
		/// location text layers it goes to the Style child.
		/// </summary>
		private void MoveLabellingAnchorToStyle(XPathNavigator nav)
		{
			string xQuery = "/EMDocument/NodeManager/Items//Logical_Layer[@Type='BriveVik.Maps.Aggregation.Layer.PointStructures.PointStructureLogicalTextLayer, BriveVik.Maps.Aggregation']";
			XPathNodeIterator nodesIterator = nav.Select(xQuery);
			while (nodesIterator.MoveNext())
			{
				MoveLabellingAnchorToStyleForLayer(nodesIterator.Current, "DefaultStyle");
			}

			xQuery = "/EMDocument/NodeManager/Items//Logical_Layer[@Type='BriveVik.Maps.Aggregation.Layer.DistrictLocations.DistrictLocationsTextLayerBelowCompoundLayer, BriveVik.Maps.Aggregation']";
			nodesIterator = nav.Select(xQuery);
			while (nodesIterator.MoveNext())
			{
				MoveLabellingAnchorToStyleForLayer(nodesIterator.Current, "Style");
			}

		}

		private void MoveLabellingAnchorToStyleForLayer(XPathNavigator nav, string styleNodeName)
		{
			// An absent or empty LabellingAnchor leaves the layer and its style untouched.
			string labellingAnchor = nav.GetAttribute("LabellingAnchor", "");
			if (!string.IsNullOrEmpty(labellingAnchor))
			{
				// Enum.Parse accepts names, comma-separated flag names or numbers, and throws
				// ArgumentException for anything else, which propagates out of UpgradeXMLDoc.
				BriveVik.Drawing.AnchorStyles style = (BriveVik.Drawing.AnchorStyles)Enum.Parse(typeof(BriveVik.Drawing.AnchorStyles), labellingAnchor);
				// The style is looked up as a direct child by element name; if it is missing, the
				// anchor is parsed but nothing is written.
				XPathNavigator navStyle = nav.SelectSingleNode(styleNodeName);
				if (navStyle != null)
				{
					BriveVik.Drawing.StringAlignment vAlign = LabellingHelper.GetVerticalAlignment(style);
					UpgradeHelper.SetAttribute(navStyle, "VerticalAlignment", vAlign.ToString());
					BriveVik.Drawing.StringAlignment hAlign = LabellingHelper.GetHorizontalAlignment(style);
					UpgradeHelper.SetAttribute(navStyle, "HorizontalAlignment", hAlign.ToString());
					// XmlConvert writes the boolean as lowercase true.
					UpgradeHelper.SetAttribute(navStyle, "ShowEditLabellingAnchor", XmlConvert.ToString(true));
				}
			}
		}
		#endregion

		#region SetMissingStyleUnit
		/// <summary>
		/// Every BasicLinearStyle used for position arrows in analysis items gets Unit set to
		/// Points; no existing Unit value is checked first.
		/// </summary>
		private void SetMissingStyleUnit(XPathNavigator nav)
		{
			string xQuery = "/EMDocument/AnalysisManager/Items//StylePosArrows[@Type='BriveVik.Maps.Layout.Styles.BasicLinearStyle, BriveVik.Maps.Layout']";
			XPathNodeIterator nodesIterator = nav.Select(xQuery);
			while (nodesIterator.MoveNext())
			{
				UpgradeHelper.SetAttribute(nodesIterator.Current, "Unit", "Points");
			}
		}
		#endregion
	}
}
