/*
 * Writes the map being exported into a new MELRANIA file. When layer creators are inserted, they
 * are regrouped: label, symbol and non-topological border layers are folded into the creator of
 * their area, point or border layer, then sorted, and the combined bounds are computed. Before the
 * layers are exported, the creators are regrouped again with a hierarchy check, override
 * properties are applied, the per-export caches are reset and the target geography is created.
 * During export, the layer creators share this object's geography, its text and symbol style bags,
 * the converted generalisation, the point snapper and the boundary-type counters. Afterwards, on
 * success, the file is finalised and saved; in every case it is closed, and on failure a file
 * created in this run is deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using BriveVik.BrinoVik;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles.MapCreationSupport;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Creation.Snapping;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using static BriveVik.Projection.DistanceCalculation;
using FontHelper = System.FontHelper;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation {
	/// <summary>
	/// Formatspezifische Ausprägung von <see cref="IPhysicalMapCreator"/>.
	/// </summary>
	[DefaultResourceClass(typeof(Physical_Creation_Resources))]
	public class MelraniaBasedPhysicalMapCreator : BaseFileBasedPhysicalMapCreator, IProjectionSupport, IAvailableDataSourceRequest {

		/// <summary>
		/// Set once by the constructor. Both GetMelraniaGeoDataFormat and InternalGeoDataFormat
		/// return it.
		/// </summary>
		private MelraniaBasedGeoDataFormat
			m_geoDataFormat;

		/// <summary>
		/// Cache flag for GeneralisierungInDestCoords. BeforeExportLayers clears it, so each export
		/// converts the metre value again.
		/// </summary>
		private bool
			m_bGeneralisierungInDestCoordsValid;
		private float?
			m_fGeneralisierungInDestCoords;

		/// <summary>
		/// Cache for PointSnapper. BeforeExportLayers sets it to null, so each export builds a new
		/// snapper from the current settings.
		/// </summary>
		private IPointSnapper
			m_pointSnapper;

		static MelraniaBasedPhysicalMapCreator() {
			// Runs once, before the type is first used, so the registration is in place before any
			// instance exists.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaBasedPhysicalMapCreator));
		}

		/// <summary>
		/// Gibt vor, in welchem Bezugssystem die zu erzeugende Karte vorliegen soll.
		/// </summary>
		[CategoryRes(nameof(Physical_Creation_Resources.UmwandlungDerGeometrie), 6)]
		[LTPropertyRes(nameof(Physical_Creation_Resources.Koordinatensystem), Order = 2),
		System.ComponentModel.TypeConverter(typeof(BriveVik.Maps.Providers.Creation.UI.ProjectionOrDefaultConverter))]
		public SpatialReference CoordinateSystem { get; set; } = SpatialReference.LatLonWGS84;

		/// <summary>
		/// Controlled side effect of Init(CoordinateSystem) during export of map.
		/// </summary>
		internal bool
			InitMelraniaPropertiesPending { get; set; } = true;

		/// <summary>
		/// Handed out and post-incremented by GetNextDefaultGrenztyp: Flächenebene layers draw from
		/// grenztypNextFree, and other non-area types from grenztypNextTopo. BeforeExportLayers
		/// does not reset them, so they keep counting across exports of the same instance.
		/// </summary>
		private ushort
			grenztypNextTopo = 9199,
			grenztypNextFree = 20999;

		/// <summary>
		/// Multiplier the style bag handlers apply to font and symbol sizes. At 1, cloned fonts are
		/// not rescaled.
		/// </summary>
		private float
			m_fProjectionScaleTransform = 1f;


		/// <summary>
		/// Backing list for AvailableDataSourceRequested. GetAvailableDataSources only ever invokes
		/// the entry at index 0.
		/// </summary>
		private List<AvailableDataSourceRequestedHandler> 
			_AvailableDataSourceRequestedHandler = new List<AvailableDataSourceRequestedHandler>();

		/// <summary>
		/// Initialisierung eines <see cref="IPhysicalMapCreator"/> für MELRANIA-Formate.
		/// </summary>
		/// <param name="geoDataFormat">Das Format, in dem die MELRANIA-Datei geschrieben werden soll.</param>
		public MelraniaBasedPhysicalMapCreator(MelraniaBasedGeoDataFormat geoDataFormat) {
			m_geoDataFormat = geoDataFormat;
			InseldarstellungBeruecksichtigen = true;

			// Both bags raise their creation events only while an export runs. The handlers write
			// into Geographie's standard template, so they rely on CreateGeo having run first.
			m_tdBag = new TextStyleBag<ushort>();
			m_tdBag.DefaultID = (ushort)0;
			m_tdBag.CreateNewTransformedStyleRequested += m_tdBag_CreateNewTransformedStyleRequested;

			m_sdBag = new PunctiformStyleBag<ushort>();
			m_sdBag.DefaultID = (ushort)0;
			m_sdBag.CreateNewTransformedStyleRequested += m_sdBag_CreateNewTransformedStyleRequested;

			MelraniaProperties = new MelraniaProperties();
			// Seeds the current usage. OnExportUsageChanged keeps the two in sync afterwards.
			MelraniaProperties.ExportUsage = ExportUsage;

			ShowProperties = true;
		}

		protected MelraniaBasedGeoDataFormat GetMelraniaGeoDataFormat() {
			return m_geoDataFormat;
		}

        protected override IGeoDataFormat InternalGeoDataFormat() {
			return m_geoDataFormat;
		}

		protected override string GetSuggestFilename(string filename) {
			// The barrier extension is applied first, so it survives unless the hierarchy branch
			// below replaces the file name.
			if (MelraniaProperties != null && MelraniaProperties.IsBarrierenMelrania) {
				filename = Path.ChangeExtension(filename, ".bar.melrania");
			}
			MGeographie srcGeo, srcGeoMeta;
			bool hierarchicalCopy = EqualsSourceHierarchy(out srcGeo, out srcGeoMeta);
			if (!hierarchicalCopy) {
				return base.GetSuggestFilename(filename);
			}
			// Keeps the chosen directory but takes the source file's name. For example, target
			// "out/x.melrania" with source file "land.melrania" gives "out/land.melrania".
			return Path.Combine(Path.GetDirectoryName(filename), Path.GetFileName(srcGeo.GetFileName()));
		}

		protected override void OnExportUsageChanged() {
			base.OnExportUsageChanged();

			// Extended properties are shown only for heavyweight exports;
			// InternalShowExtendedProperty also requires ShowProperties.
			ShowExtendedPropertiesCore = ExportUsage == ExportUsages.Heavyweight;

			MelraniaProperties.ExportUsage = ExportUsage;
		}

		protected bool ShowProperties { get; set; }
		protected bool ShowExtendedPropertiesCore { get; set; }
		/// <summary>
		/// The Generalisierung and Snapping properties below name this as their display Condition.
		/// </summary>
		protected bool InternalShowExtendedProperty { get { return ShowProperties && ShowExtendedPropertiesCore; } }

		public bool InseldarstellungBeruecksichtigen { get; set; }

		/// <summary>
		/// Mit Wert belegt, sollen die Koordinaten der MELRANIA-Ebene entsprechend vereinfacht werden.
		/// </summary>
		[CategoryRes(nameof(Physical_Creation_Resources.Generalisierung), 5)]
		[LTPropertyRes(nameof(Physical_Creation_Resources.GeneralisierungInMetern), Order = 4, Condition = nameof(InternalShowExtendedProperty))]
		public float? GeneralisierungInMetern { get; set; }

		[CategoryRes(nameof(Physical_Creation_Resources.Generalisierung), 5)]
		[LTPropertyRes(nameof(Physical_Creation_Resources.GenPolyElim), Order = 5, Condition = nameof(InternalShowExtendedProperty))]
		public float? GeneralisierungInMeternPolygonElim { get; set; }

		[CategoryRes(nameof(Physical_Creation_Resources.Generalisierung), 5)]
		[LTPropertyRes(nameof(Physical_Creation_Resources.SnappingInMetern), Order = 6, Condition = nameof(InternalShowExtendedProperty))]
		public float? SnappingInMetern { get; set; }

		/// <summary>
		/// The metre value is converted once per export to target units at the centre of the first
		/// layer's placement and cached. Without a first layer or projection settings, the raw metre
		/// value is returned uncached, so it is tried again on the next call.
		/// </summary>
		public float? GeneralisierungInDestCoords {
			get {
				if (m_bGeneralisierungInDestCoordsValid) {
					return m_fGeneralisierungInDestCoords;
				}
				// Every link in the chain must exist: the metre value, the target system, a first
				// layer creator, its logical layer and that layer's projection settings.
				if (GeneralisierungInMetern != null && CoordinateSystem != null && this.LayerCreators?.FirstOrDefault() != null && this.LayerCreators.First().LogicalLayer?.ProjectionSettings != null) {
					var c = this.LayerCreators.First().LogicalLayer.ParentPlacement.GetCenter();
					var pro = ProjectionCache.Instance.Get(this.LayerCreators.First().LogicalLayer.ProjectionSettings, CoordinateSystem);
					// The first layer's placement centre is moved into the target system, because
					// coordinates per metre depend on where they are measured.
					c = pro.Transform(c);
					var cpm = DistanceCalculation.GetCoordinatesPerMeter(c, CoordinateSystem);
					// For example, 100 m with an average of 0.00001 coordinates per metre caches
					// 0.001.
					m_fGeneralisierungInDestCoords = (float)(GeneralisierungInMetern * cpm.Average);
					m_bGeneralisierungInDestCoordsValid = true;
					return m_fGeneralisierungInDestCoords;
				}

				// Fallback returns the raw metre value, not target units, and leaves the cache
				// invalid.
				return GeneralisierungInMetern;
			}
		}

		/// <summary>
		/// Built once per export and cached. Null while snapping is unset or 0, or while no layer
		/// with projection settings exists; in those cases it is tried again on the next call.
		/// </summary>
		public IPointSnapper PointSnapper {
			get {
				if (m_pointSnapper != null) {
					return m_pointSnapper;
				}
				// A snapping distance of 0 counts as no snapping, just like an unset value.
				if (SnappingInMetern.HasValue && SnappingInMetern.Value != 0 && CoordinateSystem != null) {
					if (this.LayerCreators?.FirstOrDefault() != null && this.LayerCreators.First().LogicalLayer?.ProjectionSettings != null) {
						var c = this.LayerCreators.First().LogicalLayer.ParentPlacement.GetCenter();
						var pro = ProjectionCache.Instance.Get(this.LayerCreators.First().LogicalLayer.ProjectionSettings, CoordinateSystem);
						c = pro.Transform(c);
						var dps = new DynamicPointSnapper();
						SizeF SnapDistance = SizeF.Empty;
						var cpm = DistanceCalculation.GetCoordinatesPerMeter(c, CoordinateSystem);
						// Each axis gets its own scale. For example, 5 m with DirectionLon
						// 0.000014 and DirectionLat 0.000009 gives a snap size of 0.00007 by
						// 0.000045.
						SnapDistance.Width = (float)(SnappingInMetern.Value * cpm.DirectionLon);
						SnapDistance.Height = (float)(SnappingInMetern.Value * cpm.DirectionLat);
						dps.SnapDistance = SnapDistance;
						m_pointSnapper = dps;
						return m_pointSnapper;
					}
				}
				
				return null;
			}
		}

		private static float RoundIfNearInteger(float f) {
			// Values within 0.01 of a whole number are snapped to it: 2.995 becomes 3, while 2.98
			// stays 2.98.
			if (Math.Abs(Math.Round(f) - f) < 0.01) {
				return (float)Math.Round(f);
			}
			return f;
		}

		/// <summary>
		/// Gibt die formatspezifischen Export-Einstellungen an.
		/// </summary>
		public MelraniaProperties MelraniaProperties { get; internal set; }

		/// <summary>
		/// Handle des derzeit schreibenden MELRANIA-Exports.
		/// </summary>
		public MGeographieExt Geographie { get; private set; }

		/// <summary>
		/// Derived classes can override this to write somewhere other than Filename. CreateGeo uses
		/// the result both to create the file and, without its directory, as the stored file name.
		/// </summary>
		protected virtual string GetMelraniaFileName() {
			return Filename;
		}

		private bool m_bCreatedMelraniaFile;

		private void CreateGeo() {
			// Cleared first, so AfterExportLayers deletes nothing when this method fails before
			// the file is created.
			m_bCreatedMelraniaFile = false;
			
			// The new handle is assigned before the coordinate-system check, so CloseGeo still
			// closes it when that check throws.
			Geographie = new MGeographieExt();
			if (CoordinateSystem == null) {
				throw new InvalidOperationException();
			}

			SpatialReference newCoordinateSystem = CoordinateSystem.GetExpanded();
			string proj4String = SpatialReferenceEncoding.FromSpatialReference(newCoordinateSystem, SpatialReferenceEncodings.Proj4_Legacy);

			// A licence-controlled export without a key fails here, before any file is created.
			if (MelraniaProperties.Lizenzkontrolle && string.IsNullOrEmpty(MelraniaProperties.Lizenzschluessel)) {
				throw new MelraniaCreationException("Die Kartengrundlage soll keine Demoversion sein, es wurde aber kein Lizenzschlüssel angegeben.");
			}
			if (MelraniaProperties.Ebenenzuordnungen == null) {
				// The default layer assignment is built from the creators present now, which is
				// after BeforeExportLayers has regrouped them.
				MelraniaProperties.Ebenenzuordnungen = new MelraniaLayerPropertiesCollection(this.LayerCreators.OfType<MelraniaBasedPhysicalLayerCreator>());
			}
			var lizenzschluessel = MelraniaProperties.Lizenzkontrolle ? MelraniaProperties.UsedLizenzschluessel : null;
			var melrania_filename = GetMelraniaFileName();
			Geographie.Create(lizenzkey: lizenzschluessel, melraniaName: melrania_filename);
			// Set right after Create succeeds, so only a file made by this run can be deleted by
			// AfterExportLayers.
			m_bCreatedMelraniaFile = true;
			Geographie.SetFileName(Path.GetFileName(melrania_filename));
			Geographie.SetProj4Settings(proj4String);

			// Applied last, once the file name and projection are set on the new geography.
			MelraniaProperties.Apply(Geographie);
		}

		private void CreateEbene0() {
		}

		protected virtual void SaveGeo() {
			if (Geographie == null) {
				return;
			}
			float? prevpercent = GetProgressPercent();
			MGeoProgress p = new MGeoProgress();
			// Save progress is reported inside the interval from the current overall percentage up
			// to 100. With no current percentage, the interval starts at 0.
			ProgressHelper.ProzentIntervall ivtl = new ProgressHelper.ProzentIntervall(prevpercent == null ? 0 : prevpercent.Value, 100);
			p.ProgressChanged += (s, e) => {
				RaiseProgressChanged(Physical_Creation_Resources.ProgressSave, ivtl.GetIntervallProzent(e.ProgressPercentage));
			};
			Geographie.SetProgressObject(p);
			try {
				Geographie.Save();
			} finally {
				// Detached in finally, so the handler is removed even when Save throws.
				Geographie.SetProgressObject(null);
			}
		}

		private void CloseGeo() {
			if (Geographie == null) {
				return;
			}
			Geographie.Close();
			// Set to null, so repeated calls to SaveGeo or CloseGeo return early.
			Geographie = null;
		}

		internal RectangleF CommonDstBounds { get; set; }

		private void CalcCommonDstBounds() {
			// Starts empty, so the first layer's bounds are taken as they are. For example,
			// (0,0,10,10) and (5,5,10,10) combine to (0,0,15,15). An empty result from any layer
			// is replaced by the next layer's bounds rather than merged.
			this.CommonDstBounds = RectangleF.Empty;
			foreach (var llc in this.LayerCreators.Cast<MelraniaBasedPhysicalLayerCreator>()) {
				RectangleF dstBounds = llc.GetDestinationBounds();
				if (this.CommonDstBounds.IsEmpty) {
					this.CommonDstBounds = dstBounds;
				} else {
					this.CommonDstBounds = RectangleF.Union(this.CommonDstBounds, dstBounds);
				}
			}
		}

		protected override void AfterInsertLayerCreators() {
			// Regroups without the hierarchy check and renumbers drawing priorities from the
			// inserted order, then measures the combined set.
			CombineToExportableLayers(false, true);

			CalcCommonDstBounds();

			base.AfterInsertLayerCreators();
		}

		protected override void BeforeExportLayers(BeforeExportLayersArgs e) {
			// Regroups again with the hierarchy check but keeps the existing priorities. The
			// hierarchy check throws on non-numeric keys or non-nesting area layers before any
			// file is created.
			CombineToExportableLayers(true, false);

			if (MelraniaProperties != null) {
				if (InitMelraniaPropertiesPending) {
					MelraniaProperties.Init(this);

					MelraniaProperties.UpdateMissingOrCalculatableProperties(this);
				}

				if (e.OverrideProviderSpecificProperties != null) {
					bool srsChanged = false;
					// A SpatialReference override replaces CoordinateSystem. Only a projection
					// that differs by ProjectionComparer triggers the reset below.
					e.OverrideProviderSpecificProperties.IfNotEmptyOrNullThen("SpatialReference",
						srs => {
							var jsrs = SpatialReference.FromStringAutodetectFormat(srs);
							srsChanged = !ProjectionComparer.Instance.Equals(jsrs, CoordinateSystem);
							CoordinateSystem = jsrs;
						});
					if (srsChanged) {
						if (MelraniaProperties != null) {
							// Clearing the level and scale makes
							// UpdateMissingOrCalculatableProperties derive both again for the new
							// system.
							MelraniaProperties.GeoLevel_Koordinatensystem = 0;
							MelraniaProperties.Masstab = null; //Let CUpdate determine them for us
							MelraniaProperties.UpdateMissingOrCalculatableProperties(this);
						}
					}
					
					e.OverrideProviderSpecificProperties.IfNotEmptyOrNullThen("Generalize", sgen => {
						// XmlConvert reads the value culture-invariantly, so "12.5" means 12.5 m
						// whatever the current culture.
						GeneralisierungInMetern = XmlConvert.ToSingle(sgen);
					});

					MelraniaProperties?.ApplySpecificProperties(e.OverrideProviderSpecificProperties);
				}
			}

			// Reset after the overrides above, so the cached generalisation and snapper are
			// rebuilt from the new system and values.
			m_bGeneralisierungInDestCoordsValid = false;
			m_pointSnapper = null;
			base.BeforeExportLayers(e);
			// CreateGeo needs CoordinateSystem, so it must follow the overrides.
			CreateGeo();
			// Cleared after the new geography exists, so styles from an earlier export are
			// registered again in this file's template.
			m_tdBag.Clear();
			m_sdBag.Clear();
		}

		private void RecalcGrenztypen() {
			// Area levels are numbered from 1 up to the count. A level that is not a Gebietsebene
			// throws.
			for (ushort i = 1; i <= Geographie.GetAreaEbenenCount(); i++) {
				var e = (MGeoEbeneExt)Geographie.GetEbene(i, true);
				if (e.GetEbenentyp() != Ebenentyp.Gebietsebene) {
					throw new InvalidOperationException();
				}
				e.RecalcGrenztypen();
			}
		}

		protected override int GetAfterExportLayersProgressWeight() {
			return 5;
		}

		protected override void AfterExportLayers(bool success) {
			base.AfterExportLayers(success);
			// Becomes true only once recalculation and save have both finished. If either throws,
			// the file is deleted and the exception still propagates after finally.
			bool saved = false;
			try {
				if (success) {
					RecalcGrenztypen();
					SaveGeo();
				}
				saved = success;
			} finally {
				CloseGeo();
				// Deletes only a file this run created and did not save. A failing delete is
				// swallowed, so cleanup never hides the original outcome.
				if (!saved && File.Exists(Filename) && m_bCreatedMelraniaFile) {
					try {
						File.Delete(Filename);
					} catch (Exception) {
					}
				}
			}
		}

		protected override IPhysicalLayerCreator InternalCreateNewLayerCreator() {
			return new MelraniaBasedPhysicalLayerCreator(this);
		}

		internal ushort GetNextDefaultGrenztyp(Ebenentyp et) {
			// Area levels get no default boundary type here and are rejected. For example, the
			// first call for a Flächenebene returns 20999 and the next returns 21000.
			if (et == Ebenentyp.Gebietsebene) {
				throw new ArgumentException("et darf nicht Ebenentyp.Gebietsebene sein.");
			}
			if (et == Ebenentyp.Flächenebene) {
				return grenztypNextFree++;
			}
			return grenztypNextTopo++;
		}

		GrenztextIDLookup _GrenztextIDLookup;

		internal GrenztextIDLookup GrenztextIDLookup { 
			get {
				// The cached lookup is dropped when the properties object it was built from
				// differs from the current one.
				if (_GrenztextIDLookup?.MelraniaProperties != this.MelraniaProperties) {
					_GrenztextIDLookup = null;
				}
				if (_GrenztextIDLookup == null) {
					_GrenztextIDLookup = new GrenztextIDLookup(MelraniaProperties);
				}
				return _GrenztextIDLookup;
			}
		}

		public override void ReadXml(XmlReader reader) {
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			// The coordinate system is read before the base elements. WriteXml writes them in the
			// same order, and the two must stay matched.
			CoordinateSystem = rh.ReadSpatialReference("CoordinateSystem");
			rh.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer) {
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteSpatialReference("CoordinateSystem", CoordinateSystem);
			wh.WriteBaseClass(base.WriteXml);
		}

		#region IProjectionSupport Members

		public bool SupportsOutputProjections {
			get { return true; }
		}

		public SpatialReference GetPreferredCoordinateSystem() {
			// Returning null states that there is no preferred coordinate system.
			return null;
		}

		public virtual bool AllowLtSpecificCoordinateSystems {
			get { return true; }
		}
		#endregion

		internal static Color ToDisabledColor(Color c) {
			// Lightened, then greyed. The style handlers use this for the locked variants of
			// colours.
			c = c.Light();
			c = c.ToGreyscale();
			return c;
		}

		internal static Pen ToDisabledPen(Pen p) {
			if (p == null) {
				return null;
			}
			// The pen is cloned first, so the caller's pen keeps its colour.
			p = (Pen)p.Clone();
			p.Color = ToDisabledColor(p.Color);
			return p;
		}

		internal static Brush ToDisabledBrush(Brush b) {
			if (b == null) {
				return null;
			}
			// The brush is reduced to one representative colour, which is disabled and put back
			// with ReplaceColor.
			Color c = CommonBrush.GetRepresentativeColor(b);
			c = ToDisabledColor(c);
			b = CommonBrush.ReplaceColor(b, c);
			return b;
		}

		internal float ProjectionScaleTransform { 
			get {
				return m_fProjectionScaleTransform;
			}
			set {
				m_fProjectionScaleTransform = value;
			}
		}

		TextStyleBag<ushort>
			m_tdBag;

		internal TextStyleBag<ushort> GetTextStyleBag() {
			return m_tdBag;
		}

		void m_tdBag_CreateNewTransformedStyleRequested(object sender, TextStyleBag<ushort>.CreateNewTransformedStyleRequestedArgs e) {
			// Raised by the text style bag for a style it has no ID for yet. It reuses the
			// presentation of a textual or combined style when one exists, otherwise builds one
			// from the style's font and brush. It then moves the ID past forbidden values,
			// registers the result in the standard template and reports the ID back.
			MTextdarstellung originalTd = null;
			var ts = e.Style as TextualStyle;
			if (ts != null) {
				originalTd = ts.Textdarstellung;
			}
			var ctss = e.Style as CombinedTextSymbolStyle;
			if (ctss != null) {
				originalTd = ctss.TextualStyle.Textdarstellung;
			}
			MTextdarstellung td = null;
			if (originalTd != null) {
				td = originalTd.CloneTyped();
				if (ProjectionScaleTransform != 1) {
					// A reused presentation keeps everything except its font, which is rescaled
					// unless the transform is 1.
					td.m_lfSchriftart = FontHelper.Scale(td.m_lfSchriftart, ProjectionScaleTransform);
				}
			} else {
				td = new MTextdarstellung();
				float fontsize = e.Style.Font.Size * ProjectionScaleTransform;
				// A size in meters on the earth (as a shapefile's label layer gives it) becomes map units by the map's
				// coordinates per meter; the projection's scale is for sizes in the source's coordinates.
				var first = this.LayerCreators?.FirstOrDefault()?.LogicalLayer;
				// Only MetersOnEarth sizes are converted, and only when a first layer with
				// projection settings exists. Otherwise the scaled font size above stands.
				if (e.Style.Unit == Layout.Styles.Units.MetersOnEarth && CoordinateSystem != null && first?.ProjectionSettings != null) {
					var c = ProjectionCache.Instance.Get(first.ProjectionSettings, CoordinateSystem).Transform(first.ParentPlacement.GetCenter());
					fontsize = (float)(e.Style.Font.Size * DistanceCalculation.GetCoordinatesPerMeter(c, CoordinateSystem).Average);
				}
				// The font is built in World units, so its size is in map coordinates rather than
				// points.
				td.m_lfSchriftart = new Font(e.Style.Font.FontFamily, fontsize, e.Style.Font.Style, GraphicsUnit.World);

				td.m_crVg = CommonBrush.GetRepresentativeColor(e.Style.Brush);
				td.m_crVgLocked = ToDisabledColor(td.m_crVg);

				// Hintergrund kann durch Transparenz gezeichnet werden,
				// es muss aber eine Vorgabe sein, da sonst
				// der Hintergrund schwarz-blau appliziert wird.
				td.m_crHg = Color.White;
				td.m_crHgLocked = Color.Gray;

				td.m_strLegendentext = e.CaptionProposal;
				td.m_bBorder = false;
				td.m_bTransparent = true;

				// The new ID lies above both the template's highest ID and 10000: a maximum of
				// 10005 gives 10006, and a maximum of 42 gives 10001.
				td.m_wID = Math.Max(Geographie.GetStandardTemplate().GetMaxTextdarstellungID(), (ushort)10000);
				td.m_wID++;
			}
			// A collision first jumps 20, then steps by 1. For example, with 10001 and 10021
			// forbidden, 10001 ends up as 10022.
			if (e.ForbiddenIDs.Contains(td.ID)) {
				td.ID += 20;
			}
			while (e.ForbiddenIDs.Contains(td.ID)) {
				td.ID++;
			}

			// Invisible presentations are still registered; they only produce a warning.
			if (td.Invisible) {
				LogWarning(PointF.Empty, "Textdarstellungen", "Textdarstellung {0} steht auf unsichtbar. Das kann zu Problemen mit alten Viewer-Anwendungen führen.", td.Legendentext);
			}
			Geographie.GetStandardTemplate().SetTextdarstellung(td);
			e.NewID = td.ID;
		}

		PunctiformStyleBag<ushort>
			m_sdBag;

		internal PunctiformStyleBag<ushort> GetSymbolStyleBag() {
			return m_sdBag;
		}

		void m_sdBag_CreateNewTransformedStyleRequested(object sender, PunctiformStyleBag<ushort>.CreateNewTransformedStyleRequestedArgs e) {
			// Mirrors the text handler for symbols. It reuses the punctiform or combined style's
			// presentation or builds one from the style, clears forbidden IDs the same way and
			// registers the result in the standard template.
			MSymboldarstellung originalSd = null;
			var ps = e.Style as PunctiformStyle;
			if (ps != null) {
				originalSd = ps.Symboldarstellung;
			}
			var ctss = e.Style as CombinedTextSymbolStyle;
			if (ctss != null) {
				originalSd = ctss.PunctiformStyle.Symboldarstellung;
			}
			MSymboldarstellung sd = null;
			if (originalSd != null) {
				sd = originalSd.CloneTyped();
				// Reused symbols are always scaled. For example, size 4 with a transform of 0.5
				// becomes 2.
				sd.m_fSize = sd.m_fSize * ProjectionScaleTransform;
			} else {
				sd = new MSymboldarstellung();
				sd.m_fSize = e.Style.Size * ProjectionScaleTransform;
				sd.m_crVg = CommonBrush.GetRepresentativeColor(e.Fill);
				sd.m_crVgLocked = ToDisabledColor(sd.m_crVg);
				sd.m_crHg = sd.m_crVg.CloneIfClonable();
				sd.m_crHgLocked = ToDisabledColor(sd.m_crHg);
				sd.m_strLegendentext = e.CaptionProposal;
				// IDs are chosen as for text: one above the larger of the template maximum and
				// 10000.
				sd.m_wID = Math.Max(Geographie.GetStandardTemplate().GetMaxSymboldarstellungID(), (ushort)10000);
				sd.m_wID++;
				// Runs after all defaults are set, on the finished new presentation.
				HardcodedSymbolHelper.Apply(sd, e.Style);
			}
			if (e.ForbiddenIDs.Contains(sd.ID)) {
				sd.ID += 20;
			}
			while (e.ForbiddenIDs.Contains(sd.ID)) {
				sd.ID++;
			}
			if (sd.Invisible) {
				LogWarning(PointF.Empty, "Symboldarstellungen", "Symboldarstellungen {0} steht auf unsichtbar. Das kann zu Problemen mit alten Viewer-Anwendungen führen.", sd.Legendentext);
			}
			Geographie.GetStandardTemplate().SetSymboldarstellung(sd);
			e.NewID = sd.m_wID;
		}

		static MelraniaBasedPhysicalLayerCreator FindInCreators(Type t, IEnumerable<IPhysicalLayerCreator> layerCreators, IPhysicalLayer physicalLayer) {
			// Returns the first creator whose logical layer sits on the given physical layer and
			// matches type t. It gives null when none matches or when the match is not a
			// MelraniaBasedPhysicalLayerCreator.
			return layerCreators.Where(delegate (IPhysicalLayerCreator lc) {
				return Object.Equals(lc.LogicalLayer.PhysicalLayer, physicalLayer) && TypeHelpers.MatchType(lc.LogicalLayer.GetType(), t);
			}).FirstOrDefault() as MelraniaBasedPhysicalLayerCreator;
		}

		private static T Find<T>(IEnumerable<ILogicalLayer> layersNearby, IPhysicalLayer physicalLayer) where T : ILogicalLayer {
			// A missing neighbour list gives default(T); otherwise the first layer on the physical
			// layer that matches T is returned.
			if (layersNearby == null) {
				return default(T);
			}
			var res = layersNearby
				.Where(delegate (ILogicalLayer ll) {
					return Object.Equals(ll.PhysicalLayer, physicalLayer) && TypeHelpers.MatchType(ll.GetType(), typeof(T));
				});
			return (T)(object)res
				.FirstOrDefault();
		}

		private static T Find<T>(IEnumerable<ILogicalLayer> layersNearby, IPhysicalMap physicalMap) where T : ILogicalLayer {
			// Matches at map level instead of layer level. Among the matching layers, WhereMax
			// picks by PhysicalLayer.ID.
			if (layersNearby == null) {
				return default(T);
			}
			var res = layersNearby
								 .Where(delegate (ILogicalLayer ll) {
									 return Object.Equals(ll.PhysicalLayer.PhysicalMap, physicalMap) && TypeHelpers.MatchType(ll.GetType(), typeof(T));
								 });

			return (T)(object)res
				.WhereMax(_ll => _ll.PhysicalLayer.ID, null);
		}

		private static void CopyMetadataSource(ILogicalLayer src, ILogicalLayer dst) {
			// Copies only between two MELRANIA layers; any other pairing leaves the destination
			// unchanged.
			var srctl = src as MelraniaLogicalLayer;
			var dsttl = dst as MelraniaLogicalLayer;
			if (srctl == null || dsttl == null) {
				return;
			}
			dsttl.MetadataSource = srctl.MetadataSource;
		}

		private static void CopySpecialSupports(ILogicalLayer src, ILogicalLayer dst) {
			// Each support is copied only when both layers implement it. The mask is copied only
			// when the source has one, otherwise the destination keeps its own.
			var srccd = src as ICompoundContextDependent;
			var dstcd = dst as ICompoundContextDependent;
			if (srccd != null && dstcd != null) {
				dstcd.LayersNearby = srccd.LayersNearby;
			}
			var srckc = src as IHasSelectableKeyColumn;
			var dstkc = dst as IHasSelectableKeyColumn;
			if (srckc != null && dstkc != null) {
				dstkc.KeyColumnName = srckc.KeyColumnName;
			}
			if (src.Mask != null) {
				dst.Mask = src.Mask.CloneTyped();
			}
		}

		private void CombineToExportableLayers(bool bDoCheckHierarchy, bool isInOriginalOrder) {
			// Works on a copy of the creator list and installs the result with
			// ReplaceLayerCreators at the end.
			var layerCreators = new List<MelraniaBasedPhysicalLayerCreator>(this.LayerCreators.Cast<MelraniaBasedPhysicalLayerCreator>());

			// Walks backwards, so RemoveAt(i) shifts only entries that were already visited.
			// Creators appended at the end lie beyond i and are never revisited.
			for (int i = layerCreators.Count - 1; i >= 0; i--) {
				var lc = layerCreators[i];
				if (MelraniaProperties?.Ebenenzuordnungen != null) {
					// The target type is set before any merging, because sorting and the hierarchy
					// check both read it.
					lc.Zieltyp = MelraniaProperties.Ebenenzuordnungen.GetZieltyp(lc);
				}
				var ll = lc.LogicalLayer;
				var pl = ((IGeographicStructure)ll).PhysicalLayer;

				if (ll is ILogicalBordertextLayer) {
					layerCreators.RemoveAt(i);
					// The border-text creator is removed. Its layer is attached to the border
					// creator on the same physical layer, and it is dropped when there is none.
					MelraniaBasedPhysicalLayerCreator lcBorder = FindInCreators(typeof(ILogicalBorderLayer), layerCreators, pl);
					if (lcBorder != null) {
						lcBorder.BordertextLayer = (ILogicalBordertextLayer)lc.LogicalLayer;
					}
				}

				if (ll is ILogicalAreatextLayer || ll is ILogicalAreasymbolLayer) {
					layerCreators.RemoveAt(i);
					MelraniaBasedPhysicalLayerCreator lcArea =
							   FindInCreators(typeof(ILogicalAreaLayer), layerCreators, pl);
					// With no area creator on the physical layer, a point creator on it takes the
					// label or symbol layer instead.
					if (lcArea == null) {
						lcArea = FindInCreators(typeof(ILogicalPointLayer), layerCreators, pl);
					}
					if (lcArea != null) {
						if (ll is ILogicalAreatextLayer) {
							lcArea.AreatextLayer = (ILogicalAreatextLayer)lc.LogicalLayer;
						} else if (ll is ILogicalAreasymbolLayer) {
							lcArea.AreasymbolLayer = (ILogicalAreasymbolLayer)lc.LogicalLayer;
						}
					} else {
						// Without any matching creator, an area layer is taken from the neighbours
						// or built from the physical layer. A new creator then carries it together
						// with the label or symbol layer.
						var logicalAreaLayer = Find<ILogicalAreaLayer>(lc.LayersNearby, ll.PhysicalLayer);
						if (logicalAreaLayer == null) {
							logicalAreaLayer = CreateAreaLayer(ll);
						}
						if (logicalAreaLayer != null) {
							CopySpecialSupports(ll, logicalAreaLayer);

							lcArea = new MelraniaBasedPhysicalLayerCreator(this);
							lcArea.LogicalLayer = logicalAreaLayer;
							if (ll is ILogicalAreatextLayer) {
								lcArea.AreatextLayer = (ILogicalAreatextLayer)lc.LogicalLayer;
							} else if (ll is ILogicalAreasymbolLayer) {
								lcArea.AreasymbolLayer = (ILogicalAreasymbolLayer)lc.LogicalLayer;
							}
							lcArea.LayersNearby = lc.LayersNearby;
							CopyMetadataSource(ll, logicalAreaLayer);
							layerCreators.Add(lcArea);
						}
					}
				}

				// Pbk oder Fbk, d. h. einen normalen Grenztext hat
				if (ll is ILogicalDeadBorderLayer && !(ll is ILogicalTopoBorderLayer)) {
					// Dead borders that are not topological become the border layer of an area
					// creator, found or built the same way as above.
					layerCreators.RemoveAt(i);
					var lcArea = FindInCreators(typeof(ILogicalAreaLayer), layerCreators, pl);
					if (lcArea != null) {
						lcArea.BorderLayer = (ILogicalBorderLayer)lc.LogicalLayer;
					} else {
						var logicalAreaLayer = Find<ILogicalAreaLayer>(lc.LayersNearby, ll.PhysicalLayer);
						if (logicalAreaLayer == null) {
							logicalAreaLayer = CreateAreaLayer(ll);
						}
						if (logicalAreaLayer != null) {
							CopySpecialSupports(ll, logicalAreaLayer);

							lcArea = new MelraniaBasedPhysicalLayerCreator(this);
							lcArea.LogicalLayer = logicalAreaLayer;
							lcArea.BorderLayer = (ILogicalBorderLayer)lc.LogicalLayer;
							lcArea.LayersNearby = lc.LayersNearby;
							CopyMetadataSource(ll, logicalAreaLayer);
							layerCreators.Add(lcArea);
						}
					}
				}
			}

			for (int i = 0; i < layerCreators.Count; i++) {
				var lc = layerCreators[i];
				if (isInOriginalOrder) {
					// Counts down in list order, so the first creator gets the highest priority:
					// three creators get 2, 1 and 0.
					lc.Zeichenprioritaet = (ushort)(layerCreators.Count - i - 1);
				}
				var ll = lc.LogicalLayer;
				var pl = ll.PhysicalLayer;
				bool bneedAreatextLayer = ll is ILogicalAreaLayer || ll is ILogicalPointLayer;
				// Dead-border and decoration layers never get an area text layer, even when they
				// are area or point layers.
				bneedAreatextLayer &= !(ll is ILogicalDeadBorderLayer) && !(ll is ILogicalDecorationLayer);
				if (bneedAreatextLayer && lc.AreatextLayer == null) {
					lc.AreatextLayer = Find<ILogicalAreatextLayer>(lc.LayersNearby, ll.PhysicalLayer);
				}
				if (ll is ILogicalAreaLayer && lc.BorderLayer == null) {
					lc.BorderLayer = Find<ILogicalBorderLayer>(lc.LayersNearby, ll.PhysicalLayer);
				}
				if (ll is ILogicalAreaLayer && lc.BaseBorderLayer == null) {
					// Unlike BorderLayer, the base border is looked up across the whole physical
					// map.
					lc.BaseBorderLayer = Find<ILogicalBorderLayer>(lc.LayersNearby, ll.PhysicalLayer.PhysicalMap);
				}
				if (ll is ILogicalBorderLayer && lc.BordertextLayer == null) {
					lc.BordertextLayer = Find<ILogicalBordertextLayer>(lc.LayersNearby, ll.PhysicalLayer);
				}
			}

			// Sorting puts area targets first, and non-area ones in ascending priority. For
			// example, non-area A, B and C get 2, 1, 0, sort as C, B, A and are renumbered C=0,
			// B=1, A=2.
			layerCreators.Sort(CmpLayerCreator);
			if (isInOriginalOrder) {
				for (int i = 0; i < layerCreators.Count; i++) {
					layerCreators[i].Zeichenprioritaet = (ushort)i;
				}
			}

			if (bDoCheckHierarchy) {
				// Runs on the sorted list, where area targets come first, so index neighbours are
				// area levels.
				CheckValidHierarchy(layerCreators);
			}

			ReplaceLayerCreators(layerCreators);
		}

		private ILogicalAreaLayer CreateAreaLayer(ILogicalLayer ll) {
			// Without a physical layer, no area layer can be created.
			var pl = ll.PhysicalLayer;
			if (pl == null) {
				return null;
			}
			var lls = pl.GetLogicalLayers(EnumerateLogicalLayerArgs.Default);
			ILogicalAreaLayer res = null;
			foreach (ILogicalLayer _ll in lls) {
				var _area_ll = _ll as ILogicalAreaLayer;
				if (_area_ll == null) {
					// Every non-area logical layer enumerated here is disposed. The area layer
					// found last is returned.
					_ll.Dispose();
				} else {
					res = _area_ll;
				}
			}
			return res;
		}

		/// <summary>
		/// Vergleichsmethode, mit der die Sortierung der einzelnen Ebenen festgelegt wird.
		/// Sortiert nach Zieltyp (erst <see cref="EbenentypEx.Gebietsebene"/>), übrige Ebenen nach Zeichenpriorität,
		/// Gebietsebenen absteigend nach Anzahl zugeordneter Objekte, dann absteigend nach Schlüssellänge.
		/// </summary>
		/// <param name="lc1">Erstes Objekt.</param>
		/// <param name="lc2">Zweites Objekt.</param>
		/// <returns>Geeignetes Ergebnis f.d. Methode <see cref="List{T}.Sort()"/>.</returns>
		private static int CmpLayerCreator(MelraniaBasedPhysicalLayerCreator lc1, MelraniaBasedPhysicalLayerCreator lc2) {
			var areaLayerType1 = lc1.Zieltyp == EbenentypEx.Gebietsebene;
			var areaLayerType2 = lc2.Zieltyp == EbenentypEx.Gebietsebene;
			if (areaLayerType1 && !areaLayerType2) { 
				return -1;
			}
			if (!areaLayerType1 & areaLayerType2) {
				return 1;
			}
			if (!areaLayerType1 && !areaLayerType2) {
				return lc1.Zeichenprioritaet.CompareTo(lc2.Zeichenprioritaet);
			}
			
			// For example, an area layer with 400 elements sorts before one with 12. With equal
			// counts, a key length of 5 sorts before 2.
			var elCount1 = ((IGeographicStructure)lc1.LogicalLayer).Elements.Count;
			var elCount2 = ((IGeographicStructure)lc2.LogicalLayer).Elements.Count;
			if (elCount1 != elCount2) {
				// if you want x to be before y, then Compare(x,y) must return a value less than zero
				return -elCount1.CompareTo(elCount2);
			}
			var len1 = lc1.Schlüssellänge;
			var len2 = lc2.Schlüssellänge;
			return -len1.CompareTo(len2);
		}

		/// <summary>
		/// prüft, ob die Daten hierarchisch aggregierbar sind, d. h. lcFein eine höhere Schlüssellänge hat
		/// und zu jeder ihrer Schlüsselkennziffern eine passende Schlüsselkennziffer in Datensatz "grob" existiert.
		/// </summary>
		/// <param name="lcFein"></param>
		/// <param name="lcGrob"></param>
		/// <returns></returns>
		private static bool IsHierarchicalKeyConnection(MelraniaBasedPhysicalLayerCreator lcFein, MelraniaBasedPhysicalLayerCreator lcGrob) {
			// Cleared on entry and filled only on a failed key lookup. It is static, so every
			// instance shares it, and CheckValidHierarchy reads it straight after this call.
			s_lastNonhierarchicalConnection = null;
			int lenFein = lcFein.Schlüssellänge;
			int lenGrob = lcGrob.Schlüssellänge;
			// The finer layer must have strictly longer keys; equal lengths return false without a
			// message.
			if (lenFein <= lenGrob) {
				return false;
			}
			int diff = lenFein - lenGrob;
			foreach (ILayerElement le_fein in ((IGeographicStructure)lcFein.LogicalLayer).Elements) {
				if (!(le_fein.Key is DBNull)) {
					string ktFein = le_fein.Key.ToString();
					// Keys are zero-padded before cutting. With lengths 5 and 2, key 1234 becomes
					// "01234", and "01" is looked up in the coarse layer. DBNull keys are skipped.
					ktFein = ktFein.PadLeft(lenFein, '0');
					string ktGrob = ktFein.Substring(0, lenGrob);
					var le_grob = ((IGeographicStructure)lcGrob.LogicalLayer).Elements[ktGrob];
					if (le_grob == null) {
						s_lastNonhierarchicalConnection = $"{le_fein.ToString()}: Passendes Gebiet mit Nummer {ktGrob} existiert nicht in Ebene {((IGeographicStructure)lcGrob.LogicalLayer).GetEntityName(EntityNameArgs.FullName)}";
						return false;
					}
				}
			}
			return true;
		}

		private static bool IsGeometricAggregateOf(MelraniaBasedPhysicalLayerCreator lcFein, MelraniaBasedPhysicalLayerCreator lcGrob) {
			// The two placements are compared with !=; nothing else about the geometry is checked.
			if (lcFein.LogicalLayer.ParentPlacement != lcGrob.LogicalLayer.ParentPlacement) {
				return false;
			}
			return true;
		}

		internal static bool HasNumericKeys(MelraniaBasedPhysicalLayerCreator lc) {
			// Elements without a key are ignored, so a layer without elements or keys counts as
			// numeric.
			foreach (ILayerElement le in ((IGeographicStructure)lc.LogicalLayer).Elements) {
				if (!(le.Key is DBNull)) {
					var areaid = CreationHelper.GetAreaID(le);
					// The check is by reference against MAreaID.Empty.
					if (ReferenceEquals(areaid, MAreaID.Empty)) {
						return false;
					}
				}
			}
			return true;
		}

		private static void CheckValidHierarchy(List<MelraniaBasedPhysicalLayerCreator> layerCreators) {
			// Area levels come first, sorted from most to fewest elements. Each one after the
			// first must either nest key-wise into its finer predecessor, which marks it for
			// aggregation, or, as the second level only, share its predecessor's placement, which
			// marks it for a reference.
			for (int i = 0; i < layerCreators.Count; i++) {
				var lc = layerCreators[i];
				if (lc.Zieltyp == EbenentypEx.Gebietsebene) {
					if (!HasNumericKeys(lc)) {
						throw new Exception(string.Format(Physical_Creation_Resources.ErrExportNonNumericKeys, lc.LogicalLayer));
					}
					// A mask that is set but empty fails the export, while a missing mask is
					// allowed.
					if (lc.LogicalLayer.Mask != null && lc.LogicalLayer.Mask.Mask.IsEmpty) {
						throw new Exception(string.Format(Physical_Creation_Resources.ErrExportEmptyLayer, lc.LogicalLayer));
					}
					if (i != 0) {
						if (i > 0 && IsHierarchicalKeyConnection(layerCreators[i - 1], layerCreators[i])) {
							lc.DoAggregateFromFiner = true;
						} else {
							string errmsg;
							// From the third area level on, only key nesting is accepted. The
							// error gets the missing-key detail when there is one.
							if (i > 1) {
								errmsg = string.Format(Physical_Creation_Resources.ErrExportNonHierarchical, layerCreators[i - 1].LogicalLayer, layerCreators[i].LogicalLayer);
								if (!string.IsNullOrEmpty(s_lastNonhierarchicalConnection)) {
									errmsg += "\n" + s_lastNonhierarchicalConnection;
								}
								throw new Exception(errmsg);
							} else if (!IsGeometricAggregateOf(layerCreators[i - 1], layerCreators[i])) {
								errmsg = string.Format(Physical_Creation_Resources.ErrExportHierarchical, layerCreators[i - 1].LogicalLayer, layerCreators[i].LogicalLayer);
								throw new Exception(errmsg);
							}
							lc.MustInsertRefernce = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Prüft, ob die zu exportierenden Ebenen genau der Ebenenstruktur der Quellkarte entsprechen.
		/// </summary>
		/// <param name="srcGeo">Geographie der Quellkarte.</param>
		/// <param name="srcGeoMeta">Geographie, die die Metadaten liefert; ohne eigene Metadatenquelle die Quellkarte selbst.</param>
		/// <returns>Wahr, falls die Ebenenstruktur der Quellkarte übernommen werden kann.</returns>
		internal bool EqualsSourceHierarchy(out MGeographie srcGeo, out MGeographie srcGeoMeta) {
			srcGeo = null;
			srcGeoMeta = null;
			MelraniaBasedPhysicalLayerCreator lc0 = LayerCreators.FirstOrDefault() as MelraniaBasedPhysicalLayerCreator;
			// With no creators, the hierarchy cannot match.
			if (lc0 == null) {
				return false;
			}
			MelraniaLogicalLayer ll0 = lc0.LogicalLayer as MelraniaLogicalLayer;
			if (ll0 == null) {
				return false;
			}
			MGeographie geoSrc = ll0.Geographie;
			ushort srcEbene = geoSrc.GetAreaEbenenCount();
			if (srcEbene == 1 && geoSrc.IsTopoMelrania()) {
				foreach (var lcTmp in LayerCreators) {
					ll0 = lcTmp.LogicalLayer as MelraniaLogicalLayer;
					if (ll0 == null) {
						return false;
					}
					MelraniaBasedPhysicalLayerCreator lc = (MelraniaBasedPhysicalLayerCreator)lcTmp;
					if (lc.Zieltyp == EbenentypEx.Gebietsebene) {
						return false;
					}
				}
				srcGeo = geoSrc;
				srcGeoMeta = ll0.MetadataSource;
				if (srcGeoMeta == null) {
					srcGeoMeta = srcGeo;
				}
				return true;

			} else {
				foreach (var lcTmp in LayerCreators) {
					ll0 = lcTmp.LogicalLayer as MelraniaLogicalLayer;
					if (ll0 == null) {
						return false;
					}
					MelraniaBasedPhysicalLayerCreator lc = (MelraniaBasedPhysicalLayerCreator)lcTmp;
					if (lc.Zieltyp != EbenentypEx.Gebietsebene) {
						return false;
					}
					if (srcEbene == 0) {
						// srcEbene reaching 0 while creators remain means there are more creators
						// than source levels.
						return false;
					}
					MGeoEbene ebeneToCheck = geoSrc.GetEbene(srcEbene, true);
					if (!ll0.Ebene.Equals(ebeneToCheck)) {
						return false;
					}
					srcEbene--;
				}
				// Counts must match exactly. For example, a source with 3 area levels needs
				// exactly 3 creators, matching levels 3, 2 and 1 in that order.
				if (srcEbene == 0) {
					srcGeo = geoSrc;
					srcGeoMeta = ll0.MetadataSource;
					if (srcGeoMeta == null) {
						srcGeoMeta = srcGeo;
					}
					return true;
				}
				return false;
			}
		}

		public event AvailableDataSourceRequestedHandler AvailableDataSourceRequested {
			add {
				_AvailableDataSourceRequestedHandler.Add(value);
				// Each subscription immediately invokes the first handler and stores its data
				// sources in MelraniaProperties. Removing a handler does not refresh them.
				MelraniaProperties.TableEnumerator = GetAvailableDataSources();
			}

			remove {
				_AvailableDataSourceRequestedHandler.Remove(value);
			}
		}

		/// <summary>
		/// Holds the detail of the last failed key lookup. It is written by
		/// IsHierarchicalKeyConnection and read by CheckValidHierarchy.
		/// </summary>
		static string s_lastNonhierarchicalConnection;

		private IEnumerable<object> GetAvailableDataSources() {
			// Returns null without a subscriber. Otherwise only the first handler is asked, and
			// whatever it puts into the args is returned.
			if (_AvailableDataSourceRequestedHandler.Count() == 0) {
				return null;
			}
			var args = new AvailableDataSourceRequestedArgs();
			_AvailableDataSourceRequestedHandler[0](this, args);
			return args.AvailableDataSources;
		}
	}
}
