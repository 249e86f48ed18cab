/*
 * Exposes the map-drawing, coordinate, default-page, shapefile, map API, tile-cache and export
 * settings of the global settings object to a property grid, whose attributes pick the tab,
 * category, order and visibility condition of each entry. Most properties come with a
 * ShouldSerializeX/ResetX pair, the System.ComponentModel convention the grid uses to tell a
 * changed value from its default and to offer a reset. Values live in static members of other
 * components, in the registry under "Settings", or in both. Setters that use both write one and
 * apply the other. The Init methods and InitMelraniaDefaults push stored registry values into
 * those static members. Some map API setters also call DocumentHelper.ReloadMaps, so a change
 * reaches maps that are already open.
 */
using System;
using System.ComponentModel;
using System.Net.Cache;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms.Design.Generic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Printing.TypeConverter;
using BriveVik.Easymap.App.Printing.TypeEditors;
using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;
using BriveVik.Export.ImageFormats;
using BriveVik.BrinoVik;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MapApi.PhysicalMap;
using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;
using BriveVik.Services;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.WindowlessComponents;
using Predefined = BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.TypeConverter;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Easymap
{
    public partial class GlobalSettings : IDisposable
    {
        #region Drawing Quality

        /// <summary>
        /// Applies a drawing quality and returns the quality that actually took effect. If setting
        /// it throws, the error is reported, and for any quality other than GDI it falls back to
        /// GDI. The host control's drawing mode is then derived from the quality in effect.
        /// </summary>
        public AssemblyGlobalProperties.DrawingQuality SetDrawingQuality(AssemblyGlobalProperties.DrawingQuality value)
        {
            try
            {
                AssemblyGlobalProperties.DefaultDrawingQuality = value;
            }
            catch (Exception ex)
            {
                // The error is reported first, so a failed high quality still shows up in the
                // trace even though the fallback below hides it from the caller.
                TraceHelper.TraceAndReportError(string.Format("Error setting DrawingQuality to {0}", value), ex, true, true);
                if (value != AssemblyGlobalProperties.DrawingQuality.GDI)
                {
                    //Exception durch zu hohe Qualität ausgelöst -> Fallback auf GDI
                    value = AssemblyGlobalProperties.DrawingQuality.GDI;
                    AssemblyGlobalProperties.DefaultDrawingQuality = value;
                }
            }

            // Reads the static value back instead of using value, so the drawing mode matches what
            // was really stored. GDI maps to DrawingModeEnum.GDI, and every other quality maps to
            // GdiPlus.
            if (AssemblyGlobalProperties.DefaultDrawingQuality == AssemblyGlobalProperties.DrawingQuality.GDI)
                WindowlessHostControl.DrawingMode = DrawingModeEnum.GDI;
            else
                WindowlessHostControl.DrawingMode = DrawingModeEnum.GdiPlus;

            // After a fallback this is GDI rather than the requested quality, and the
            // DrawingQuality setter persists exactly this value.
            return value;
        }

        /// <summary>
        /// OS-dependent default: GDI below Windows 7, GdiPlus from Windows 7 on. It is the registry
        /// fallback in InitMelraniaDefaults and the reference value for ShouldSerialize and Reset.
        /// </summary>
        private AssemblyGlobalProperties.DrawingQuality DefaultDrawingQuality
        {
            get
            {
                if (!OSVersionCheck.IsWin7OrAbove)
                    return AssemblyGlobalProperties.DrawingQuality.GDI;

                return AssemblyGlobalProperties.DrawingQuality.GdiPlus;
            }
        }


        /// <summary>
        /// Drawing quality of the maps. The quality in effect is stored in the registry, so it
        /// applies again at the next start (InitMelraniaDefaults).
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_LTIntern", 0)]
        [LTPropertyRes("DrawingQuality", Order = 11, Condition = "ShowExtendedProperties")]
        [ExtendedProperty]
        [TypeConverter(typeof(DrawingQualityConverter))]
        public AssemblyGlobalProperties.DrawingQuality DrawingQuality
        {
            get
            {
                return AssemblyGlobalProperties.DefaultDrawingQuality;
            }
            set
            {
                // The registry gets the applied value, not the requested one. For example, if
                // GdiPlus throws, GDI is stored, so the next start does not retry the failing
                // quality.
                AssemblyGlobalProperties.DrawingQuality applied = SetDrawingQuality(value);
                Registry.Default.WriteValue("Settings", "DrawingQuality", (int)applied);
            }
        }

        private bool ShouldSerializeDrawingQuality()
        {
            // The default depends on the OS, so the same stored quality can count as changed on
            // one machine and as default on another.
            return DrawingQuality != DefaultDrawingQuality;
        }

        private void ResetDrawingQuality()
        {
            // The order matters. The setter writes the key first and ResetValue then removes it;
            // in the other order the setter would write the key back.
            DrawingQuality = DefaultDrawingQuality;
            // Removing the key makes InitMelraniaDefaults fall back to the OS default on the next
            // start.
            Registry.Default.ResetValue("Settings", "DrawingQuality");
        }

        #endregion

        #region MelraniaTopoBorderMaskAlgorithm

        /// <summary>
        /// Runs once per instance and restores the registry-backed map drawing settings into the
        /// static components that use them.
        /// </summary>
        public void InitMelraniaDefaults()
        {
            try
            {
                if (_MelraniaDefaultsInitialized)
                {
                    return;
                }

                // The flag is set before any work. A failure further down is therefore not retried
                // on a later call.
                _MelraniaDefaultsInitialized = true;

                // The stored value is an int cast of the enum. A missing key falls back to the OS
                // default from DefaultDrawingQuality.
                int iDrawingQuality = Registry.Default.ReadValue("Settings", "DrawingQuality", (int)DefaultDrawingQuality);
                // Assigning through the property runs SetDrawingQuality, including its GDI
                // fallback, and rewrites the registry with the applied value.
                DrawingQuality = (AssemblyGlobalProperties.DrawingQuality)iDrawingQuality;

                // The read-then-assign pair loads the stored mode and pushes it into
                // MGeographie.BoundTextDrawMode through the setter. The setter also rewrites the
                // key, or removes it when the mode is Flip90.
                var temp = MelraniaBoundTextDrawMode;
                MelraniaBoundTextDrawMode = temp;
            }
            catch (Exception ex)
            {
                // Errors are only traced, so startup goes on with whatever settings were applied
                // before the failure.
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Algorithmus, um die Topolinien von Gebietshintergründen zu (teilweise) entfernen
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_LTIntern", 0)]
        [LTPropertyRes("MelraniaTopolinienUeberGebietsnummernFiltern", Order = 9, Condition = "ShowExtendedProperties")]
        [ExtendedProperty]
        [TypeConverter(typeof(MelraniaTopoBorderMaskAlgorithmsConverter))]
        public MelraniaTopoBorderLayer.MaskAlgorithms MelraniaTopoBorderMaskAlgorithm
        {
            // Disabled counts as the default for ShouldSerialize and Reset.
            get
            {
                // Lives only in the static MelraniaTopoBorderLayer.DefaultMaskAlgorithm and is not
                // written to the registry here. Disabled counts as the default.
                return MelraniaTopoBorderLayer.DefaultMaskAlgorithm;
            }
            set
            {
                MelraniaTopoBorderLayer.DefaultMaskAlgorithm = value;
            }
        }

        private bool ShouldSerializeMelraniaTopoBorderMaskAlgorithm()
        {
            return MelraniaTopoBorderMaskAlgorithm != MelraniaTopoBorderLayer.MaskAlgorithms.Disabled;
        }

        private void ResetMelraniaTopoBorderMaskAlgorithm()
        {
            MelraniaTopoBorderMaskAlgorithm = MelraniaTopoBorderLayer.MaskAlgorithms.Disabled;
        }

        #endregion

        #region AllowReprojectLayers

        /// <summary>
        /// Allow reprojecting Layers
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_LTIntern", 0)]
        [LTPropertyRes("AllowReprojectLayers", Order = 10, Condition = "ShowExtendedProperties")]
        [ExtendedProperty]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool AllowReprojectLayers
        {
            get
            {
                // No registry backing here: the value lives only in the static
                // AssemblyGlobalProperties.AllowReprojectLayers. false is the default, so only
                // true counts as changed.
                return AssemblyGlobalProperties.AllowReprojectLayers;
            }
            set
            {
                AssemblyGlobalProperties.AllowReprojectLayers = value;
            }
        }

        private bool ShouldSerializeAllowReprojectLayers()
        {
            return AllowReprojectLayers;
        }

        private void ResetAllowReprojectLayers()
        {
            AllowReprojectLayers = false;
        }
        #endregion

        #region MelraniaBoundTextDrawMode

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_LTIntern", 0)]
        [LTPropertyRes("MelraniaBoundTextDrawMode", Order = 11, Condition = "ShowExtendedProperties")]
        [ExtendedProperty]
        [TypeConverter(typeof(BoundTextDrawModesConverter))]
        public BoundTextDrawModes MelraniaBoundTextDrawMode
        {
            get
            {
                // Stored as the enum member name, with Flip90 as the fallback when the key is
                // missing. Enum.Parse throws for a stored name that is not a member of
                // BoundTextDrawModes.
                string strValue = BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "MelraniaBoundTextDrawMode", BoundTextDrawModes.Flip90.ToString());
                return (BoundTextDrawModes)Enum.Parse(typeof(BoundTextDrawModes), strValue);
            }
            set
            {
                // The static is set before the check below, because ShouldSerialize compares
                // MGeographie.BoundTextDrawMode, not the registry. Flip90 removes the key; any
                // other mode writes its name.
                MGeographie.BoundTextDrawMode = value;
                if (ShouldSerializeMelraniaBoundTextDrawMode())
                {
                    Registry.Default.WriteValue("Settings", "MelraniaBoundTextDrawMode", value.ToString());
                }
                else
                {
                    Registry.Default.ResetValue("Settings", "MelraniaBoundTextDrawMode");
                }
            }
        }

        private bool ShouldSerializeMelraniaBoundTextDrawMode()
        {
            // Compares the live static value. The getter, in contrast, reads the registry, so the
            // two can differ until the setter has run.
            return MGeographie.BoundTextDrawMode != BoundTextDrawModes.Flip90;
        }

        private void ResetMelraniaBoundTextDrawMode()
        {
            MelraniaBoundTextDrawMode = BoundTextDrawModes.Flip90;
        }

        #endregion

        #region Ausgabekoordinatensystem

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Mapview_Koordinaten", 6)]
        [LTPropertyRes("OutputCoordinateSystem", Order = 5)]
        [TypeConverter(typeof(ProjectionConverter))]
        public SpatialReference OutputCoordinateSystem
        {
            get
            {
                Verify();
                return Predefined.GeographicArea.FormatPositionProjection.CloneTyped();
            }
            set
            {
                // The projection is stored as a string in the Coordinates encoding.
                // InitOutputCoordinateSystem decodes it with the same encoding, so the two must
                // stay matched.
                string sProjection = SpatialReferenceEncoding.FromSpatialReference(value, SpatialReferenceEncodings.Coordinates);
                Registry.Default.WriteValue("Settings", "OutputCoordinateSystem", sProjection);
                Predefined.GeographicArea.FormatPositionProjection = value;
            }
        }

        private bool ShouldSerializeOutputCoordinateSystem()
        {
            return Registry.Default.IsValueUserSet("Settings", "OutputCoordinateSystem");
        }

        private void ResetOutputCoordinateSystem()
        {
            // After the key is removed, the projection is set to the destination of a
            // WGS84-to-WGS84 projection, that is, geographic WGS84 lat/lon.
            Registry.Default.ResetValue("Settings", "OutputCoordinateSystem");

            Predefined.GeographicArea.FormatPositionProjection = new BriveVik.Projection.Projection(
                SpatialReference.LatLonWGS84, SpatialReference.LatLonWGS84).Destination;
        }
        private void InitOutputCoordinateSystem()
        {
            // A missing key reads as an empty string, and then FormatPositionProjection keeps the
            // value it already had.
            string s = Registry.Default.ReadValue("Settings", "OutputCoordinateSystem", string.Empty);
            if (!string.IsNullOrEmpty(s))
            {
                Predefined.GeographicArea.FormatPositionProjection = SpatialReferenceEncoding.GetSpatialReference(s, SpatialReferenceEncodings.Coordinates);
            }
        }

        #endregion

        #region Decimal Degrees

        /// <summary>
        /// Decimal-Degree oder Grad,Minuten,Sekunden anzeigen
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Mapview_Koordinaten", 6)]
        [LTPropertyRes("UseDecimalDegrees", Order = 6)]
        [TypeConverter(typeof(UseDecimalDegreesTypeConverter))]
        public bool UseDecimalDegrees
        {
            get
            {
                Verify();
                return DegreeFormatter.UseDecimalDegree;
            }
            set
            {
                // The key is "UseDecimalDegree" (singular). The setter, ShouldSerialize, Reset and
                // Init must all use this exact key.
                Registry.Default.WriteValue("Settings", "UseDecimalDegree", value);
                DegreeFormatter.UseDecimalDegree = value;
            }
        }

        private bool ShouldSerializeUseDecimalDegrees()
        {
            return Registry.Default.IsValueUserSet("Settings", "UseDecimalDegree");
        }

        private void ResetUseDecimalDegrees()
        {
            Registry.Default.ResetValue("Settings", "UseDecimalDegree");
            // false matches the default that InitUseDecimalDegrees reads when the key is missing,
            // so a reset gives the same result as a fresh start.
            DegreeFormatter.UseDecimalDegree = false;
        }
        private void InitUseDecimalDegrees()
        {
            // Reads the stored flag into the static DegreeFormatter at startup, with false when
            // the key is missing.
            DegreeFormatter.UseDecimalDegree = Registry.Default.ReadValue("Settings", "UseDecimalDegree", false);
        }
        #endregion

        #region Default Page

        /// <summary>
        /// Seitentyp, der beim Öffnen einer Karte eingestellt wird
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Page_Defaults", 5)]
        [LTPropertyRes("DefaultPage")]
        [Editor(typeof(UIOnLTTypeEditor<PageSettingsEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [Editor(typeof(PageSettingsEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(PageSettingsConverter))]
        public BriveVik.Common.Printing.DeviceIndependentPageSettings DefaultPage
        {
            get
            {
                // The value is re-read and converted on every get; nothing is cached. A null
                // default marks a missing key, and then DeviceIndependentPageSettings.Default is
                // returned.
                string strWert = Registry.Default.ReadValue("Settings", "DefaultPage", (string)null);
                if (strWert == null)
                {
                    return BriveVik.Common.Printing.DeviceIndependentPageSettings.Default;
                }
                // The string is the SerializableTypeConverter form written by the setter. A null
                // result or any conversion error falls back to
                // DeviceIndependentPageSettings.Default, so a damaged value never reaches the
                // caller.
                SerializableTypeConverter converter = new SerializableTypeConverter();
                try
                {
                    BriveVik.Common.Printing.DeviceIndependentPageSettings obj = (BriveVik.Common.Printing.DeviceIndependentPageSettings)converter.ConvertFromString(strWert);
                    if (obj != null)
                    {
                        return obj;
                    }
                    else
                    {
                        return BriveVik.Common.Printing.DeviceIndependentPageSettings.Default;
                    }
                }
                catch
                {
                    return BriveVik.Common.Printing.DeviceIndependentPageSettings.Default;
                }
            }
            set
            {
                SerializableTypeConverter converter = new SerializableTypeConverter();
                // Written as the converter's string form, which is the same format the getter
                // parses.
                string strWert = converter.ConvertToString(value);

                Registry.Default.WriteValue("Settings", "DefaultPage", strWert);
            }
        }

        private bool ShouldSerializeDefaultPage()
        {
            return Registry.Default.IsValueUserSet("Settings", "DefaultPage");
        }

        private void ResetDefaultPage()
        {
            // Removing the key alone is enough to reset, because the getter falls back to
            // DeviceIndependentPageSettings.Default when no key exists.
            Registry.Default.ResetValue("Settings", "DefaultPage");
        }

        #endregion

        #region DefaultPageDisplay

        /// <summary>
        /// Darstellung des Seitenrandes
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Page_Defaults", 5)]
        [LTPropertyRes("Seitenrand")]
        [TypeConverter(typeof(PredefinedPaperMarginPenConverter))]
        public Pen PaperMarginPen
        {
            get
            {
                Verify();
                return Predefined.Paper.PenForMargins;
            }
            set
            {
                // The pen is applied to the static Predefined.Paper and then stored as an int
                // produced by PredefinedPaperMarginPenConverter. InitPaperMarginPen converts that
                // int back into a pen.
                Predefined.Paper.PenForMargins = value;
                int iVal = (int)PredefinedPaperMarginPenConverter.Instance.ConvertTo(value, typeof(int));
                Registry.Default.WriteValue("Settings", "PageMarginDisplay", iVal);
            }
        }

        private bool ShouldSerializePaperMarginPen()
        {
            return Registry.Default.IsValueUserSet("Settings", "PageMarginDisplay");
        }

        private void ResetPaperMarginPen()
        {
            Registry.Default.ResetValue("Settings", "PageMarginDisplay");
            // The reset uses the same default, VisibilenessOld.HighVis, that InitPaperMarginPen
            // uses for a missing key.
            Predefined.Paper.PenForMargins = (Pen)PredefinedPaperMarginPenConverter.Instance.ConvertFrom((int)VisibilenessOld.HighVis);
        }
        private void InitPaperMarginPen()
        {
            // If the converter returns null for the stored int, the current margin pen is kept.
            int iVal = Registry.Default.ReadValue("Settings", "PageMarginDisplay", (int)VisibilenessOld.HighVis);
            Pen pen = (Pen)PredefinedPaperMarginPenConverter.Instance.ConvertFrom(iVal);
            if (pen != null)
            {
                Predefined.Paper.PenForMargins = pen;
            }
        }

        #endregion

        #region ShapeMaxCachedEntities

        /// <summary>
        /// Number of features/entities that the shapefile reader
        /// will keep in memory at once.
        ///     In some cases, a lower value and less memory use can lead to
        ///     more time for opening, because some records might be loaded multiple times.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_ShpFormat", 4)]
        [LTPropertyRes("ShpMaxCachedEntities", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(NumberWithUnitConverter))]
        [NumberWithUnitRes("Elemente")]
        public int ShpMaxCachedEntities
        {
            // Read and written only in the registry, under the key "ShpMaxFeatureCache". The
            // setter does not check the value.
            get
            {
                return Registry.Default.ReadValue("Settings", "ShpMaxFeatureCache", 250000);
            }
            set
            {
                Registry.Default.WriteValue("Settings", "ShpMaxFeatureCache", value);
            }
        }

        private bool ShouldSerializeShpMaxCachedEntities()
        {
            // 250000 here, in Reset and in the getter's fallback must stay equal, or a reset value
            // would count as changed.
            return ShpMaxCachedEntities != 250000;
        }

        private void ResetShpMaxCachedEntities()
        {
            ShpMaxCachedEntities = 250000;
        }
        #endregion

        #region MaxElementsForAutoProjection

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_ShpFormat", 4)]
        [LTPropertyRes("MaxElementsForAutoProjection", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(NumberWithUnitConverter))]
        [NumberWithUnitRes("Elemente")]
        public int MaxElementsForAutoProjection
        {
            get
            {
                return Registry.Default.ReadValue("Settings", "MaxElementsForAutoProjection", 250000);
            }
            set
            {
                // A negative value throws before anything is written, so the registry and the
                // factory keep their old values. 0 is accepted.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                Registry.Default.WriteValue("Settings", "MaxElementsForAutoProjection", value);
                // Pushes the newly stored value into GeographicLayerFactory right away.
                ApplyMaxElementsForAutoProjection();
            }
        }

        private bool ShouldSerializeMaxElementsForAutoProjection()
        {
            return Registry.Default.IsValueUserSet("Settings", "MaxElementsForAutoProjection");
        }

        private void ResetMaxElementsForAutoProjection()
        {
            Registry.Default.ResetValue("Settings", "MaxElementsForAutoProjection");
            // Called after the key is removed, so the factory gets the 250000 fallback. A
            // telemetry entry then records the reset.
            ApplyMaxElementsForAutoProjection();
            BriveVik.Services.Telemetry.LogAction($"{nameof(GlobalSettings)}.{nameof(ResetMaxElementsForAutoProjection)}: Reset", null, null);
        }

        /// <summary>
        /// Copies the registry value, or 250000 when the key is missing, into the static limit on
        /// GeographicLayerFactory.
        /// </summary>
        internal void ApplyMaxElementsForAutoProjection()
        {
            WindowlessComponents.Special.Special.Factories.GeographicLayerFactory.MaxElementsForAutoProjection = MaxElementsForAutoProjection;
        }
        #endregion

        #region CheckProjectionSettings

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_ShpFormat", 4)]
        [LTPropertyRes("CheckProjectionSettings", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [NumberWithUnitRes("Elemente")]
        public bool ShpCheckProjectionSettings
        {
            get
            {
                // true when the key is missing, so only false counts as changed.
                return Registry.Default.ReadValue("Settings", "ShpCheckProjectionSettings", true);
            }
            set
            {
                Registry.Default.WriteValue("Settings", "ShpCheckProjectionSettings", value);
            }
        }

        private bool ShouldSerializeShpCheckProjectionSettings()
        {
            return !ShpCheckProjectionSettings;
        }

        private void ResetShpCheckProjectionSettings()
        {
            ShpCheckProjectionSettings = true;
        }
        #endregion

        #region MapApiClient

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_MapApi", 4)]
        [LTPropertyRes("ShpMapApiUseGeopackage", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShpMapApiUseGeopackage
        {
            get
            {
                // The value is held in the UseGeopackage switch on MapApiPhysicalMap; Save is
                // called after each change.
                return MapApiPhysicalMap.UseGeopackage.Value;
            }
            set
            {
                MapApiPhysicalMap.UseGeopackage.Value = value;
                MapApiPhysicalMap.UseGeopackage.Save();
            }
        }

        private bool ShouldSerializeShpMapApiUseGeopackage()
        {
            return MapApiPhysicalMap.UseGeopackage.IsValueUserSet;
        }

        private void ResetShpMapApiUseGeopackage()
        {
            MapApiPhysicalMap.UseGeopackage.Reset();
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_MapApi", 4)]
        [LTPropertyRes("MapApiBaseUrl", Condition = CondShowProperties)]
        [TypeConverter(typeof(MapApiBaseUrlConverter))]
        [ExtendedProperty]
        public string MapApiBaseUrl
        {
            get
            {
                return MapApiClient.BaseUrlSwitch.Value;
            }
            set
            {
                // The comparison is done before the new value is assigned, so maps reload only on
                // a real change. A reset, by contrast, always reloads.
                bool valueChanged = value != MapApiBaseUrl;
                MapApiClient.BaseUrlSwitch.Value = value;
                MapApiClient.BaseUrlSwitch.Save();

                //DocumentHelper öffnet Maps bei LimitChange
                if (valueChanged)
                {
                    DocumentHelper.ReloadMaps();
                }
            }
        }
        private bool ShouldSerializeMapApiBaseUrl()
        {
            return MapApiClient.BaseUrlSwitch.IsValueUserSet;
        }

        private void ResetMapApiBaseUrl()
        {
            MapApiClient.BaseUrlSwitch.Reset();
            // Reloads without comparing first, even when the URL was already at its default.
            DocumentHelper.ReloadMaps();
        }

        private void ResetMapApi()
        {
            // Resets the whole MapApiClient through its own Reset, not just a single switch.
            MapApiClient.Reset();
        }
        #endregion

        #region MapApiClient AdditionalCategories

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Kartengrundlagen_MapApi", 4)]
        [LTPropertyRes("MapApiCategories", Condition = CondShowProperties)]
        [TypeConverter(typeof(AdditionalCategoriesConverter))]
        [ExtendedProperty]
        public string MapApiAdditionalCategories
        {
            get
            {
                return MapApiClient.AdditionalCategoriesSwitch.Value;
            }
            set
            {
                // Returns early on an equal value, so setting the same categories again does not
                // reload maps.
                if (value == MapApiAdditionalCategories)
                    return;

                // null or empty resets the switch instead of storing an empty string. In both
                // branches the maps are reloaded afterwards.
                if (!string.IsNullOrEmpty(value))
                {
                    MapApiClient.AdditionalCategoriesSwitch.Value = value;
                    MapApiClient.AdditionalCategoriesSwitch.Save();
                }
                else
                {
                    MapApiClient.AdditionalCategoriesSwitch.Reset();
                }

                //DocumentHelper öffnet Maps bei LimitChange
                {
                    DocumentHelper.ReloadMaps();
                }
            }
        }
        private bool ShouldSerializeMapApiAdditionalCategories()
        {
            return MapApiClient.AdditionalCategoriesSwitch.IsValueUserSet;
        }

        private void ResetMapApiAdditionalCategories()
        {
            MapApiClient.AdditionalCategoriesSwitch.Reset();
            DocumentHelper.ReloadMaps();
        }

        #endregion

        #region WMTS caching

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Internetkarten", 3)]
        [ExtendedProperty]
        [LTPropertyRes("TileSetRasterProvider_MaxImageCount", Condition = CondShowProperties)]
        public int TileSetRasterProvider_MaxImageCount
        {
            get
            {
                // Kept only in the static TileSetRasterProvider.MaxImageCount, with no registry
                // write here. 400 is the default used by ShouldSerialize and Reset, and the setter
                // does not check the range.
                return TileSetRasterProvider.MaxImageCount;
            }
            set
            {
                TileSetRasterProvider.MaxImageCount = value;
            }
        }

        private bool ShouldSerializeTileSetRasterProvider_MaxImageCount()
        {
            return TileSetRasterProvider_MaxImageCount != 400;
        }

        private void ResetTileSetRasterProvider_MaxImageCount()
        {
            TileSetRasterProvider_MaxImageCount = 400;
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Internetkarten", 3)]
        [ExtendedProperty]
        [LTPropertyRes("TileSetRasterProvider_ImageCacheLevel", Condition = CondShowProperties)]
        [TypeConverter(typeof(RequestCacheLevelUseCacheYesNoConverter))]
        public RequestCacheLevel TileSetRasterProvider_ImageCacheLevel
        {
            get
            {
                return TileSetRasterProvider.ImageCacheLevel;
            }
            set
            {
                TileSetRasterProvider.ImageCacheLevel = value;
            }
        }

        private bool ShouldSerializeTileSetRasterProvider_ImageCacheLevel()
        {
            // CacheIfAvailable counts as the default, and Reset restores it.
            return TileSetRasterProvider_ImageCacheLevel != RequestCacheLevel.CacheIfAvailable;
        }

        private void ResetTileSetRasterProvider_ImageCacheLevel()
        {
            TileSetRasterProvider_ImageCacheLevel = RequestCacheLevel.CacheIfAvailable;
        }
        #endregion

        #region Export

        #region EmfReferenceDeviceMode

        /// <summary>
        /// Reference Device Mode für EMF
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_GrafikOfficeExporte", 2)]
        [LTPropertyRes("EmfReferenceDeviceMode", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(MetafileImageFormat.ReferenceDeviceModesConverter))]
        public MetafileImageFormat.ReferenceDeviceModes EmfReferenceDeviceMode
        {
            get
            {
                // Kept in the static MetafileImageFormat.DefaultReferenceDeviceMode.
                return MetafileImageFormat.DefaultReferenceDeviceMode;
            }
            set
            {
                // An unchanged value returns before the capability check, so the current mode is
                // never rejected.
                if (value == EmfReferenceDeviceMode)
                    return;
                // If MetafileImageFormat cannot use the mode, the setter throws with the resource
                // message and the static keeps its old mode.
                if (!MetafileImageFormat.CanUseMode(value))
                {
                    throw new Exception(Easymap.App.GlobalSettings_Resources.ErrKeinXpsDrucker);
                }
                MetafileImageFormat.DefaultReferenceDeviceMode = value;
            }
        }

        private bool ShouldSerializeEmfReferenceDeviceMode()
        {
            return EmfReferenceDeviceMode != DefaultReferenceDeviceMode;
        }

        private void ResetEmfReferenceDeviceMode()
        {
            // Goes through the setter, so the reset value also has to pass CanUseMode.
            EmfReferenceDeviceMode = DefaultReferenceDeviceMode;
        }
        #endregion

        #region PDF

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_GrafikOfficeExporte", 2)]
        [LTPropertyRes("PdfExportFormat", Condition = CondShowProperties)]
        [ExtendedProperty]
        [TypeConverter(typeof(PdfExportFormatsConverter))]
        public PdfExportFormats PdfExportFormat
        {
            get
            {
                // Held in the static PdfFormatSelector, with no registry write here. Auto counts
                // as the default.
                return PdfFormatSelector.PdfExportFormat;
            }
            set
            {
                PdfFormatSelector.PdfExportFormat = value;
            }
        }

        private bool ShouldSerializePdfExportFormat()
        {
            return PdfExportFormat != PdfExportFormats.Auto;
        }

        private void ResetPdfExportFormat()
        {
            PdfExportFormat = PdfExportFormats.Auto;
        }
        #endregion

        #endregion
    }
}
