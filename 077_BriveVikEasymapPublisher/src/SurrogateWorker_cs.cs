/*
 * Builds EasyView workbook objects from the Easymap document model: a LayerInfo per layer with
 * data, filter and search column lists, zoom-level display ranges per layer, and report
 * definitions with per-page bounding boxes. AddCustomLayerInfoToXml starts with every mode set to
 * None. It turns data and filter output on only for qualifying district layers, then hands search
 * to AddSearchInfosToXml and legends to AddLegendsToXml. ApplyDisplayRanges runs over the Views
 * and Layers already in a WorkbookInfo and calls GenerateDisplayRangeToXml for each.
 * AddReportToXml walks the report's iteration controller page by page, using
 * InitializeReportElement for bounding boxes. Layer, table and report names written out carry the
 * "__N" prefix, and the report lookup in the document uses the same prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;

using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Common.Logging;
using EasyView.WorkbookInfo;
using BriveVik.Easymap.App.DataManager;
using BriveVik.WindowlessComponents;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Drawing;
using BriveVik.Common.Webbrowser;
using BriveVik.Common.Controls;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using MODEL = BriveVik.Easymap.Publisher.Model.Treeview;
using PRM = System.Collections.Generic.KeyValuePair<string, string>;
using CL = BriveVik.Common.ComponentModel;
using TFC = EasyView.WorkbookInfo.Layers.ColumnFormatAlignment;
using IterationControllers = BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using IDataSource = BriveVik.Data.Common.IDataSource;
using RectangleF = BriveVik.Drawing.RectangleF;
using System.Web.UI;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Publisher
{
	public partial class SurrogateWorker
	{
		#region Layers to Xml

		/// <summary>
		/// Returns null when there is no component; otherwise returns a LayerInfo whose data and
		/// filter parts stay at mode None unless the layer is a district layer with a qualifying
		/// table master. Search and legends are added for every layer that reaches the end of the
		/// method.
		/// </summary>
		private EasyView.WorkbookInfo.Layers.LayerInfo AddCustomLayerInfoToXml(
			EasyView.WorkbookInfo.WorkbookInfo wbInfo,
			MODEL.Layer.LayerModel layer,
			App.Doc.EMDocument document,
			ILTComponent ltcLayer)
		{
			if (ltcLayer == null)
			{
				return null;
			}

			////Zuallererst worum geht es?
			IDataSource ds = ltcLayer.ToDataSource();
			string layerName = ltcLayer.Name;
			// For a CompoundLayer, the data source and the output name come from its MainChild
			// rather than from the wrapper, so the written layer is named after the child.
			if (ltcLayer is WindowlessComponents.Special.Predefined.CompoundLayer)
			{
				WindowlessComponents.Special.Predefined.CompoundLayer cli = 
					(WindowlessComponents.Special.Predefined.CompoundLayer)ltcLayer;
				ds = cli.MainChild.ToDataSource();
				layerName = cli.MainChild.Name;
			}

			// Resolves the data source name back to a document object only to compare names. A
			// mismatch is handed to TraceHelper.Assert, and building the LayerInfo continues
			// either way.
			LTComponent ltc = ds == null ? null : (LTComponent)document.FindNamedObject(ds.Name);

			if (ds?.Name != ltc?.Name)
			{
				TraceHelper.Assert("ds.Name  !=  ltc.Name", false);
			}

			EasyView.WorkbookInfo.Layers.LayerInfo layerInfo = 
				new EasyView.WorkbookInfo.Layers.LayerInfo();

			layerInfo.Name = "__N" + layerName;
			layerInfo.Caption = ltcLayer.Caption;
			// Every section starts disabled, so a layer that fails the district checks below is
			// written with only name, caption, display-related lists, search and legends.
			layerInfo.Mode = EasyView.WorkbookInfo.Layers.LayerInfoMode.None;
			layerInfo.DataInfo.Mode = EasyView.WorkbookInfo.Layers.DataInfoMode.None;
			layerInfo.FilterInfo.Mode = EasyView.WorkbookInfo.Layers.FilterInfoMode.None;
			layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.None;


			
			////Sonderfall: Es sind Datenbankattribute vorhanden
			////Die Attribute müssen einzeln abgearbeitet werden
			if (ds != null && layer.IsDistrictLayer)
			{
				// Data and filter output is produced only when the table master is an
				// EMDataSource, an EMView or the layer's own master object.
				if (layer.TableMaster is EMDataSource
					|| layer.TableMaster is EMView
					|| layer.TableMaster == layer.Master)
				{
					layerInfo.Mode = EasyView.WorkbookInfo.Layers.LayerInfoMode.Gliederungsebene;

					// DataViewAction is cast straight to DataInfoMode, so the two enums must keep
					// matching numeric values.
					layerInfo.DataInfo.Mode = (EasyView.WorkbookInfo.Layers.DataInfoMode)layer.DataViewAction;
					// OrderColumns is filled only while still empty; the same check after the
					// district block then cannot add the layer's order columns a second time.
					if (layerInfo.DataInfo.OrderColumns.Count == 0)
					{
						layerInfo.DataInfo.OrderColumns.AddRange(layer.ColumnsOrder);
					}
					if ((EasyView.WorkbookInfo.Layers.DataInfoMode)layer.DataViewAction != EasyView.WorkbookInfo.Layers.DataInfoMode.None)
					{
						layerInfo.DataInfo.TableCaption = layer.TableCaption;
						layerInfo.DataInfo.TableName = "__N" + layer.TableName;
						layerInfo.DataInfo.KeyColumnName = layer.TableKeyColumnName;

						layerInfo.DataInfo.LinkHrefColumnName = layer.LinkHrefColumnName;
						layerInfo.DataInfo.LinkTargetColumnName = layer.LinkTargetColumnName;
						// The layer-wide alignment is cast to the workbook's ColumnFormatAlignment
						// type, so the two enums are expected to share values.
						layerInfo.DataInfo.ColumnAlignment = (TFC)layer.ColumnsAlignment;

						// Sort column and direction come from the resolved data source, which may
						// be the CompoundLayer's main child; the same values are written again
						// after this block.
						layerInfo.FilterInfo.SortColumnName = ds?.SortProperty?.Name;
						if (ds != null)
						{
							layerInfo.FilterInfo.SortDirection = (EasyView.WorkbookInfo.Layers.SortDirection)ds.SortDirection;
						}

						foreach (MODEL.DataColumns.DataColumnModel c in layer.ColumnsDataView)
						{
							// Looks for any data-view column whose caption contains this column's
							// caption in square brackets, compared in lower case. Example: a
							// non-uploaded column captioned "Name" is still written, as hidden,
							// when another column is captioned "Info [name]".
							MODEL.DataColumns.DataColumnModel searchCol =
								layer.ColumnsDataView.Where(mc =>
									mc.Caption?.ToLowerInvariant().Contains("[" + c.Caption?.ToLowerInvariant() + "]")
									== true).FirstOrDefault();

							// Uploaded columns are written visible; columns kept only because
							// another caption references them are written with Hidden set.
							if (c.Upload || searchCol != null)
							{
								TFC filterAllignment = c.FormatAlignment;
								// Unless the layer alignment is Automatic, it overrides each
								// column's own alignment in the data view. The filter and search
								// lists below always use the column's own alignment.
								if (layer.ColumnsAlignment != MODEL.DataColumns.ColumnsAlignmentEnum.Automatic)
								{
									filterAllignment = (TFC)layer.ColumnsAlignment;
								}

								EasyView.WorkbookInfo.Layers.Column col =
									new EasyView.WorkbookInfo.Layers.Column
									{
										Name = c.Name,
										Caption = c.Caption,
										DisplayCaption = c.DisplayCaption,
										Hidden = !c.Upload,
										DataType = c.DataType,
										Alignment = filterAllignment,
										HeaderAlignment = c.HeaderFormatAlignment,
										ForeColor = c.ForeColor,
										FontStyle = c.FontStyle,
										HeaderFontStyle = c.HeaderFontStyle,
										HeaderForeColor = c.HeaderForeColor,
										Width = c.Width
									};
								layerInfo.DataInfo.Columns.Add(col);
							}
						}

						////Keine Daten vorhanden
						if (layerInfo.DataInfo.Mode == EasyView.WorkbookInfo.Layers.DataInfoMode.LinkList)
						{
							if (string.IsNullOrEmpty(layerInfo.DataInfo.LinkHrefColumnName))
							{
								layerInfo.DataInfo.Mode = EasyView.WorkbookInfo.Layers.DataInfoMode.None;
							}
						}
						////Keine Daten vorhanden
						else if (layerInfo.DataInfo.Columns.Count == 0)
						{
							layerInfo.DataInfo.Mode = EasyView.WorkbookInfo.Layers.DataInfoMode.None;
						}
					}
					layerInfo.FilterInfo.Mode = layer.FilterEnabled
						? EasyView.WorkbookInfo.Layers.FilterInfoMode.Enabled
						: EasyView.WorkbookInfo.Layers.FilterInfoMode.None;

					layerInfo.FilterInfo.TableViewEnabled = layer.DataTableEnabled;
					layerInfo.FilterInfo.ActionMode = EasyView.WorkbookInfo.Layers.FilterActionMode.None;
					// Export is offered only when the filter table view itself is enabled.
					layerInfo.FilterInfo.ExportEnabled = layer.DataTableEnabled ? layer.DataTableExportEnabled : false;
					layerInfo.FilterInfo.DefaultDataViewExpression = layer.FilterDefaultDataViewExpression;
					layerInfo.FilterInfo.KeyColumnName = layer.TableKeyColumnName;
					layerInfo.FilterInfo.TableCaption = layer.TableCaption;
					layerInfo.FilterInfo.TableName = "__N" + layer.TableName;
					layerInfo.FilterInfo.ColumnAlignment = (TFC)layer.ColumnsAlignment;
					layerInfo.FilterInfo.SortColumnName = ds?.SortProperty?.Name;
					if (ds != null)
					{
						layerInfo.FilterInfo.SortDirection = (EasyView.WorkbookInfo.Layers.SortDirection)ds.SortDirection;
					}

					if (!layer.FilterEnabled)
					{
						layerInfo.FilterInfo.ActionMode = EasyView.WorkbookInfo.Layers.FilterActionMode.None;
					}

					// Same bracket-reference rule as the data view, applied within the filter
					// column list. Filter columns always display their caption.
					foreach (MODEL.DataColumns.DataColumnModel c in layer.ColumnsFilter)
					{
						MODEL.DataColumns.DataColumnModel searchCol =
								layer.ColumnsFilter.Where(mc => mc.Caption?.ToLowerInvariant().Contains(
									"[" + c.Caption?.ToLowerInvariant() + "]") == true).FirstOrDefault();

						if (c.Upload || searchCol != null)
						{
							TFC filterAllignment = c.FormatAlignment;
							EasyView.WorkbookInfo.Layers.Column col =
								new EasyView.WorkbookInfo.Layers.Column
								{
									Name = c.Name,
									Caption = c.Caption,
									DisplayCaption = true,
									Hidden = !c.Upload,
									DataType = c.DataType,
									Alignment = filterAllignment,
									HeaderAlignment = c.HeaderFormatAlignment,
									ForeColor = c.ForeColor,
									FontStyle = c.FontStyle,
									HeaderFontStyle = c.HeaderFontStyle,
									HeaderForeColor = c.HeaderForeColor,
									Width = c.Width
								};
							layerInfo.FilterInfo.Columns.Add(col);
						}
					}

					////Keine Daten vorhanden
					if (layerInfo.FilterInfo.Columns.Count == 0)
					{
						layerInfo.FilterInfo.Mode = EasyView.WorkbookInfo.Layers.FilterInfoMode.None;
						layerInfo.FilterInfo.ActionMode = EasyView.WorkbookInfo.Layers.FilterActionMode.None;
						layerInfo.FilterInfo.TableViewEnabled = false;
					}
				}
			}

			// Search is reset here for all layers and only set again by AddSearchInfosToXml when
			// search is enabled on the layer.
			layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.None;
			if (layerInfo.DataInfo.OrderColumns.Count == 0)
			{
				layerInfo.DataInfo.OrderColumns.AddRange(layer.ColumnsOrder);
			}
			if (layer.SearchEnabled)
			{
				AddSearchInfosToXml(layerInfo, layer, layer.TableKeyColumnName);
			}

			////Legenden hinzufügen
			////Legenden müssen nach den LayerInfos ausgegeben werden
			////da die LayerInfoId in der Legende sein kann
			foreach (object child in layer.Childs)
			{
				if (child is MODEL.LegendsModel)
				{
					MODEL.LegendsModel leg = child as MODEL.LegendsModel;
					foreach (MODEL.LegendModel l in leg.Childs.Cast<MODEL.LegendModel>())
					{
						AddLegendsToXml(wbInfo, document, l, layerInfo, ltcLayer);
					}
				}
			}

			return layerInfo;
		}

		/// <summary>
		/// Fills SearchInfo in place. The key column is set only when non-empty, so an empty key
		/// leaves whatever SearchInfo already held.
		/// </summary>
		private void AddSearchInfosToXml(
			EasyView.WorkbookInfo.Layers.LayerInfo layerInfo,
			MODEL.Layer.LayerModel layer,
			string keyColumn)
		{
			layerInfo.SearchInfo.TableName = "__N" + layer.TableName;
			layerInfo.SearchInfo.TableCaption = layer.TableCaption;
			if (!string.IsNullOrEmpty(keyColumn))
			{
				layerInfo.SearchInfo.KeyColumnName = keyColumn;
			}
			
			// Geographic search is the default for geographic layers, but the district check below
			// forces ColumnValue for qualifying district layers.
			if (layer.IsGeographicLayer)
			{
				layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.Geographic;
			}
			else
			{
				layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.ColumnValue;
			}

			////Sonderfall: Es sind Datenbankattribute vorhanden
			////Die Attribute müssen einzeln abgearbeitet werden
			if (layer.IsDistrictLayer)
			{
				if (layer.TableMaster is EMDataSource
					|| layer.TableMaster is EMView
					|| layer.TableMaster == layer.Master)
				{
					layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.ColumnValue;
				}
			}

			layerInfo.SearchInfo.SearchAction = layer.SearchAction;
						
			// Sort settings are taken from the table master's data source and overwrite the
			// FilterInfo sort values written earlier. With no data source only the column name is
			// cleared and the direction keeps its previous value.
			IDataSource ds = layer?.TableMaster?.ToDataSource();
			layerInfo.FilterInfo.SortColumnName = ds?.SortProperty?.Name;
			if (ds != null)
			{
				layerInfo.FilterInfo.SortDirection = (EasyView.WorkbookInfo.Layers.SortDirection)ds.SortDirection;
			}

			foreach (MODEL.DataColumns.DataColumnModel c in layer.ColumnsSearch)
			{
				// Search lists contain only uploaded columns. The bracket-reference rule used for
				// data and filter columns does not apply here.
				if (c.Upload)
				{
					EasyView.WorkbookInfo.Layers.Column col =
						new EasyView.WorkbookInfo.Layers.Column
						{
							Name = c.Name,
							Caption = c.Caption,
							DisplayCaption = true,
							Hidden = !c.Upload,
							DataType = c.DataType,
							Alignment = c.FormatAlignment,
							HeaderAlignment = c.HeaderFormatAlignment,
							ForeColor = c.ForeColor,
							FontStyle = c.FontStyle,
							HeaderFontStyle = c.HeaderFontStyle,
							HeaderForeColor = c.HeaderForeColor,
							Width = c.Width
						};
					layerInfo.SearchInfo.Columns.Add(col);
				}
			}

			////Eine Suche ohne Suchspalten macht nicht viel Sinn
			if (layerInfo.SearchInfo.Columns.Count == 0)
			{
				layerInfo.SearchInfo.Mode = EasyView.WorkbookInfo.Layers.SearchInfoMode.None;
			}
		}

		#endregion

		#region Layer Displayrange

		/// <summary>
		/// Appends one DisplayRange per zoom level 1 to 20 to layerInfo. It writes nothing when
		/// either argument is null, when the component has neither a display-range nor a scale
		/// controller, or when no GeographicArea parent is found.
		/// </summary>
		private void GenerateDisplayRangeToXml(
			EasyView.WorkbookInfo.Layers.LayerInfo layerInfo,
			WindowlessComponent wc,
			App.Doc.EMDocument document)
		{
			if ((wc == null) || (layerInfo == null))
			{
				return;
			}

			DisplayRangeSettings visRange = wc.CustomVisibilityController as DisplayRangeSettings;
			DefaultScaleController scale = wc.CustomSignatureScalingController as DefaultScaleController;

			List<IScaleDependentStyleDescription> visStyles =
				 BriveVik.Easymap.Controls.TreeNodeExplorer.WindowlessComponentNode.GetScaleDependentStyles(
					 wc).ToList();

			// This return happens even when scale-dependent styles exist, so such a component gets
			// no display ranges without one of the two controllers.
			if (visRange == null && scale == null)
			{
				return;
			}
			// A present but disabled display range is dropped, which later counts as visible at
			// every scale, the same as having no range.
			if (!visRange?.Enabled ?? false)
			{
				visRange = null;
			}

			////Virtuelle Children erlauben
			if (wc is IVirtualChildProvidingLayer)
			{
				IVirtualChildProvidingLayer vCLayer = (IVirtualChildProvidingLayer)wc;
				// Only the first virtual child is checked: if its scale adaption does not affect
				// location, the whole layer is written with scale factor 1.
				if (vCLayer.VChildCount > 0)
				{
					WindowlessComponent ltcChild = vCLayer.GetVChild(0) as WindowlessComponent;
					if ((ltcChild != null) && !ltcChild.GetScaleAdaptionAffectsLocation())
					{
						scale = null;
					}
				}
			}

			////Albersca aus der Karte holen
			GeographicArea map = wc.FindTypedParent<GeographicArea>();
			if (map == null)
			{
				return;
			}

			MapScale mapScales = map.GetMapScaleRanges();
			Paper paper = map.FindTypedParent<Paper>();
			bool customScale = paper.ScaleCalculationMode == ScaleCalculationModes.Custom;

			// Example: at zoom level 5 the metric scale from MetricScaleForZoomlevel is passed to
			// CalcScaleAdaption. A NaN or infinite result, or no scale controller, gives
			// ScaleFactor 1.
			for (int zl = 1; zl <= 20; zl++)
			{
				float metricScale = BriveVik.Easymap.App.Export.TileExport.MercatorTileExportDocument.MetricScaleForZoomlevel(map, zl);
				float newScaleAdaption = metricScale;
				if (scale != null)
				{
					newScaleAdaption = scale.CalcScaleAdaption(metricScale);
				}

				if (scale == null || float.IsNaN(newScaleAdaption) || float.IsInfinity(newScaleAdaption))
				{
					newScaleAdaption = 1;
				}

				// In Custom scale mode the visibility test uses the largest scale denominator of
				// the zoom level's range; otherwise it uses the map's current scale, which is the
				// same for all twenty levels.
				int scaleForVis = customScale
					? mapScales.GetRangeFromZoomlevel(zl).ScaleDenominatorMax
					: (int)DefaultScaleVisibilityController.GetCurrentMapScale(wc.FindTypedParent<GeographicArea>());

				bool vis = false;
				// Scale-dependent styles take precedence: the level is visible if any style covers
				// the scale. Without styles, visibility follows the display range, and a missing
				// range means visible.
				if (visStyles.Count > 0)
				{
					foreach (IScaleDependentStyleDescription s in visStyles)
					{
						if (s.IsInRange(scaleForVis))
						{
							vis = true;
							break;
						}
					}
				}
				else if ((visRange == null) || (visRange.GetDisplayRange(scaleForVis) != null))
				{
					vis = true;
				}

				EasyView.WorkbookInfo.Layers.DisplayRange dr =
					new EasyView.WorkbookInfo.Layers.DisplayRange
					{
						ZoomLevel = zl,
						Visible = vis,
						ScaleFactor = newScaleAdaption
					};
				layerInfo.DisplayRanges.Add(dr);
			}
		}
		#endregion

		#region CustomReports to Xml

		/// <summary>
		/// Returns null for reports not marked for upload or when the document has no object at the
		/// "__N"-prefixed caption path. Otherwise it builds a Report whose ReportLayers hold one
		/// entry per displayable page.
		/// </summary>
		private EasyView.WorkbookInfo.Reports.Report AddReportToXml(
			MODEL.ReportModel report,
			App.Doc.EMDocument document,
			GeographicArea map)
		{
			if (!report.Upload)
			{
				return null;
			}

			App.Reporting.WindowlessComponents.EMReportWindowlessComponent oldImp =
				report.Master as App.Reporting.WindowlessComponents.EMReportWindowlessComponent;
			App.Reporting.WindowlessComponents.EMReportWindowlessComponent imp =
				document.FindObjectByCaptionPath("__N" + oldImp.Name) as App.Reporting.WindowlessComponents.EMReportWindowlessComponent;

			if (imp == null)
			{
				return null;
			}

			imp.Visible = report.Upload;

			if (!imp.Visible)
			{
				return null;
			}

			EasyView.WorkbookInfo.Reports.Report r = new EasyView.WorkbookInfo.Reports.Report();
			r.Caption = imp.Caption;
			r.Name = "__N" + imp.Name;

			App.Reporting.IterationController.EMInseldarstellungIterationController ic =
				imp.Report?.IterationController as App.Reporting.IterationController.EMInseldarstellungIterationController;

			WindowlessComponent c = GetControllingLayer(imp.Report);
			r.ControllingLayerCaption = c?.Caption;
			// The controlling layer name is prefixed only when present; an empty or missing name
			// is written as null.
			r.ControllingLayerName = string.IsNullOrEmpty(c?.Name) ? null : "__N" + c.Name;

			r.ReportPermissionSet = report.ReportPermissionSet;

			r.DefaultReportLayerCaption = imp.Report.GetTextForNoReport();

			#region Ic-Case

			float areaRectangle = 0;
			RectangleF largestRectangle = RectangleF.Empty;
			if (ic != null)
			{
				// Only FixedScale and AdjustablePageScale set r.Scale; any other option leaves the
				// Report's default.
				switch (ic.ScaleOptions)
				{
					case SimpleReportScaleOptions.FixedScale:
						{
							r.Scale = EasyView.WorkbookInfo.Reports.ReportScale.Fixed;
							break;
						}
					case SimpleReportScaleOptions.AdjustablePageScale:
						{
							r.Scale = EasyView.WorkbookInfo.Reports.ReportScale.Variable;
							break;
						}
				}
			}
			#endregion

			#region Custom-Case

			IIterationController iterationController = imp.Report.IterationController;

			bool group = false;
			// Alphabetical element sorting on an InseldarstellungIterationController makes the
			// finished page list sorted by caption.
			if (iterationController is InseldarstellungIterationController)
			{
				if (((InseldarstellungIterationController)iterationController).ElementSortMode
					== IterationControllers.ElementSortModes.AlphabeticalOrder)
				{
					group = true;
				}
			}

			for (int index = 0; index < iterationController.Count; index++)
			{
				// Pages for which PageDisplaysGesamtansicht is true are not written as report
				// layers.
				if (!imp.Report.PageDisplaysGesamtansicht(index))
				{
					////Wporkbook_wi gibt erst die Header und dann die Isel-Tags an
					////daher ein wenig hässliche try - catch - Konstrukte um den Code 
					////bisher vereinigen zu können.
					string pageTag = null;
					try
					{
						EasyView.WorkbookInfo.Reports.ReportLayer rl =
							new EasyView.WorkbookInfo.Reports.ReportLayer();
						rl.Caption = imp.Report.GetReportHeaderText(index);

						pageTag = iterationController.GetPageTag(index);
						// Header text and page tag are read before this check, so a failure in
						// either is logged even for pages that would be skipped.
						if (!iterationController.IsPageDisplayable(index))
						{
							continue;
						}
						rl.Key = pageTag;

						InitializeReportElement(map, iterationController, index, rl, ref areaRectangle, ref largestRectangle);

						r.ReportLayers.Add(rl);

					}
					catch (ArgumentOutOfRangeException ae)
					{
						TraceHelper.TraceError("Gebietsschlüssel gibt es nicht " + pageTag, ae);
					}

					catch (ArgumentException ae)
					{
						TraceHelper.TraceError("Gebietsschlüssel nicht in Liste vorhanden " + pageTag, ae);
					}

					catch (Exception ae)
					{
						TraceHelper.TraceError("Unbekannter Fehler beim Rausschreiben des Gebietes " + pageTag, ae);
					}
				}
			}

			if (group)
			{
				r.ReportLayers = r.ReportLayers.OrderBy(rl => rl.Caption).ToList();
			}

			#endregion

			////BoundingBox.Größte Seite.
			r.LargestBoundingBox = new EasyView.WorkbookInfo.BoundingBox();
			// The largest page rectangle maps Top and Left to the south-west corner and Bottom and
			// Right to the north-east corner. If no page set a rectangle, the values of
			// RectangleF.Empty are written.
			r.LargestBoundingBox.Southwest.Latitude = largestRectangle.Top;
			r.LargestBoundingBox.Southwest.Longitude = largestRectangle.Left;
			r.LargestBoundingBox.Northeast.Latitude = largestRectangle.Bottom;
			r.LargestBoundingBox.Northeast.Longitude = largestRectangle.Right;

			return r;
		}

		/// <summary>
		/// Writes the page's bounding box into rl and updates the running largest rectangle through
		/// the ref parameters. Controllers other than the two handled kinds leave both unchanged.
		/// </summary>
		private void InitializeReportElement(GeographicArea map,
			IIterationController ic,
			int pageIndex,
			EasyView.WorkbookInfo.Reports.ReportLayer rl,
			ref float areaRectangle,
			ref RectangleF largestRectangle)
		{
			if (ic is InseldarstellungIterationController)
			{
				string str = ic.GetPageTag(pageIndex);
				WindowlessComponent controlLayer = ic.GetControllingLayer();

				WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer virtualLayer = controlLayer as WindowlessComponents.Special.Predefined.IVirtualChildProvidingLayer;
				// The page tag is used as the key of the virtual child; a missing child or a
				// non-virtual controlling layer leaves rl's bounding box untouched.
				WindowlessComponents.Special.Predefined.IVirtualChild controlPoint = virtualLayer?.GetVChild(str);

				if (controlPoint != null)
				{
					RectangleF projectedLatLonPoints = controlPoint.Location.Bounds;
					// Bounds are transformed through the map's projection object before being
					// written as latitude and longitude.
					RectangleF oldLatLonPoints = map.ProjectionObject.TransformBounds(projectedLatLonPoints);

					rl.BoundingBox.Southwest.Latitude = oldLatLonPoints.Top;
					rl.BoundingBox.Southwest.Longitude = oldLatLonPoints.Left;
					rl.BoundingBox.Northeast.Latitude = oldLatLonPoints.Bottom;
					rl.BoundingBox.Northeast.Longitude = oldLatLonPoints.Right;

					float rectArea = oldLatLonPoints.Height * oldLatLonPoints.Width;
					// Only a strictly larger area replaces the maximum, so ties keep the earlier
					// page. Example: a 2 by 3 rectangle (area 6) replaces a stored area of 5 but
					// not one of 6.
					if (rectArea > areaRectangle)
					{
						areaRectangle = rectArea;
						largestRectangle = oldLatLonPoints;
					}
				}
			}
			else if (ic is IterationControllers.CombinedIterationController)
			{
				IterationControllers.CombinedIterationController cic = (IterationControllers.CombinedIterationController)ic;
				// A combined page index is split into outer and inner indices, and both
				// controllers write into the same rl, so the inner controller's box overwrites the
				// outer one when both find a virtual child.
				int outerPageindex = cic.GetOuterControllerPageIndex(pageIndex);
				int innerPageindex = cic.GetInnerControllerPageIndex(pageIndex);
				this.InitializeReportElement(map,
					cic.OuterController,
					outerPageindex,
					rl,
					ref areaRectangle,
					ref largestRectangle);

				this.InitializeReportElement(map,
					cic.InnerController,
					innerPageindex,
					rl,
					ref areaRectangle,
					ref largestRectangle);
			}
		}
		#endregion

		#region display Ranges to XML

		/// <summary>
		/// Must run after wbInfo.Views and their Layers are filled. Map grids and scale bars are
		/// skipped, and each other layer is looked up in the document by its name as caption path.
		/// </summary>
		public void ApplyDisplayRanges(
			EasyView.WorkbookInfo.WorkbookInfo wbInfo,
			App.Doc.EMDocument document)
		{
			////Adding DisplayRanges
			foreach (EasyView.WorkbookInfo.View view in wbInfo.Views)
			{
				foreach (EasyView.WorkbookInfo.Layers.Layer layer in view.Layers)
				{
					if ((layer.Category != EasyView.WorkbookInfo.Layers.LayerCategory.MapGrid)
						&& (layer.Category != EasyView.WorkbookInfo.Layers.LayerCategory.ScaleBar))
					{
						WindowlessComponent ltc = document.FindObjectByCaptionPath(layer.Name) as WindowlessComponent;
						// Only the first LayerInfo of each layer receives display ranges; a layer
						// without one is passed as null and GenerateDisplayRangeToXml returns
						// without changes.
						GenerateDisplayRangeToXml(layer.LayerInfos.FirstOrDefault(), ltc, document);
					}
				}
			}
		}

		#endregion
	}
}
