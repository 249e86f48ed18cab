/*
 * Property-grid model for a background street-map layer, holding the chosen provider, its style,
 * the zoom range, search options and the layer-switcher flag. Assigning StreetMap runs
 * DefineOpacity, DefineStreetMapLayer and DefineVisibleTo in that order, so sibling layer opacity,
 * the selected style and the upper zoom bound follow the provider. The key "noneStreetMap" marks
 * the no-provider choice, and the Show* members named as Condition in the property attributes
 * return 0 for it. Caption and StreetMap changes are reported through the workbook info reached
 * via ContentAndAnalysis, and only when that chain is complete. The migration methods copy
 * settings from a TileProviderLayer and then fall back to the no-provider entry when a user-edited
 * vector layer already uses one of the provider style URLs.
 */
using EasyView.WorkbookInfo;
using EasyView.WorkbookInfo.Layers;
using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Publisher.Model.Attributes;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;
using BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter;
using BriveVik.Easymap.Publisher.Properties;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Layer
{
  [DefaultResourceClass("BriveVik.Easymap.Publisher.Model.Resources")]
  public class StreetMapLayerModel : ICaption, INotifyChanged, IZoomRange
  {
		private StreetMapProviderModel _DefaultStreetMapProvider;
		private StreetMapProviderModel _CurrentStreetMap;

		/// <summary>
		/// Registers the type with the property-spec description provider once, before the first
		/// instance is created.
		/// </summary>
		static StreetMapLayerModel()
    {
			LtPropertySpecTypeDescriptionProvider.Register(typeof(StreetMapLayerModel));
    }

		/// <summary>
		/// ContentAndAnalysis and Management are still null here, so the StreetMap assignment skips
		/// DefineOpacity and NotifyChanged does nothing. Because the default provider is
		/// "noneStreetMap", DefineVisibleTo returns early and the style becomes the placeholder.
		/// </summary>
		public StreetMapLayerModel()
    {
			Caption = "";
      _DefaultStreetMapProvider = CreateDefaultStreetMapProvider();
      StreetMap = _DefaultStreetMapProvider;
      ShowInLayerSwitcher = true;
      // _VisibleFrom starts at -1, so IsValidZoomRange(0, -1) accepts this value. The next line
      // then checks (0, 20), and the max-zoom test is skipped for the no-provider key.
      VisibleFrom = 0;
      VisibleTo = 20;
      SearchEnabled = true;
    }

    /// <summary>
    /// The value -1 means the bound is unset. IsValidZoomRange accepts any pair in which either
    /// side is negative, which lets the first assignments pass.
    /// </summary>
    private string _Caption = Properties.Resources.CaptionBackgroundLayer;
    private string _Name = Properties.Resources.CaptionBackgroundLayer;
    private int _VisibleFrom = -1;
    private int _VisibleTo = -1;

    #region ICaption

    [LTContextMenu]
    [CategoryRes("Cat_Allgemein", 10)]
    [LTPropertyRes("BaseCaption", Order = 1)]
    public string Caption
    {
      get { return _Caption; }
      set
      {
        _Caption = value;
        NotifyChanged("Caption");
      }
    }

    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        _Name = value;
      }
    }

    public int ShowCaption
    {
      get { return 1; }
    }

    public int ShowName
    {
      get { return 0; }
    }

    /// <summary>
    /// Returning false from a ShouldSerializeX method tells designer serialization and the
    /// PropertyGrid to treat the value as unchanged from its default. The other ShouldSerialize
    /// methods below work the same way.
    /// </summary>
    public bool ShouldSerializeCaption()
    {
      return false;
    }

    public bool ShouldSerializeName()
    {
      return false;
    }

    #endregion ICaption

    /// <summary>
    /// Its key "noneStreetMap" is the sentinel that every no-provider check in this class compares
    /// against, ignoring case.
    /// </summary>
    internal static StreetMapProviderModel CreateDefaultStreetMapProvider()
    {
			return new StreetMapProviderModel { Caption = Resources.StreetMapModelNoStreetMap, Key = "noneStreetMap" };
    }

    public ContentAndAnalysisModel ContentAndAnalysis { get; set; }

    public Management Management { get; set; }

    /// <summary>
    /// True for any provider whose key is not "noneStreetMap", compared case-insensitively.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return !System.String.Equals("noneStreetMap", StreetMap.Key, System.StringComparison.InvariantCultureIgnoreCase);
      }
    }

    [LTContextMenu]
    [RefreshProperties(RefreshProperties.All)]
    [CategoryRes("Cat_Allgemein", 10)]
    [LTPropertyRes("StreetMapMap", Order = 2)]
    [TypeConverter(typeof(StreetMapTypeConverter))]
    public StreetMapProviderModel StreetMap
    {
      get
      {
        return _CurrentStreetMap;
      }
      set
      {
        // DefineStreetMapLayer must run before DefineVisibleTo, because the clamp reads the newly
        // chosen style's MaxZoom. For example, with a style MaxZoom of 18 and VisibleTo at 20,
        // VisibleTo becomes 18. With the two calls swapped, the clamp would use the previous
        // style.
        _CurrentStreetMap = value;
        DefineOpacity();
        DefineStreetMapLayer();
        DefineVisibleTo();

        NotifyChanged("StreetMap");
      }
    }

    public bool ShouldSerializeStreetMap()
    {
      return false;
    }

    [LTContextMenu]
    [RefreshProperties(RefreshProperties.All)]
    [CategoryRes("Cat_Allgemein", 10)]
    [LTPropertyRes("ShowInLayerSwitcher", Order = 4, Condition = "ShowShowInLayerSwitcher")]
    [TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
    public bool ShowInLayerSwitcher { get; set; }

    /// <summary>
    /// Returns 1 only when a real provider is selected.
    /// </summary>
    public int ShowShowInLayerSwitcher
    {
      get { return Enabled ? 1 : 0; }
    }

    public bool ShouldSerializeShowInLayerSwitcher()
    {
      return false;
    }

    [LTContextMenu]
    [CategoryRes("Cat_Allgemein", 10)]
    [LTPropertyRes("StreetMapMapType", Condition = "ShowStreetMapLayer", Order = 3)]
    [TypeConverter(typeof(StreetMapLayerTypeConverter))]
    public StreetMapProviderTypeModel StreetMapLayer { get; set; }

    /// <summary>
    /// Returns 0 for a null provider or the no-provider key, and 1 otherwise. ShowVisibleFrom and
    /// ShowVisibleTo repeat the same test.
    /// </summary>
    public int ShowStreetMapLayer
    {
      get
      {
        if (StreetMap == null) return 0;
        if (System.String.Equals("noneStreetMap", StreetMap.Key, System.StringComparison.InvariantCultureIgnoreCase)) return 0;
        return 1;
      }
    }

    public bool ShouldSerializeStreetMapLayer()
    {
      return false;
    }

    [LTContextMenu]
    [CategoryRes("Cat_Zoomlevel", 0)]
		[LTPropertyRes("StreetMapLayerVisibleFrom", Condition = "ShowVisibleFrom", Order = 4)]
    [TypeConverter(typeof(ZoomRangeTypeConverter))]
		public int VisibleFrom {
			get
			{
				return _VisibleFrom;
			}

			set
			{
				// Equal values are ignored. A value rejected by IsValidZoomRange is dropped and
				// the old bound is kept. Neither zoom setter raises NotifyChanged.
				if (_VisibleFrom != value) {
					var isOk = IsValidZoomRange(value, VisibleTo);
					if (isOk) {
						_VisibleFrom = value;
					}
				}
			}
		}

    public int ShowVisibleFrom
    {
      get
      {
        if (StreetMap == null) return 0;
        if (System.String.Equals("noneStreetMap", StreetMap.Key, System.StringComparison.InvariantCultureIgnoreCase)) return 0;
        return 1;
      }
    }

    public bool ShouldSerializeVisibleFrom()
    {
      return false;
    }

    [LTContextMenu]
    [CategoryRes("Cat_Zoomlevel", 0)]
		[LTPropertyRes("StreetMapLayerVisibleTo", Condition = "ShowVisibleTo", Order = 5)]
    [TypeConverter(typeof(ZoomRangeTypeConverter))]
		public int VisibleTo {
			get
			{
				return _VisibleTo;
			}

			set
			{
				if (_VisibleTo != value)
				{
					// The new upper bound is validated against the current lower bound.
					var isOk = IsValidZoomRange(VisibleFrom, value);
					if (isOk) {
						_VisibleTo = value;
					}
				}
			}
		}

		public int ShowVisibleTo
    {
      get
      {
        if (StreetMap == null) return 0;
        if (System.String.Equals("noneStreetMap", StreetMap.Key, System.StringComparison.InvariantCultureIgnoreCase)) return 0;
        return 1;
      }
    }

    public bool ShouldSerializeVisibleTo()
    {
      return false;
    }

    [CategoryRes("Cat_Search", 1)]
    [RefreshProperties(RefreshProperties.All)]
    [LTPropertyRes("SearchEnabled", Condition = "ShowSearchEnabled", Order = 6)]
    [TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
    public bool SearchEnabled { get; set; }

    private bool ShouldSerializeSearchEnabled()
    {
      return false;
    }

    /// <summary>
    /// Returns true for any provider object, including the no-provider entry.
    /// </summary>
    private bool ShowSearchEnabled
    {
      get
      {
        return (StreetMap != null);
      }
    }

    [CategoryRes("Cat_Search", 1)]
    [RefreshProperties(RefreshProperties.All)]
    [LTPropertyRes("SearchAction", Condition = "ShowSearchAction", Order = 7)]
    [TypeConverter(typeof(SearchActionTypeConverter))]
    public SearchAction SearchAction { get; set; }
    
    private bool ShouldSerializeSearchAction()
    {
      return false;
    }

    /// <summary>
    /// Returns 1 only when a provider object exists and SearchEnabled is on.
    /// </summary>
    private int ShowSearchAction
    {
      get
      {
        if (!ShowSearchEnabled) return 0;
        return SearchEnabled ? 1 : 0;
      }
    }

    /// <summary>
    /// Dims the other layers under a street map. The target is 0.7 when a provider is chosen and 1
    /// for "noneStreetMap". With 0.7, every layer with opacity &lt;= 1 is set to 0.7. With 1, every
    /// layer at exactly 0.7 is set back to 1.
    /// </summary>
    private void DefineOpacity()
    {
      // Returns early while ContentAndAnalysis is still unassigned, as it is during construction.
      if (ContentAndAnalysis == null) return;
      if (StreetMap == null) return;

      float newStreetMapOpacity = 0.7f;
			
			if (String.Compare(StreetMap.Key, "noneStreetMap", StringComparison.InvariantCultureIgnoreCase) == 0) {
				newStreetMapOpacity = 1;
			}

      foreach (var child in ContentAndAnalysis.Childs)
      {
        if (child is LayerModel)
        {
          var opacity = (child as LayerModel).Opacity;
          // The test uses the opacity read before the write. Selecting a provider sets 0.4 to 0.7.
          // Switching back to none sets 0.7 to 1 but leaves 0.4 unchanged, and values above 1 are
          // never touched.
          if (opacity <= 1 && newStreetMapOpacity == 0.7f) ((LayerModel)child).Opacity = newStreetMapOpacity;
          if (opacity == 0.7f && newStreetMapOpacity == 1) ((LayerModel)child).Opacity = newStreetMapOpacity;
        }

        // For a child that is both types, this block reads the value the previous block has just
        // written.
        if (child is BaseLayerModel)
        {
          var opacity = (child as BaseLayerModel).Opacity;
          if (opacity <= 1 && newStreetMapOpacity == 0.7f) ((BaseLayerModel)child).Opacity = newStreetMapOpacity;
          if (opacity == 0.7f && newStreetMapOpacity == 1) ((BaseLayerModel)child).Opacity = newStreetMapOpacity;
        }
      }
    }

    private void DefineVisibleTo()
    {
      // Only lowers VisibleTo and never raises it. When no style is selected, the cap is 20.
      if (string.Equals(StreetMap.Key, "noneStreetMap", StringComparison.InvariantCultureIgnoreCase)) return;

      var maxZoomFromSelectedStyle = StreetMapLayer?.MaxZoom ?? 20f;
      if (VisibleTo > maxZoomFromSelectedStyle)
      {
        VisibleTo = Convert.ToInt32(maxZoomFromSelectedStyle);
      }
    }

    /// <summary>
    /// Picks the style for the new provider in this order: a placeholder for "noneStreetMap", no
    /// change when Settings is null, a placeholder for an empty Settings, the "road" entry, and
    /// otherwise the first pair that Settings yields.
    /// </summary>
    private void DefineStreetMapLayer()
    {
      if (StreetMap == null) return;

      if (string.Equals(StreetMap.Key, "noneStreetMap", StringComparison.InvariantCultureIgnoreCase))
      {
        StreetMapLayer = new StreetMapProviderTypeModel { Key = "noneStreetMap", Description = Resources.SelectStreetmap };
        return;
      }

      if (StreetMap.Settings == null) return;

      if (StreetMap.Settings.Count == 0)
      {
        StreetMapLayer = new StreetMapProviderTypeModel { Key = "noSettingsAvailabel", Description = Resources.NoStyleAvailable };
        return;
      }

      if (StreetMap.Settings.ContainsKey("road"))
      {
        StreetMapLayer = StreetMap.Settings["road"];
        return;
      }

      StreetMapLayer = StreetMap.Settings.First().Value;
    }

    /// <summary>
    /// Looks for a vector LayerModel whose master is a tile raster layer with a user-edited style.
    /// It parses that style's URL from the connection string and compares it with the HTTPS and
    /// HTTP URL of every provider style. On the first match it switches to the provider keyed
    /// "noneStreetMap", if the list has one, and stops. It needs Management and ContentAndAnalysis
    /// to be set.
    /// </summary>
    public void MigrateStreetMapProviderVectorLayer()
    {
      var providerList = Management.GetStreetMapProviders();
      var layerList= ContentAndAnalysis.Childs.Where(c => c is LayerModel layer
                                                          && layer.LayerType==LayerTypeEnum.VectorLayer)
                                          .Select(c => (LayerModel)c).ToList();

      bool isFound = false;
      foreach (var layer in layerList)
      {
        var layerTileset = layer.Master as EMMapApiTilesRasterLayer;

        if (layerTileset == null) continue; 

        if (layerTileset.IsStyleEditedByUser)
        {
          var connectionStringArguments = ConnectionStringParser.Parse(layerTileset.ConnectionString);
          var styleToFind = connectionStringArguments.GetStyle();
          if (!string.IsNullOrEmpty(styleToFind.Item2))
          {
            foreach (var street in providerList)
            {
              if (street.Settings == null) continue;

              foreach (var style in street.Settings)
              {
                if (style.Value.UrlHttps != styleToFind.Item2 &&
                    style.Value.UrlHttp != styleToFind.Item2) continue;

                // Matched with case-sensitive ==, unlike the case-insensitive checks elsewhere.
                var emptyProvider=providerList.Where(s => s.Key == "noneStreetMap").FirstOrDefault();  
                if (emptyProvider != null)
                {
                  StreetMap = emptyProvider;
                  // Overrides the placeholder style that the StreetMap setter has just assigned.
                  StreetMapLayer = null;
                }

                // Setting isFound makes each enclosing loop break in turn, so all scanning ends
                // after one match.
                isFound = true;
                break;
              }
              if(isFound) break;
            }
          }
          if (isFound) break;
        }
        if (isFound) break;
      }
    }

    /// <summary>
    /// The zoom bounds are applied before the provider, so each is validated against the current
    /// pair and the current style. For example, with a current range of 0..20 and a new range of
    /// 5..15, the checks are (5,20) and then (5,15).
    /// </summary>
    public void MigrateStreetMapProvider(TileProviderLayer provider)
    {
      var availableProvider = Management.GetStreetMapProviders();

      VisibleFrom = provider.VisibleZoomFrom;
      VisibleTo = provider.VisibleZoomTo;
      SearchEnabled = provider.SearchEnabled;
      SearchAction = provider.SearchAction;
      ShowInLayerSwitcher = provider.ShowInLayerSwitcher;

      foreach (var availablePrv in availableProvider)
      {
        // Keys are compared ignoring case. If nothing matches, StreetMap keeps its current value.
        if (!string.Equals(availablePrv.Key, provider.Key, StringComparison.InvariantCultureIgnoreCase)) continue;
        StreetMap = availablePrv;
        break;
      }

      // The styles come from the provider just chosen, whose setter has already clamped VisibleTo
      // using its default style. When no style key equals MapType, that default stays selected.
      var styles = GetStreetMapProviderTypes();
      foreach (var style in styles)
      {
        if (!string.Equals(style.Key, provider.MapType, StringComparison.InvariantCultureIgnoreCase)) continue;
        StreetMapLayer = style;
        break;
      }

      // Runs last, so a matching user-edited vector layer overrides the migrated provider.
      MigrateStreetMapProviderVectorLayer();
    }

    /// <summary>
    /// Builds new models that copy the key, zoom limits and description, rather than returning the
    /// Settings entries themselves. The description uses the DescriptionLocalized entry for the
    /// current UI culture name, such as "de-DE", when one exists. If Settings is null, the result
    /// is a single "noneSelected" entry.
    /// </summary>
    public IEnumerable<StreetMapProviderTypeModel> GetStreetMapProviderTypes()
    {
      var result = new List<StreetMapProviderTypeModel>();

      if (StreetMap.Settings == null)
      {
        var provider = new StreetMapProviderTypeModel { Key = "noneSelected", Description = Resources.NoneSelected };
        result.Add(provider);
        return result;
      }

      foreach (var pair in StreetMap.Settings)
      {
        var strDescription = pair.Value.Description;

        if (pair.Value.DescriptionLocalized != null 
            && pair.Value.DescriptionLocalized.Count > 0 
            && pair.Value.DescriptionLocalized.ContainsKey(CultureInfo.CurrentUICulture.Name))
        {
          strDescription = pair.Value.DescriptionLocalized[CultureInfo.CurrentUICulture.Name];
        }

        var provider = new StreetMapProviderTypeModel
        {
          Key = pair.Value.Key,
          Description = strDescription,
          MaxZoom = pair.Value.MaxZoom,
          MinZoom = pair.Value.MinZoom,
        };

        result.Add(provider);
      }
      return result;
    }

    /// <summary>
    /// Returns without notifying when any link from ContentAndAnalysis to WorkbookInfo is null.
    /// </summary>
    public void NotifyChanged(string propertyName)
    {
      if (ContentAndAnalysis == null) return;
      if (ContentAndAnalysis.View == null) return;
      if (ContentAndAnalysis.View.WorkbookInfo == null) return;

      ContentAndAnalysis.View.WorkbookInfo.NotifyPropertyChanged(this, propertyName);
    }

    /// <summary>
    /// Accepts any pair with a negative side, since that marks an unset bound.
    /// </summary>
    private bool IsValidZoomRange(int visibleFrom, int visibleTo) {
      if (visibleTo < 0 || visibleFrom < 0) return true;

      // A lower bound above the upper bound shows an error dialog owned by Management.Wizard and
      // is rejected.
      if (visibleFrom > visibleTo) {
        MessageBox.Show(Management.Wizard, Resources.ZoomeRangeNotGreaterFrom, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      if (visibleTo < visibleFrom) {
        MessageBox.Show(Management.Wizard, Resources.ZoomeRangeNotLessTo, Properties.Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }

      // For a real provider, where the key check is case-sensitive, an upper bound above the
      // style's MaxZoom, or above 20 without a style, returns false without a dialog. For example,
      // (3, 21) with no style is rejected.
      if (_CurrentStreetMap != null && _CurrentStreetMap.Key != "noneStreetMap") {
        float maxZoomFromSelectedStyle = StreetMapLayer?.MaxZoom ?? 20;
        if (visibleTo > maxZoomFromSelectedStyle) {
          var error = String.Format(Resources.ZoomeRangeMaxInvalid, StreetMapLayer?.MinZoom, maxZoomFromSelectedStyle);
          return false;
        }
      }

      return true;
    }
  }
}
