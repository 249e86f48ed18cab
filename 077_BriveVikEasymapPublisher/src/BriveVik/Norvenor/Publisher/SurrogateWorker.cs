/*
 * Turns the publisher's view-model tree and its EMDocument into WorkbookInfo objects for
 * publishing. AddMapToXml builds one View per view model. It copies captions, colours and title
 * settings, then takes the map's bounding box and optional start zoom from objects found in the
 * document. Next it walks the content and report children, delegating each layer kind to its own
 * helper. Items whose Upload flag is not true are listed as excluded. Enabled plugin keys are
 * collected on both the view and the workbook, and the view is published only if it ends up with
 * at least one layer.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.DataColumns;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using EasyView.WorkbookInfo;
using EasyView.WorkbookInfo.Reports;
using EasyView.WorkbookInfo.Layers;
using Column = EasyView.WorkbookInfo.Layers.Column;
using BriveVik.Common.Collections;
using BriveVik.WindowlessComponents.Special.GeoTiff;
using BriveVik.Common;
using System.Security.Policy;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.Publisher
{
	public partial class SurrogateWorker
	{
		/// <summary>
		/// viewModelIndex is used only for the logo file name. If every layer helper returns null,
		/// the view is silently left out of wbInfo.Views.
		/// </summary>
		private void AddMapToXml(WorkbookInfo wbInfo, ViewModel viewModel, EMDocument document, int viewModelIndex)
		{
			// The "__N" prefix on Name must match the caption path used to look up the
			// GeographicArea below.
			var view = new View
			{
				Caption = viewModel.Caption,
				MapCaption = viewModel.SheetCaption,
				Name = $"__N{viewModel.Name}",
				Copyright = viewModel.CopyrightText,
				BackgroundColor = ColorTranslator.ToHtml(viewModel.BackgroundColor),
				Tooltip = viewModel.Comment,
				VisibleZoomFrom = viewModel.VisibleFrom,
				VisibleZoomTo = viewModel.VisibleTo,
				ShowContinuesWorld = true,
				ShowCurrentPosition = viewModel.EnableShowCurrentPosition
			};

			AddTitleLogoToXml(view, viewModel, viewModelIndex);

			// If TabState matches no case, InitialTab stays None and HideNav keeps the View's
			// default.
			InitialTab initialTab = InitialTab.None;
			switch (viewModel.TabState)
			{
				case ViewLayerSwitcherStateEnum.TabInfo:
					initialTab = InitialTab.Reports;
					view.ViewSwitcher.HideNav = false;
					break;
				case ViewLayerSwitcherStateEnum.TabLayer:
					initialTab = InitialTab.Layer;
					view.ViewSwitcher.HideNav = false;
					break;
				case ViewLayerSwitcherStateEnum.TabLegend:
					initialTab = InitialTab.Legend;
					view.ViewSwitcher.HideNav = false;
					break;
				case ViewLayerSwitcherStateEnum.TabSearch:
					initialTab = InitialTab.Search;
					view.ViewSwitcher.HideNav = false;
					break;
				case ViewLayerSwitcherStateEnum.NotVisible:
					initialTab = InitialTab.None;
					view.ViewSwitcher.HideNav = true;
					break;
				default:
					break;
			}

			view.ExportPosition = viewModel.ExportPosition;
			view.ViewSwitcher.SearchMethod = viewModel.WorkbookInfo.SearchMethod;
			// HideTitle is reset here so that only a Hidden TitleVisibility turns it on.
			view.ViewSwitcher.HideTitle = false;
			view.TitleVisibility = viewModel.TitleVisibility;
			if (viewModel.TitleVisibility == TitleVisibility.Hidden)
			{
				view.ViewSwitcher.HideTitle = true;
			}
			view.TitleBackgroundColor = ColorTranslator.ToHtml(viewModel.TitleBackgroundColor);
			view.TitleOpacity = viewModel.TitleOpacity;
			view.TitleForeColor = ColorTranslator.ToHtml(viewModel.TitleForeColor);
			view.ViewSwitcher.InitialTab = initialTab;
			view.ViewSwitcher.ViewsTitle = viewModel.WorkbookInfo.Caption;

			// The lookup key is the same "__N"-prefixed name given to the view. The area's
			// projection converts the viewport bounds into the geographic coordinates written to
			// the box.
			var geographicArea = document.FindObjectByCaptionPath($"__N{viewModel.Name}") as GeographicArea;
			var northeastSouthwest = geographicArea.ProjectionObject.TransformBounds(geographicArea.Viewport.Bounds);
			view.BoundingBox.Southwest.Latitude = northeastSouthwest.Top;
			view.BoundingBox.Southwest.Longitude = northeastSouthwest.Left;
			view.BoundingBox.Northeast.Latitude = northeastSouthwest.Bottom;
			view.BoundingBox.Northeast.Longitude = northeastSouthwest.Right;

			// StartZoom is resolved as a caption path to a print area. If nothing matches, the
			// View's StartZoom is left untouched.
			var startzoom = document.FindObjectByCaptionPath(viewModel.StartZoom) as EMDruckbereich;
			if (startzoom != null)
			{
				var transformedParallelogram = startzoom.Location.Transform(startzoom.CompositeTransform);
				transformedParallelogram = startzoom.Location.Transform(geographicArea.InverseTransform);
				// An empty projected rectangle clears StartZoom to null instead of writing a
				// zero-size box.
				var transformedTranformedPolygon = geographicArea.ProjectionObject.TransformBounds(transformedParallelogram.Bounds);
				if (transformedTranformedPolygon.IsEmpty == false)
				{
					view.StartZoom.BoundingBox.Southwest.Latitude = transformedTranformedPolygon.Top;
					view.StartZoom.BoundingBox.Southwest.Longitude = transformedTranformedPolygon.Left;
					view.StartZoom.BoundingBox.Northeast.Latitude = transformedTranformedPolygon.Bottom;
					view.StartZoom.BoundingBox.Northeast.Longitude = transformedTranformedPolygon.Right;
					view.StartZoom.Name = viewModel.StartZoom;
				}
				else
				{
					view.StartZoom = null;
				}
			}

			// Cast is lazy and throws InvalidCastException during the loop if a child does not
			// implement IModelWithChilds.
			var models = viewModel.Childs.Cast<IModelWithChilds>();
			foreach (var model in models)
			{
				if (model is ContentAndAnalysisModel)
				{
					var contentAndAnalysisModel = model as ContentAndAnalysisModel;
					if (contentAndAnalysisModel != null)
					{
						// With several ContentAndAnalysisModel children, the last one's caption
						// wins.
						view.ViewSwitcher.LayersTitle = contentAndAnalysisModel.Caption;
						// Layers are inserted at index 0, so the published order is the reverse of
						// the child order: children A, B, C end up as C, B, A.
						foreach (var layerModelCand in model.Childs)
						{
							if (layerModelCand is LayerModel)
							{
								var layerModel = layerModelCand as LayerModel;
								var layer = AddLayerToXml(wbInfo, layerModel
									, document, view);
								if (layer != null)
								{
									view.Layers.Insert(0, layer);
								}
							}
							else if (layerModelCand is BaseLayerModel)
							{
								var layer = AddBaseLayerToXml(wbInfo, layerModelCand as BaseLayerModel
									, document, geographicArea);
								if (layer != null)
								{
									view.Layers.Insert(0, layer);
								}
							}
							else if (layerModelCand is StreetMapLayerModel)
							{
								var layer = AddTileProviderToXml(wbInfo, layerModelCand as StreetMapLayerModel);
								if (layer != null)
								{
									view.Layers.Insert(0, layer);
								}
								// The street-map title is set even when AddTileProviderToXml
								// returned null for the "noneStreetMap" key.
								var streetMapLayerModel = layerModelCand as StreetMapLayerModel;
								view.ViewSwitcher.StreetMapTitle = streetMapLayerModel.Caption;
							}
						}
					}
				}
				else if (model is ReportsModel)
				{
					foreach (var reportModelCand in model.Childs)
					{
						var reportModel = reportModelCand as ReportModel;
						var report = AddReportToXml(reportModel, document, geographicArea);
						if (report != null)
						{
							view.Reports.Add(report);
						}
					}
				}
			}

			// Excluded names are gathered from the whole view subtree after all layers and reports
			// have been added.
			AddExcludedElementsToXml(wbInfo, viewModel, view);

			// wbInfo.Plugins is a ';'-joined set shared by all views and deduplicated by
			// splitting. For example, "a;b" plus "b" stays "a;b", while plus "c" it becomes
			// "a;b;c". view.ActivatedPlugins is appended without that check.
			foreach (var plugin in viewModel.ActivatedPlugins)
			{
				if (plugin.IsEnabled)
				{
					if (string.IsNullOrEmpty(wbInfo.Plugins))
					{
						wbInfo.Plugins = plugin.Key;
					}
					else if (!wbInfo.Plugins.Split(';').Contains(plugin.Key))
					{
						wbInfo.Plugins = wbInfo.Plugins + ";" + plugin.Key;
					}

					// Reassigned for every enabled plugin, always with the same view-wide
					// settings.
					view.PluginSettings = viewModel.PluginSettings;

					if (string.IsNullOrEmpty(view.ActivatedPlugins) )
					{
						view.ActivatedPlugins = plugin.Key;
					}
					else 
					{
						view.ActivatedPlugins = view.ActivatedPlugins + ";" + plugin.Key;
					}
				}
			}

			if (view.Layers.Count > 0)
			{
				wbInfo.Views.Add(view);
			}
		}

		/// <summary>
		/// Collects the names of all ViewModels under the workbook model that are not uploaded, so
		/// the whole map is listed as excluded.
		/// </summary>
		private void AddExcludedMapsToXml(WorkbookInfo wbInfo, WorkbookInfoModel model)
		{
			var views = FindByType<ViewModel>(model);
			foreach (var view in views)
			{
				// Parsed as (true == view.Upload) == false, so the test holds whenever Upload is
				// not true.
				if (true == view.Upload == false)
				{
					var name = view?.Name;
					if (!string.IsNullOrEmpty(name))
					{
						wbInfo.Excluded.Add(name);
					}
				}
			}
		}

		/// <summary>
		/// Same rule as for maps, applied to every IUpload item under one view model, with
		/// DataColumnModel items never listed. The direct cast to ICaption throws if an item does
		/// not implement it, since ?. guards only against null.
		/// </summary>
		private void AddExcludedElementsToXml(WorkbookInfo wbInfo, ViewModel viewModel, View view)
		{
			var items = FindByType<IUpload>(viewModel);
			foreach (var item in items)
			{
				if (true == item.Upload == false 
					&& !(item is DataColumnModel))
				{
					var name = ((ICaption)item)?.Name;
					if (!string.IsNullOrEmpty(name))
					{
						view.Excluded.Add(name);
					}
				}
			}
		}

		/// <summary>
		/// A logo is written only when both the image and its path are set. The published name
		/// depends on the index, so index 2 gives "view_logo_2.png", while OriginalFilename keeps
		/// the full source path.
		/// </summary>
		private void AddTitleLogoToXml(View view, ViewModel viewModel, int viewModelIndex)
		{
			if (viewModel.LogoImage == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(viewModel.LogoPath))
			{
				return;
			}

			var fileName = Path.GetFileName(viewModel.LogoPath);
			var publishFilename = string.Format(@"view_logo_{0}.png", viewModelIndex);

			view.Logo.Filename = publishFilename;
			view.Logo.OriginalFilename = viewModel.LogoPath;
			view.Logo.Position = TitleLogoPosition.Center;
		}

		/// <summary>
		/// Returns null for the key "noneStreetMap" in any letter case, so no street layer is
		/// published. Name is a fresh GUID on every call, so it differs between publishes.
		/// </summary>
		private Layer AddTileProviderToXml(WorkbookInfo wbInfo, StreetMapLayerModel layer)
		{
			if (string.Equals(layer.StreetMap.Key, "noneStreetMap", StringComparison.InvariantCultureIgnoreCase))
			{
				return null;
			}

			var tileProviderLayer = new EasyView.WorkbookInfo.Layers.TileProviderLayer();
			tileProviderLayer.Key = layer.StreetMap.Key;
			tileProviderLayer.VisibleZoomFrom = layer.VisibleFrom;
			tileProviderLayer.VisibleZoomTo = layer.VisibleTo;
			tileProviderLayer.MapType = layer.StreetMapLayer.Key;
			tileProviderLayer.Name = Guid.NewGuid().ToString(); 
			tileProviderLayer.Caption = "Straßen";
			tileProviderLayer.Category = LayerCategory.StreetMap;
			tileProviderLayer.Visible = true;
			tileProviderLayer.ShowInLayerSwitcher = layer.ShowInLayerSwitcher;
			tileProviderLayer.ShowOpacitySlider = false;
			tileProviderLayer.SearchEnabled = layer.SearchEnabled;
			tileProviderLayer.SearchAction = layer.SearchAction;
			return tileProviderLayer;
		}

		/// <summary>
		/// Produces one TileLayer named after the master GeographicArea with the "__N" prefix.
		/// layer.Master must be a GeographicArea.
		/// </summary>
		private Layer AddBaseLayerToXml(WorkbookInfo wbInfo, BaseLayerModel layer, EMDocument document, GeographicArea map)
		{
  
			var tileLayer = new EasyView.WorkbookInfo.Layers.TileLayer()
			{
				Caption = layer.Caption,
				Name = $"__N{(layer.Master as GeographicArea).Name}",
				Category = LayerCategory.Geographic,
				Visible = layer.Visible,
				ShowInLayerSwitcher = layer.ShowInLayerSwitcher,
				Opacity = layer.Opacity,
				EnableDragNDrop = layer.View.EnableDragNDrop
			};

			// When Upload is false, ShowOpacitySlider keeps the TileLayer default.
			if (layer.Upload)
			{
				tileLayer.ShowOpacitySlider = layer.ShowOpacitySlider;
			}

			// Each child gets a fresh LayerInfo with every mode read-only and search off.
			foreach (var layerChildCand in layer.Childs)
			{
				var info = new LayerInfo();
				info.Mode = LayerInfoMode.ReadOnly;
				info.DataInfo.Mode = DataInfoMode.ReadOnly;
				info.FilterInfo.Mode = FilterInfoMode.ReadOnly;
				info.FilterInfo.ActionMode = FilterActionMode.ReadOnly;
				info.SearchInfo.Mode = SearchInfoMode.None;

				if (layerChildCand is LayerModel)
				{
					var model = layerChildCand as LayerModel;
					// Only object and topo layers are listed, and they are added even when not
					// uploaded, with Visible equal to Upload. The matching document component's
					// Visible is also changed, which alters the EMDocument itself.
					if (model.IsObject || model.IsTopoLayer)
					{
						var namedObject = document.FindNamedObject(model.Name) as WindowlessComponent;
						if (namedObject != null)
						{
							namedObject.Visible = model.Upload;
						}
					
						info.Name = $"__N{model.Name}";
						info.Caption = model.Caption;
						info.Visible = model.Upload;

						tileLayer.LayerInfos.Add(info);
					}
				}
				else if (layerChildCand is LegendsModel)
				{
					var legendsModels = layerChildCand as LegendsModel;

					foreach (var legendModel in legendsModels.Childs.Cast<LegendModel>())
					{
						AddLegendsToXml(wbInfo, document, legendModel, info, map);
					}

					// A legends child adds its info only if AddLegendsToXml put at least one
					// legend into it.
					if (info.Legends.Count > 0)
					{
						tileLayer.LayerInfos.Add(info);
					}
				}

			}


			// Lists geographic layers that are disabled or not uploaded as read-only entries.
			// Search columns, sorting and legends are filled in only when SearchEnabled is true.
			foreach (var childCand in layer.ContentAndAnalysis.Childs)
			{
				if (childCand is LayerModel)
				{
					var model = childCand as LayerModel;
					if (model.IsGeographicLayer)
					{
						if (model.Enabled == false || model.Upload == false)
						{
							var info = new LayerInfo();
							info.Caption = model.Caption;
							info.Name = $"__N{model.Name}";
							info.Mode = LayerInfoMode.ReadOnly;
							info.DataInfo.Mode = DataInfoMode.ReadOnly;
							info.FilterInfo.Mode = FilterInfoMode.ReadOnly;
							info.FilterInfo.ActionMode = FilterActionMode.ReadOnly;

							info.SearchInfo.TableName = $"__N{model.Name}";
							info.SearchInfo.TableCaption = model.Caption;

							info.SearchInfo.Mode = SearchInfoMode.None;
							info.SearchInfo.SearchAction = SearchAction.None;

							if (model.SearchEnabled)
							{
								info.SearchInfo.Mode = SearchInfoMode.FullOptions;
								info.SearchInfo.SearchAction = model.SearchAction;

								// table is null when TableMaster is missing or is not an
								// ILTComponent. SortColumnName then stays null and SortDirection
								// is not set.
								var table = (model?.TableMaster as ILTComponent)?.ToDataSource();
								info.SearchInfo.SortColumnName = table?.SortProperty?.Name;
								if (table != null)
								{
									// The direction is cast through ListSortDirection, so its
									// numeric value carries over unchanged to the workbook enum.
									info.SearchInfo.SortDirection = (EasyView.WorkbookInfo.Layers.SortDirection)(System.ComponentModel.ListSortDirection)(table == null ? null : (System.ComponentModel.ListSortDirection?)table.SortDirection);
								}

								// KeyColumnName is copied only when a table master exists.
								if (model.TableMaster != null)
								{
									info.SearchInfo.KeyColumnName = model.TableKeyColumnName;
								}

								foreach (var column in model.ColumnsSearch)
								{
									var c = new Column()
									{
										Name = column.Name,
										Caption = column.Caption,
										Hidden = !column.Upload,
										DataType = column.DataType,
										Alignment = column.FormatAlignment,
										HeaderAlignment = column.HeaderFormatAlignment,
										ForeColor = column.ForeColor,
										FontStyle = column.FontStyle,
										HeaderFontStyle = column.HeaderFontStyle,
										HeaderForeColor = column.HeaderForeColor,
										Width = column.Width
									};
									info.SearchInfo.Columns.Add(c);
								}

								var models = childCand as IModelWithChilds;
								if (models != null)
								{
									foreach (var item in models.Childs)
									{
										if (item is LegendsModel)
										{
											var legendsModels = item as LegendsModel;

											foreach (var legendModel in legendsModels.Childs.Cast<LegendModel>())
											{
												AddLegendsToXml(wbInfo, document, legendModel, info, map);
											}
										}
									}
								}
							}

							tileLayer.LayerInfos.Add(info);
						}
					}
				}
			}

			// If no LayerInfo is visible, including when the list is empty, the tile layer is
			// removed from the layer switcher whatever the model asked for.
			var visibleLayers = tileLayer.LayerInfos.Where(li => li.Visible);

			if (visibleLayers.Count() == 0)
			{
				tileLayer.ShowInLayerSwitcher = false;
			}

			return tileLayer;
		}
	}
}
