/*
 * Collects the metadata that a physical MELRANIA map creation writes into the geography file it
 * produces, and shows that metadata in a property grid. Init(pmc) fills the values from a
 * MelraniaBasedPhysicalMapCreator. When the creator's source hierarchy matches, they come from
 * that source geography through the four-argument Init; otherwise they come from defaults, the
 * coordinate system, licence lookups and at most one area-layer source.
 * UpdateMissingOrCalculatableProperties and ApplySpecificProperties then fill gaps or overlay
 * values, and Apply writes everything onto an MGeographieExt, ending with the Gauss-Krüger
 * settings. ReadXml and WriteXml persist a subset of the values. Designer verbs added in the
 * constructor let the grid reveal rarely used properties, insert a licence, or take over metadata
 * from an incompatible source.
 */
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Projection;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Schema;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
	/// <summary>
	/// Each LTPropertyRes Condition string matches the name of a bool property of this class, such
	/// as MelraniaModeAndLtInternalMode or ShowLizenzSettings. Renaming one of those properties
	/// therefore means editing the attribute strings as well.
	/// </summary>
	[DefaultResourceClass(typeof(Physical_Creation_Resources))]
	public class MelraniaProperties : VerbHost, INotifyPropertyChanged
	{
		/// <summary>
		/// Runs once for the type, before the first instance is created, and registers it with
		/// LtPropertySpecTypeDescriptionProvider.
		/// </summary>
		static MelraniaProperties()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (MelraniaProperties));
		}

		/// <summary>
		/// AddVerbs also creates m_dvInkompatibleUebernehmen. Init(pmc) dereferences that field, so
		/// it depends on this constructor having run.
		/// </summary>
		public MelraniaProperties()
		{
			AddVerbs();
		}

		#region takes a physical map creator and inits similar metadata

		/// <summary>
		/// Set only by Init(pmc). Instances filled only through ReadXml or the four-argument Init
		/// leave it null.
		/// </summary>
		public MelraniaBasedPhysicalMapCreator InitializedFrom { get; private set; }

		/// <summary>
		/// Throws ArgumentNullException for a null creator and InvalidOperationException when the
		/// creator has no coordinate system. That system becomes Koordinatensystem and the
		/// preferred display system as a Proj4 string, and coordinate unit and mapping scale are
		/// then calculated from the first layer. A matching source hierarchy hands over to the
		/// four-argument Init. Otherwise defaults, licence data and, for a single area-layer
		/// source, its file references are used. Layer assignments and nearby layers are taken last
		/// in both cases.
		/// </summary>
		public void Init(MelraniaBasedPhysicalMapCreator pmc)
		{
			if (pmc == null)
				throw new ArgumentNullException();
			if (pmc.CoordinateSystem == null)
				throw new InvalidOperationException();

			InitializedFrom = pmc;

			// Default hint. The four-argument Init overwrites it when a hierarchy-compatible
			// source exists.
			HinweisKompatibilität = "Keine Kompatibilität zu den Quellkartengrundlagen";

			SpatialReference settings = pmc.CoordinateSystem.GetExpanded();

			// Ansonsten in jedem Fall mit den Projektionssettings des gezeichneten Layers weitermachen...
			Koordinatensystem = SpatialReferenceEncoding.FromSpatialReference(settings, SpatialReferenceEncodings.Proj4Str);
			Koordinateneinheit = 1.0f;
			SourceMappingScale = 100; // die Mappingfaktoren bei der Konvertierung von Alt-Formaten in die Version "Maptive 9" gehen wohl von 100 aus

			BevorzugtesAnzeigekoordinatensystem = Koordinatensystem;

			AutoCalcKoordinateneinheit(pmc);

			// The verb that takes over incompatible metadata is hidden by default. It is shown,
			// and given pmc for UseIncompatibleMetadata to read later, only when the hierarchy
			// check fails.
			m_dvInkompatibleUebernehmen.Visible = false;
			MGeographie srcGeo, srcGeoMeta;
			// On a mismatch, whatever geographies the check returned are discarded, so the default
			// branch below runs.
			if (!pmc.EqualsSourceHierarchy(out srcGeo, out srcGeoMeta)) 
			{
				m_dvInkompatibleUebernehmen.Visible = true;
				m_dvInkompatibleUebernehmen.PhysicalMapCreator = pmc;
				srcGeo = null;
				srcGeoMeta = null;
			}

			if (srcGeo != null)
			{
				// Das passt extrem selten nicht zusammen, also müssen wir hoffen dass es trotzdem funktioniert
				// (also ein ungewollter Fall vorliegt)
				if (srcGeoMeta == null)
					srcGeoMeta = srcGeo;

				// GetGeoTemplate returns the template of the first MelraniaAreaLayer, or null,
				// which selects the fallback colours in the four-argument Init.
				var srcTemplate = GetGeoTemplate(pmc);

				Init(srcGeo, srcGeoMeta, srcTemplate, pmc.CoordinateSystem);
			}
			else
			{

				#region Keine kompatibele Karte geöffnet
				GeoLevel_Hierarchie = 70; // Hierarchie: Geografie

				// Matches the creator's system against a fixed list of geolevels. The result is 0
				// when none matches, and UpdateMissingOrCalculatableProperties retries in that
				// case.
				GeoLevel_Koordinatensystem = TryDetectGeolevelHierarchie(pmc.CoordinateSystem);

				Masstab = ProjectionConverter.Instance.ConvertToString(pmc.CoordinateSystem);

				Description = pmc.MapComments.MapDescription;

				// Produces "Stand: " followed by today's date in the current culture's short date
				// format.
				Stand = string.Format("{0}: {1}", "Stand", DateTime.Now.ToShortDateString());

				Language = CultureInfo.CurrentUICulture;

				KompatibleMelrania = null;
				
				// Licence control is reset before InitLizenz, which can turn it back on from a
				// custom-licensed source, from Incapsulated export, or from a registry default
				// key.
				Lizenzkontrolle = false;
				InitLizenz(pmc);

				Schattenbreite = SizeF.Empty;
				Schattenfarbe = Color.Gray;
				Gebietsfuellfarbe = Color.White;
				GebietsfuellfarbeGegraut = Color.FromArgb(219, 219, 219);

				var sourceGeo = GetSourceGeo(pmc);
				// Source file and linked-file names are taken only when exactly one area layer has
				// an MELRANIA source.
				if (sourceGeo != null)
				{
					SourceFileName = sourceGeo.GetFileName();
					SourceFileGuid = sourceGeo.GetFileID();
					SpatialReference srcProjectionSettings =
						SpatialReferenceEncoding.GetSpatialReference(sourceGeo.GetProj4Settings(), SpatialReferenceEncodings.Proj4Str);
					// File references are taken only when the source's own Proj4 settings equal
					// the creator's coordinate system; otherwise they keep their previous values.
					var isCompatiblePojection = ProjectionComparer.Instance.Equals(srcProjectionSettings, pmc.CoordinateSystem);

					if (isCompatiblePojection)
					{
						BarrierenFilename = sourceGeo.GetBarrierenGeo();
						DistanceMatricesFilenames = sourceGeo.GetDistanceMatrices();

						// The topography reference is skipped when the exported layers themselves
						// carry topography borders outside edit mode.
						if (!ShouldClearTopografieFilename())
							TopografieFilename = sourceGeo.GetTopoGeo();
					}
				}
				#endregion
			}

			// The property setter moves the SomeEbenentypChanged subscription to the new
			// collection and may clear TopografieFilename.
			Ebenenzuordnungen = new MelraniaLayerPropertiesCollection(pmc.LayerCreators);

			// Only the first layer creator is checked. If it is not a
			// MelraniaBasedPhysicalLayerCreator, LayersNearby keeps its previous value.
			var firstLayer = pmc.LayerCreators.FirstOrDefault() as MelraniaBasedPhysicalLayerCreator;
			if (firstLayer != null)
				LayersNearby = firstLayer.LayersNearby;
		}

		/// <summary>
		/// Copies metadata from a source geography and its metadata source into these properties;
		/// both are dereferenced, so callers pass non-null values. A null htDstCoordinates makes
		/// srcGeo's own projection the target, which then always counts as compatible.
		/// Coordinate-bound values (unit, preferred display system, mapping scale, scale text, file
		/// references) are taken only from a source whose projection equals the target.
		/// Descriptions, date, language, IDs and licence data are always taken.
		/// </summary>
		public void Init(MGeographie srcGeo, MGeographie srcGeoMeta, MGeoTemplate srcTemplate, SpatialReference htDstCoordinates)
		{
			var projectionGeo = SpatialReferenceEncoding.GetSpatialReference(srcGeo.GetProj4Settings(), SpatialReferenceEncodings.Proj4Str);

			if (htDstCoordinates == null)
				htDstCoordinates = projectionGeo;

			// die koordinatensysteme der quelldateien
			var isCompatiblePojection = ProjectionComparer.Instance.Equals(projectionGeo, htDstCoordinates);
			var projectionMeta = SpatialReferenceEncoding.GetSpatialReference(srcGeoMeta.GetProj4Settings(), SpatialReferenceEncodings.Proj4Str);
			var projectionMetaCompatible = ProjectionComparer.Instance.Equals(projectionMeta, htDstCoordinates);

			if (!isCompatiblePojection)
				HinweisKompatibilität = string.Format("Hierarchisch kompatibel, aber koordinateninkompatibel zu {0}", srcGeo.GetFileName());
			else
				HinweisKompatibilität = string.Format("Hierarchisch kompatibel und koordinatenkompatibel zu {0}", srcGeo.GetFileName());

			// definitionsgemässe Koordinateneinheit bei koordinatenkompatiblen Dateien übernehmen
			if (isCompatiblePojection)
				Koordinateneinheit = srcGeo.GetKoein();

			// definitionsgemässe RuKo-Modus bei koordinatenkompatiblen Dateien übernehmen
			if (isCompatiblePojection)
				BevorzugtesAnzeigekoordinatensystem = srcGeo.GetPreferredProj4Settings();


			// Hierarchie/LosHierarchie


			GeoLevel_Hierarchie = srcGeoMeta.GetGeoLevel().Hierarchie;

			// A compatible source keeps its own coordinate-system geolevel. Otherwise the level is
			// looked up from the target system and may end up as 0.
			GeoLevel_Koordinatensystem = isCompatiblePojection
				 ? srcGeo.GetGeoLevel().KoorSystem
				 : TryDetectGeolevelHierarchie(htDstCoordinates);

			// The GeoLevel_Hierarchie setter above has already filled the description from
			// Geolevels. A non-empty source description replaces it; an empty one keeps the
			// looked-up text.
			if (!string.IsNullOrEmpty(srcGeoMeta.GetHierarchieDescription()))
				this.HierarchieDescription = srcGeoMeta.GetHierarchieDescription();

			SourceFileName = srcGeo.GetSourceFileName();
			SourceFileGuid = srcGeo.GetSourceFileID();

			// Priority for the scale text: the metadata source if its projection matches, then
			// srcGeo if it matches, otherwise the textual form of the target system.
			if (projectionMetaCompatible)
				Masstab = srcGeoMeta.GetMasstab();
			else if (isCompatiblePojection)
				Masstab = srcGeo.GetMasstab();
			else
				Masstab = ProjectionConverter.Instance.ConvertToString(htDstCoordinates);

			if (isCompatiblePojection)
				SourceMappingScale = srcGeo.GetSourceMappingScale();

			Description = srcGeoMeta.GetDescription();

			Stand = srcGeoMeta.GetStand();

			Language = srcGeoMeta.GetLanguage();

			MelraniaGuid = srcGeo.GetFileID().ToString();

			KompatibleMelrania = srcGeo.GetFileName();

			// Licence control is on if either geography uses a custom licence. The key comes from
			// srcGeo and falls back to srcGeoMeta when srcGeo's key is empty.
			Lizenzkontrolle = (srcGeo.GetLizenz() == LicenseType.Custom) || (srcGeoMeta.GetLizenz() == LicenseType.Custom);
			Lizenzschluessel = srcGeo.GetCustomerInfo();
			if (string.IsNullOrEmpty(Lizenzschluessel))
				Lizenzschluessel = srcGeoMeta.GetCustomerInfo();

			// When srcGeoMeta is present, its conversion rights replace srcGeo's.
			Konversionsberechtigung = srcGeo.GetConversionRights();
			if (srcGeoMeta != null)
				Konversionsberechtigung = srcGeoMeta.GetConversionRights();

			// The fallbacks here (DarkGray and Gray) differ from the ones Init(pmc) sets on its
			// default branch (Gray and RGB 219,219,219).
			if (srcTemplate != null)
			{
				Schattenbreite = new SizeF(srcTemplate.Schattenbreite, srcTemplate.Schattenbreite);
				Schattenfarbe = srcTemplate.Schattenfarbe;
				Gebietsfuellfarbe = srcTemplate.DefaultAreaColor;
				GebietsfuellfarbeGegraut = srcTemplate.DefaultAreaColorDesel;
			}
			else
			{
				Schattenbreite = SizeF.Empty;
				Schattenfarbe = Color.DarkGray;
				Gebietsfuellfarbe = Color.White;
				GebietsfuellfarbeGegraut = Color.Gray;
			}


			// Barrierenkarte
			if (projectionMetaCompatible)
			{
				// File references follow the same priority as the scale text. When neither
				// projection matches, the previous references remain.
				BarrierenFilename = srcGeoMeta.GetBarrierenGeo();
				DistanceMatricesFilenames = srcGeoMeta.GetDistanceMatrices();

				if (!ShouldClearTopografieFilename())
					TopografieFilename = srcGeoMeta.GetTopoGeo();
			}
			else if (isCompatiblePojection)
			{
				BarrierenFilename = srcGeo.GetBarrierenGeo();
				DistanceMatricesFilenames = srcGeo.GetDistanceMatrices();

				if (!ShouldClearTopografieFilename())
					TopografieFilename = srcGeo.GetTopoGeo();
			}

			// spezielle Barrierenkartenkorrektur
			if (EditMetadatenModus && srcGeo.GetFileName().ToLower().EndsWith(".bar.melrania"))
				IsBarrierenMelrania = true;
		}

		/// <summary>
		/// Fills only values still at their empty state: geolevels of 0, an empty scale text and a
		/// null MelraniaGuid. It then always recalculates coordinate unit and mapping scale from
		/// pmc, replacing any values read before.
		/// </summary>
		public void UpdateMissingOrCalculatableProperties(MelraniaBasedPhysicalMapCreator pmc)
		{
			if (GeoLevel_Koordinatensystem == 0)
				GeoLevel_Koordinatensystem = TryDetectGeolevelHierarchie(pmc.CoordinateSystem);
			// The hierarchy can be recovered from the description only when a description is
			// present.
			if (GeoLevel_Hierarchie == 0
				 && !string.IsNullOrEmpty(HierarchieDescription))
				GeoLevel_Hierarchie = Geolevels.Instance.GetFromHierarchyDescription(HierarchieDescription);

			if (pmc.CoordinateSystem != null && string.IsNullOrEmpty(Masstab))
				Masstab = ProjectionConverter.Instance.ConvertToString(pmc.CoordinateSystem);

			// Ensures that in edit mode GetMelraniaGuid has a GUID string to parse when no
			// compatible file can be read.
			if (MelraniaGuid == null)
				MelraniaGuid = Guid.NewGuid().ToString();

			AutoCalcKoordinateneinheit(pmc);
		}

		/// <summary>
		/// Reads the named entry from the bag and calls setter only for a non-null, non-empty
		/// string.
		/// </summary>
		private static void SetIfNotEmptyOrNull(PropertyBag pb, string propName, Action<string> setter)
		{
			string v;
			v = pb[propName];
			if (!string.IsNullOrEmpty(v))
				setter(v);
		}

		/// <summary>
		/// Overlays selected metadata from a property bag, each key routed to one property by a
		/// setter lambda. Barrier and topography names still pass through setters that strip
		/// directories; the distance-matrix value is stored as given.
		/// </summary>
		internal void ApplySpecificProperties(PropertyBag specificProperties)
		{
			specificProperties.IfNotEmptyOrNullThen("Description", v => Description = v);
			specificProperties.IfNotEmptyOrNullThen("TopicDescription", v => HierarchieDescription = v);
			specificProperties.IfNotEmptyOrNullThen("Date", v => Stand = v);
			specificProperties.IfNotEmptyOrNullThen("TopographyMapFilename", v => TopografieFilename = v);
			specificProperties.IfNotEmptyOrNullThen("BarrierMapFilename", v => BarrierenFilename = v);
			specificProperties.IfNotEmptyOrNullThen("DistanceMatrixFilename", v => DistanceMatricesFilenames = v);
		}

		/// <summary>
		/// Works out how many metres one target coordinate unit spans at the centre of the first
		/// logical layer, and derives a display mapping factor from the layer's transformed bounds.
		/// Both values are first reset to 1 and 100. Those stay in place when there is no first
		/// logical layer or it has no projection settings, and the method then returns false.
		/// </summary>
		bool AutoCalcKoordinateneinheit(MelraniaBasedPhysicalMapCreator pmc)
		{
			Koordinateneinheit = 1;
			SourceMappingScale = 100; // die Mappingfaktoren bei der Konvertierung von Alt-Formaten in die Version "Maptive 9" gehen wohl von 100 aus

			var firstLogicalLayer = pmc.LayerCreators.FirstOrDefault()?.LogicalLayer;
			if (firstLogicalLayer == null)
				return false;

			var dstBounds = firstLogicalLayer.ParentPlacement;

			var pt = firstLogicalLayer.ParentPlacement.GetCenter();
			var projectionSettings = ((IGeographicStructure)firstLogicalLayer).ProjectionSettings;
			if (projectionSettings == null)
				return false;

			// in Zielcoordinaten transformieren
			// welche Distanz entspricht einem Meter in dem Gebiet in dem die Karte liegt?
			var projection = BriveVik.Projection.ProjectionCache.Instance.Get(projectionSettings, pmc.CoordinateSystem);
			// The centre is moved from the layer's projection into the creator's coordinate system
			// before measuring there.
			pt = projection.Transform(pt);
			var noaaCoordinates = BriveVik.Projection.DistanceCalculation.GetCoordinatesPerMeter(pt, pmc.CoordinateSystem);

			// Inverting coordinates per metre northwards gives metres per coordinate; for example,
			// 2 coordinates per metre gives 0.5.
			Koordinateneinheit = (float)(1 / noaaCoordinates.DirectionLat);

			// Values within 2 % of 1, such as 0.99 or 1.01, snap to exactly 1 before
			// MathEx.Glaetten is applied with 3.
			if (Koordinateneinheit > 0.98f && Koordinateneinheit < 1.02f)
				Koordinateneinheit = 1;
			Koordinateneinheit = (float)MathEx.Glaetten((double)Koordinateneinheit, 3);

			// Darstellungsmapping, berechnen
			dstBounds = projection.TransformBounds(dstBounds);
			SourceMappingScale = CalcDarstellungsMappingFaktor(dstBounds);
			return true;
		}

		#region metadaten aus einem physical map creator initialisieren

		/// <summary>
		/// Each custom-licensed source overwrites the key, so the last one in layer order wins.
		/// </summary>
		void InitLizenz(MelraniaBasedPhysicalMapCreator pmc)
		{
			// Lizenzdaten  aus der Quell-Melrania übernehmen
			foreach (var geo in GetSourceLtgs(pmc))
			{
				if (geo.GetLizenz() == LicenseType.Custom)
				{
					Lizenzkontrolle = true;
					Lizenzschluessel = geo.GetCustomerInfo();
				}
			}

			if (ExportUsage == ExportUsages.Incapsulated)
				ForceEMLizenz();

			// Wenn keine Lizenzdaten in einer Quell-Melrania vorhanden sind, 
			// schreiben des Default-Lizenzstrings falls vorhanden
			if (!Lizenzkontrolle && string.IsNullOrEmpty(Lizenzschluessel))
				AutoInitLizenz();
		}

		/// <summary>
		/// Turns licence control on. When no key is set yet, each non-empty key from GetKeys("")
		/// overwrites the previous one after MGeographie.Krypt with -2, so the last non-empty key
		/// is kept.
		/// </summary>
		void ForceEMLizenz()
		{
			Lizenzkontrolle = true;
			if (string.IsNullOrEmpty(Lizenzschluessel))
			{
				foreach (string eMLicence in Licenses.Current.GetKeys("")) // alle Lizenzen
				{
					if (!string.IsNullOrEmpty(eMLicence))
					{
						Lizenzschluessel = MGeographie.Krypt(eMLicence, -2);
					}
				}
			}
		}

		/// <summary>
		/// Reads DefaultMelraniaLicense under LayerExport from the default registry. A missing or
		/// empty value leaves the licence settings untouched.
		/// </summary>
		void AutoInitLizenz()
		{
			var defaultKey = Registry.Default.ReadValue("LayerExport", "DefaultMelraniaLicense", (string)null);
			if (string.IsNullOrEmpty(defaultKey))
				return;

			Lizenzkontrolle = true;
			Lizenzschluessel = defaultKey;
		}

		#endregion

		/// <summary>
		/// Runs from the designer verb. It takes the first MelraniaAreaLayer of the creator stored
		/// in the verb and re-runs the four-argument Init with that layer's geography, its metadata
		/// source and the current Koordinatensystem as target. The compatibility hint and
		/// KompatibleMelrania are saved and restored around that call, because Init would otherwise
		/// replace them with a hierarchy-compatible wording and the source's file name.
		/// </summary>
		void UseIncompatibleMetadata()
		{
			// view loaded?
			if (m_dvInkompatibleUebernehmen?.PhysicalMapCreator == null)
				return;

			var areaLayer =
				 m_dvInkompatibleUebernehmen.PhysicalMapCreator.LayerCreators
					  .Select(_lc => _lc.LogicalLayer)
					  .Where(_ll => _ll is MelraniaAreaLayer).Cast<MelraniaAreaLayer>().FirstOrDefault();
			if (areaLayer == null)
				return;

			// Without a separate metadata source, the geography itself supplies the metadata.
			var metaSource = areaLayer.MetadataSource ?? areaLayer.Geographie;

			var htInitialHierarchieHinweis = HinweisKompatibilität;
			var htInitialInknompatibleMELRANIA = KompatibleMelrania;

			var htTemplate = GetGeoTemplate(m_dvInkompatibleUebernehmen.PhysicalMapCreator);
			Init(areaLayer.Geographie, metaSource, htTemplate, SpatialReferenceEncoding.GetSpatialReference(Koordinatensystem, SpatialReferenceEncodings.Proj4Str));

			HinweisKompatibilität = htInitialHierarchieHinweis;
			KompatibleMelrania = htInitialInknompatibleMELRANIA;
		}


		/// <summary>
		/// Returns the template of the first layer whose logical layer is a MelraniaAreaLayer, or
		/// null when there is none.
		/// </summary>
		private MGeoTemplate GetGeoTemplate(MelraniaBasedPhysicalMapCreator pmc)
		{
			foreach (var layerCreator in pmc.LayerCreators)
			{
				var layer = layerCreator.LogicalLayer as MelraniaAreaLayer;
				if (layer != null)
					return layer.Template;
			}
			return null;
		}
		/// <summary>
		/// Yields the geography of every MelraniaLogicalLayer in creator order, with duplicates
		/// included.
		/// </summary>
		private IEnumerable<MGeographie> _GetSourceLtgsNondistict(MelraniaBasedPhysicalMapCreator pmc)
		{
			foreach (var layerCreator in pmc.LayerCreators)
			{
				var melraniaLayer = layerCreator.LogicalLayer as MelraniaLogicalLayer;
				if (melraniaLayer != null)
					yield return melraniaLayer.Geographie;
			}
		}

		/// <summary>
		/// Distinct removes repeats under MGeographie's equality, so a geography shared by several
		/// layers is counted once by InitLizenz.
		/// </summary>
		private IEnumerable<MGeographie> GetSourceLtgs(MelraniaBasedPhysicalMapCreator pmc)
		{
			return _GetSourceLtgsNondistict(pmc).Distinct();
		}

		/// <summary>
		/// Returns null unless exactly one area layer has an MELRANIA source, so ambiguous sources are
		/// ignored.
		/// </summary>
		private MGeographie GetSourceGeo(MelraniaBasedPhysicalMapCreator pmc)
		{
			// Every layer creator must be a MelraniaBasedPhysicalLayerCreator, since Cast throws
			// InvalidCastException otherwise. Only area-type creators backed by a
			// MelraniaLogicalLayer are counted.
			var q = pmc.LayerCreators.Cast<MelraniaBasedPhysicalLayerCreator>()
				.Where(lc => lc.Zieltyp == EbenentypEx.Gebietsebene && lc.LogicalLayer is MelraniaLogicalLayer);
			if (q.Count() != 1)
				return null;

			return ((MelraniaLogicalLayer)q.First().LogicalLayer).Geographie;
		}

		/// <summary>
		/// With m = max(width, height), the two limits are 1e6 / m and 655340 / m (32767 * 20 / m).
		/// For any positive m the second is smaller. For example, m = 1000 gives 655.34, which then
		/// rounds to 1000. Zero-sized bounds give infinity.
		/// </summary>
		float CalcDarstellungsMappingFaktor(RectangleF dstBounds)
		{
			// Darstellungsmapping-Faktor bestimmen
			double minimumMittlereMapmmBreite = Math.Max(dstBounds.Width, dstBounds.Height) / 1000000.0d;
			double maximumMittlereMapmmBreite = Math.Max(dstBounds.Width, dstBounds.Height) / 20.0d;
			double maxDarstMappingStep = 32767.0d / maximumMittlereMapmmBreite;
			double minDarstMappingStep = 1 / minimumMittlereMapmmBreite;

			minDarstMappingStep = Math.Min(minDarstMappingStep, maxDarstMappingStep);
			// Rounds to the nearest power of ten in log space: 655.34 (log 2.82) becomes 1000, and
			// 250 (log 2.40) becomes 100.
			minDarstMappingStep = Math.Pow(10, Math.Round(Math.Log10(minDarstMappingStep)));

			return (float)minDarstMappingStep;
		}

		/// <summary>
		/// Tries the fixed default geolevels in order and returns the first whose Proj4 settings
		/// equal the given system. Levels without settings are skipped, and 0 means no match.
		/// </summary>
		private static uint TryDetectGeolevelHierarchie(SpatialReference htProjSettings)
		{
			var htDefaultDatenstände = new uint[] { 25, 29, 31, 34, 35, 39 };
			foreach (var geolevel in htDefaultDatenstände)
			{
				var s = MGeographie.GetProj4SettingsForGeolevel(geolevel);
				if (string.IsNullOrEmpty(s))
					continue;
				var d = SpatialReferenceEncoding.GetSpatialReference(s, SpatialReferenceEncodings.Proj4Str);

				if (ProjectionComparer.Instance.Equals(htProjSettings, d))
					return geolevel;
			}
			return 0;
		}
		#endregion takes a physical map creator and inits similar metadata

		#region property passthrough

		/// <summary>
		/// Edit mode changes several rules: GetMelraniaGuid reuses MelraniaGuid, topography
		/// references are kept, barrier files are detected by name, Apply writes licence info, and
		/// the boundary-text lookup is hidden.
		/// </summary>
		public bool EditMetadatenModus { get; set; }
		private ExportUsages _exportUsage = ExportUsages.BriveVik;
		/// <summary>
		/// Assigning the current value does nothing. Switching to Incapsulated removes the verbs
		/// and forces licence control. Any other value re-adds the verbs, which also replaces
		/// m_dvInkompatibleUebernehmen with a new verb instance.
		/// </summary>
		public ExportUsages ExportUsage
		{
			get { return _exportUsage; }
			set
			{
				if (_exportUsage == value)
					return;
				_exportUsage = value;
				if (ExportUsage == ExportUsages.Incapsulated)
				{
					ClearVerbs();
					ForceEMLizenz();
				}
				else
				{
					AddVerbs();
				}
			}
		}

		/// <summary>
		/// Writes the properties onto geo. The Proj4 settings are replaced only when editing is
		/// allowed. Licence info is written only with extended editing in edit mode, using
		/// UsedLizenzschluessel or an empty string. The Gauss-Krüger settings run last because they
		/// read the Proj4 settings as they now stand on geo.
		/// </summary>
		public void Apply(MGeographieExt geo)
		{
			if (AllowEditKoordinatensystem)
				geo.SetProj4Settings(KoordinatensystemEditable);
			geo.SetKoein(Koordinateneinheit);
			geo.SetPreferredProj4Settings(BevorzugtesAnzeigekoordinatensystem);

			// Geoleveleigenschaften
			var geoLevel = geo.GetGeoLevel(); // erst einmal lesen, um die nicht mehr definierten Ebenen nicht auf 0 zu setzen
			geoLevel.Hierarchie = GeoLevel_Hierarchie;
			geoLevel.KoorSystem = GeoLevel_Koordinatensystem;
			// The finest level comes from geo's own area level count, not from a property.
			geoLevel.FeinsteEbene = geo.GetAreaEbenenCount();
			geo.SetGeoLevel(geoLevel);

			// The ID is fetched once and set on both the file and its standard template. Outside
			// edit mode, when there is no readable compatible file, each call yields a new GUID.
			var id = GetMelraniaGuid();
			// zusätzlich die aktualisierte GUID  auf den Standardgebietstemplate setzen.
			geo.SetFileID(id);
			geo.GetStandardTemplate().SetID(id);

			geo.SetHierarchieDescription(HierarchieDescription);

			geo.SetSourceFileName(SourceFileName);
			geo.SetSourceFileID(SourceFileGuid);

			// scheint ebenfalls nicht von Maptive unterstützt zu sein
			geo.SetMasstab(Masstab);

			// Only the width of the SizeF is written.
			geo.GetStandardTemplate().Schattenbreite = Schattenbreite.Width;
			geo.GetStandardTemplate().Schattenfarbe = Schattenfarbe;
			geo.GetStandardTemplate().DefaultAreaColor = Gebietsfuellfarbe;
			geo.GetStandardTemplate().DefaultAreaColorDesel = GebietsfuellfarbeGegraut;

			geo.SetSourceMappingScale(SourceMappingScale);

			// von MapInfoToMELRANIAEinstellungen.xml 
			// hier wird die Beschreibung gesetzt (obwohl der Standard den vom AddIn erreichbaren Texten widerspricht)
			geo.SetDescription(Description);
			geo.GetStandardTemplate().Description = Description;

			geo.SetStand(Stand);
			geo.SetLanguage(Language);

			geo.SetBarrierenGeo(BarrierenFilename);
			geo.SetTopoGeo(TopografieFilename);

			geo.SetDistanceMatrices(DistanceMatricesFilenames);

			geo.SetConversionRights(Konversionsberechtigung);

			if (AssemblyGlobalProperties.AllowExtendedEditing() && EditMetadatenModus)
			{
				geo.SetOpenInfosEx(Lizenzkontrolle ? UsedLizenzschluessel : string.Empty, unchecked((short)-8496));
			}

			ApplyGkSettings(geo);
		}

		/// <summary>
		/// Sets the Gauss-Krüger zone on geo, and in the second path also the offsets, derived from
		/// geo's current Proj4 settings. Empty settings leave geo unchanged.
		/// </summary>
		private void ApplyGkSettings(MGeographieExt geo)
		{
			var initProjSettings = geo.GetProj4Settings();
			if (string.IsNullOrEmpty(initProjSettings))
				return;

			var projSettings = SpatialReference.FromStringAutodetectFormat(initProjSettings);

			// 1) within Germany the GK-Zone is determined by the epsg code coding
			{
				// For example, EPSG 31467 gives zone 31467 - 31466 + 2 = 3, and no offsets are
				// written on this path.
				uint epsgCode = projSettings.EPSGParameter;
				if ((epsgCode >= 31466) && (epsgCode <= 31469))
				{
					geo.SetGKZone((short)(epsgCode - 31466 + 2));
					return;
				}
			}

			{
				// 2) try to transform projection into a tmerc projection
				// the transformation is needed even if the projection is allready a tmerc projection,
				// since th eparameter format is not always consistent

				projSettings = projSettings.GetExpanded();

				// Only a transverse Mercator projection on the Bessel ellipsoid with the Potsdam
				// datum and explicit lon_0, x_0 and y_0 continues. Anything else returns without
				// changes.
				if (projSettings.ProjectionParameter != "tmerc")
					return;

				if (projSettings["ellps"] != "bessel")
					return;

				if (projSettings["datum"] != "potsdam")
					return;

				if (!projSettings.ContainsParameter("lon_0"))
					return;

				if (!projSettings.ContainsParameter("x_0"))
					return;

				if (!projSettings.ContainsParameter("y_0"))
					return;

				float xOffset = projSettings.OffsetXParameter;
				float yOffset = projSettings.OffsetYParameter;

				// Only the digits of lon_0 are kept and joined: "9" gives 9, which must be a
				// multiple of 3 to go on.
				string centralMeridianString = new string(projSettings["lon_0"].Where(char.IsDigit).ToArray());

				int centralMeridian;
				if (!int.TryParse(centralMeridianString, out centralMeridian))
				{
					return;
				}

				if (centralMeridian % 3 != 0)
					return;

				// For example, a central meridian of 12 gives zone 4.
				short gkZone = (short)(centralMeridian / 3);

				geo.SetGKZone(gkZone);

				// vice versa calculation of MelraniaGk.CPPtgk.TransformCoordinateSystem
				double zoneOffset = 500000.0f + gkZone * 1000000.0d;

				// For example, zone 3 with x_0 = 3500000 gives 500000 + 3 * 1000000 - 3500000 = 0
				// as X offset, and y_0 = 0 gives 0 as Y offset.
				double offset = zoneOffset - xOffset;
				double invOffset = -yOffset;

				geo.SetOffsetX(offset);
				geo.SetOffsetY(invOffset);
			}
		}

		#endregion 

		#region einstellungsmodus

		/// <summary>
		/// Turned on by the "rarely used properties" verb. It is required by
		/// MelraniaModeAndExtendedProperties and the layout colour properties.
		/// </summary>
		public bool ShowExtendedProperties { get; set; }

		/// <summary>
		/// When set, MelraniaMode is false, which hides nearly all MELRANIA metadata and shows the
		/// template-only properties.
		/// </summary>
		public bool ShowLttPropertiesOnly { get; set; }

		bool MelraniaMode { get { return !ShowLttPropertiesOnly; } }

		/// <summary>
		/// Most grid properties need both MELRANIA mode and ExportUsage BriveVik, so Incapsulated
		/// export hides them.
		/// </summary>
		bool MelraniaModeAndLtInternalMode { get { return MelraniaMode && ExportUsage == ExportUsages.BriveVik; } }
		bool MelraniaModeAndExtendedProperties { get { return MelraniaModeAndLtInternalMode && ShowExtendedProperties; } }

		#endregion

		#region Beschreibung

		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Beschreibung", "BeschreibungHelp", Order = 1)]
		public string Description { get; set; }

		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Zeitstand", "ZeitstandHelp", Order = 2, Condition = "MelraniaMode")]
		public string Stand { get; set; }

		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Masstab", "MasstabHelp", Order = 3, Condition = "MelraniaModeAndLtInternalMode")]
		public string Masstab { get; set; }

		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Sprache", "SpracheHelp", Order = 5)]
		public CultureInfo Language { get; set; } = Thread.CurrentThread.CurrentUICulture;

		uint m_geolevel_hierarchie;

		/// <summary>
		/// Setting the hierarchy always replaces HierarchieDescription with the Geolevels text for
		/// that level. Code that restores both values therefore sets the hierarchy first.
		/// RefreshProperties.All makes the grid redraw the changed description.
		/// </summary>
		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Hierarchie", "HierarchieHelp", Order = 8, Condition = "MelraniaModeAndLtInternalMode")]
		[TypeConverter(typeof(GeolevelHierarchieConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public uint GeoLevel_Hierarchie
		{
			get { return m_geolevel_hierarchie; }
			set
			{
				m_geolevel_hierarchie = value;
				HierarchieDescription = Geolevels.Instance.GetHierarchyDescription(value);
			}
		}

		[CategoryRes("BrowseInfos", 12)]
		[LTPropertyRes("Hierarchiebschreibung", "HierarchiebschreibungHelp", Order = 9, Condition = "MelraniaMode")]
		public string HierarchieDescription { get; set; }
		#endregion

		#region Koordinaten

		/// <summary>
		/// Selects which of the two properties at Order 20 is shown, and whether Apply writes
		/// KoordinatensystemEditable onto the geography.
		/// </summary>
		public bool AllowEditKoordinatensystem { get; set; }
		bool ShowReadOnlyKoordinatensystem { get { return MelraniaModeAndLtInternalMode && !AllowEditKoordinatensystem; } }

		/// <summary>
		/// Read-only Proj4 string set by Init(pmc). UseIncompatibleMetadata parses it back as the
		/// target system.
		/// </summary>
		[CategoryRes("Koordinaten", 9)]
		[LTPropertyRes("Projektionsparameter", "ProjektionsparameterHelp", Order = 20, Condition = "ShowReadOnlyKoordinatensystem")]
		public string Koordinatensystem { get; private set; }

		[CategoryRes("Koordinaten", 9)]
		[LTPropertyRes("Projektionsparameter", "ProjektionsparameterHelp", Order = 20, Condition = "AllowEditKoordinatensystem")]
		public string KoordinatensystemEditable { get; set; }

		/// <summary>
		/// Supplying an editable system also enables editing, so Apply will write it.
		/// </summary>
		public void SetKoordinatensystemEditable(string s)
		{
			KoordinatensystemEditable = s;
			AllowEditKoordinatensystem = true;
		}

		float m_fKoordinateneinheit = 1.0f;
		/// <summary>
		/// Must be greater than 0; the setter throws otherwise, including for a 0 read by ReadXml.
		/// </summary>
		[CategoryRes("Koordinaten", 9)]
		[LTPropertyRes("Koordinateneinheit", "KoordinateneinheitHelp", Order = 21, Condition = "MelraniaModeAndLtInternalMode")]
		public float Koordinateneinheit
		{
			get { return m_fKoordinateneinheit; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException();
				m_fKoordinateneinheit = value;
			}
		}

		/// <summary>
		/// A value of 0 means not detected, and UpdateMissingOrCalculatableProperties then retries
		/// detection.
		/// </summary>
		[CategoryRes("Koordinaten", 9)]
		[LTPropertyRes("GeoLevel_Koordinatensystem", "GeoLevel_KoordinatensystemHelp", Order = 26, Condition = "MelraniaModeAndExtendedProperties")]
		[TypeConverter(typeof(GeolevelKoordinatensystemConverter))]
		public uint GeoLevel_Koordinatensystem { get; set; }


		/// <summary>
		/// Has no grid attribute. It is set from the coordinate system or a compatible source and
		/// written by Apply.
		/// </summary>
		public string BevorzugtesAnzeigekoordinatensystem { get; set; }

		#endregion

		#region Kompatibilität

		/// <summary>
		/// Set only by the Init methods. UseIncompatibleMetadata restores its earlier value after
		/// re-initialising.
		/// </summary>
		[CategoryRes("Kompatibilitaet", 8)]
		[LTPropertyRes("Hinweis", "HinweisHelp", Order = 40, Condition = "MelraniaModeAndLtInternalMode")]
		public string HinweisKompatibilität { get; private set; }

		string m_kompatibleMelrania;
		/// <summary>
		/// Null means no compatible file. ShowGrenztextLookup then allows choosing a lookup table,
		/// and GetMelraniaGuid falls back to MelraniaGuid or a new GUID. Init(pmc) clears it on its
		/// default branch; the four-argument Init sets it to srcGeo's file name.
		/// </summary>
		[CategoryRes("Kompatibilitaet", 8)]
		[LTPropertyRes("Produktgleichheit", "ProduktgleichheitHelp", Order = 41, Condition = "MelraniaModeAndLtInternalMode")]
		[TypeConverter(typeof(KompatibilitaetConverter))]
		[Editor(typeof(MelraniaOpenFileEditor), typeof(LTTypeEditor))]
		public string KompatibleMelrania
		{
			get { return m_kompatibleMelrania; }
			set
			{
				m_kompatibleMelrania = value;
				var id = GetMelraniaGuid();
			}
		}

		/// <summary>
		/// Returns the id of the compatible file when it can be read. Otherwise, in edit mode it
		/// reuses MelraniaGuid, which must then be a valid GUID string or the constructor throws.
		/// Outside edit mode it returns a fresh GUID.
		/// </summary>
		private Guid GetMelraniaGuid()
		{
			if (string.IsNullOrEmpty(KompatibleMelrania))
			{
				if (EditMetadatenModus == false)
					return Guid.NewGuid();
				return new Guid(MelraniaGuid);
			}

			// A map already held in MelraniaPool supplies its ID without the file being opened
			// again.
			var geo = MelraniaPool.Instance.GetMap(KompatibleMelrania);
			if (geo != null)
				return geo.GetFileID();

			// Opening is retried once for each "melrania" licence key. An MMelraniaException just moves on
			// to the next attempt.
			using (geo = new MGeographie())
			{
				foreach (var lizenz in Licenses.Current.GetKeys("melrania"))
				{
					try
					{
						geo.Open(KompatibleMelrania, OpenFlags.OpenSlow | OpenFlags.All, 0, null, "Ú³º¹¾±«", null);
						return geo.GetFileID();
					}
					catch (MMelraniaException)
					{
					}
				}
			}

			if (EditMetadatenModus == false)
				return Guid.NewGuid();
			return new Guid(MelraniaGuid);
		}

		/// <summary>
		/// Shown only in edit mode. UpdateMissingOrCalculatableProperties creates one when it is
		/// null, and it is persisted by WriteXml.
		/// </summary>
		[CategoryRes("Kompatibilitaet", 8)]
		[LTPropertyRes("MelraniaGuid", "MelraniaGuidHelp", Order = 42, Condition = "EditMetadatenModus")]
		public string MelraniaGuid { get; set; }
		#endregion

		#region Kartentyp

		/// <summary>
		/// When true, the licence settings are hidden and UsedLizenzschluessel returns a fixed
		/// encoded key.
		/// </summary>
		[CategoryRes("Kartentyp", 7)]
		[LTPropertyRes("BarrierenKartengrundlage", "BarrienKartengrundlageHelp", Order = 60, Condition = "MelraniaModeAndLtInternalMode")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsBarrierenMelrania { get; set; }

		/// <summary>
		/// True when layer assignments exist but none is an area layer; false when there are no
		/// assignments. OnEbenenzuordnungenSomeEbenentypChanged notifies the grid when it may have
		/// changed.
		/// </summary>
		[CategoryRes("Kartentyp", 7)]
		[LTPropertyRes("TopoKartengrundlage", "TopoKartengrundlageHelp", Order = 61, Condition = "MelraniaModeAndLtInternalMode")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public bool IsTopoMelrania
		{
			get
			{
				if (Ebenenzuordnungen == null) return false;
				var first = Ebenenzuordnungen.Where(_ez => _ez.Ebenentyp == EbenentypEx.Gebietsebene).FirstOrDefault();
				return first == null;
			}
		}

		#endregion

		#region Lizenzierung

		/// <summary>
		/// Licence settings also need extended editing to be allowed and must not apply to a
		/// barrier file.
		/// </summary>
		bool ShowLizenzSettings { get { return MelraniaModeAndLtInternalMode && !IsBarrierenMelrania && AssemblyGlobalProperties.AllowExtendedEditing(); } }

		[CategoryRes("Lizenzierung", 6)]
		[LTPropertyRes("Lizenzkontrolle", "LizenzkontrolleHelp", Order = 60, Condition = "ShowLizenzSettings")]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool Lizenzkontrolle { get; set; }

		[CategoryRes("Lizenzierung", 6)]
		[LTPropertyRes("AkzeptierteSchluessel", "AkzeptierteSchluesselHelp", Order = 61, Condition = "ShowLizenzSettings")]
		public string Lizenzschluessel { get; set; }

		/// <summary>
		/// The key Apply writes: a fixed encoded key for barrier files, otherwise Lizenzschluessel
		/// as entered.
		/// </summary>
		public string UsedLizenzschluessel
		{
			get
			{
				if (IsBarrierenMelrania)
					return MGeographie.Krypt("ÓôËÀÝ¾\u00AD\u00AD¶º\u00ADº", -2);
				return Lizenzschluessel;
			}
		}

		[CategoryRes("Lizenzierung", 6)]
		[LTPropertyRes("Konversionsberechtigung", "KonversionsberechtigungHelp", Order = 62, Condition = "ShowLizenzSettings")]
		[TypeConverter(typeof(ConversionRightsConverter))]
		public ConversionRights Konversionsberechtigung { get; set; }

		/// <summary>
		/// Needs the licence settings to be visible and at least one "melrania" licence. It uses the
		/// first one and refreshes the grid.
		/// </summary>
		void InsertLtLizenz()
		{
			if (!ShowLizenzSettings)
				throw new InvalidOperationException();

			var eMLizenzen = Licenses.Current.GetKeys("melrania");
			if (eMLizenzen.Count == 0)
				throw new InvalidOperationException();

			var eMLizenz = eMLizenzen[0];
			// The first key is passed through Krypt with -2, as in ForceEMLizenz, before it is
			// stored.
			eMLizenz = MGeographie.Krypt(eMLizenz, -2);

			Lizenzschluessel = eMLizenz;
			Lizenzkontrolle = true;

			// Refreshes every property because licence values feed several grid rows.
			RaiseAllPropsChanged();
		}
		#endregion

		#region Verweise auf MELRANIA-Dateien

		string m_barrienFilename;
		/// <summary>
		/// The setter keeps only the file name, so "C:\maps\a.melrania" is stored as "a.melrania".
		/// Null stays null.
		/// </summary>
		[CategoryRes("VerweiseAufMelrania", 5)]
		[LTPropertyRes("Barrieren", "BarrierenHelp", Order = 80, Condition = "MelraniaModeAndLtInternalMode")]
		[Editor(typeof(MelraniaOpenFileEditor), typeof(LTTypeEditor))]
		public string BarrierenFilename
		{
			get { return m_barrienFilename; }
			set
			{
				if (value != null)
					m_barrienFilename = Path.GetFileName(value);
				else
					m_barrienFilename = null;
			}
		}

		string m_topoFilename;
		/// <summary>
		/// Stored as a bare file name like BarrierenFilename. Assigning Ebenenzuordnungen can clear
		/// it when the layers export topography outside edit mode.
		/// </summary>
		[CategoryRes("VerweiseAufMelrania", 5)]
		[LTPropertyRes("Topografie", "TopografieHelp", Order = 81, Condition = "MelraniaModeAndLtInternalMode")]
		[Editor(typeof(MelraniaOpenFileEditor), typeof(LTTypeEditor))]
		public string TopografieFilename
		{
			get { return m_topoFilename; }
			set
			{
				if (value != null)
					m_topoFilename = Path.GetFileName(value);
				else
					m_topoFilename = null;
			}
		}

		/// <summary>
		/// True when any assignment with a nonzero Grenztyp is a topography or free layer. Area
		/// layers never count here.
		/// </summary>
		public bool ExportiertTopebenen
		{
			get
			{
				if (Ebenenzuordnungen == null) return false;
				var first = Ebenenzuordnungen.Where(_ez => (_ez.Grenztyp != 0 && _ez.Ebenentyp == EbenentypEx.Topoebene) ||
																		(_ez.Grenztyp != 0 && _ez.Ebenentyp == EbenentypEx.Freieebene)).FirstOrDefault(); // Freiebene mit Gebiet schließen wir aus! Ist eigtl auch keine Topografie
				return first != null;
			}
		}

		/// <summary>
		/// Both Init methods and the Ebenenzuordnungen setter use this, so a topography reference
		/// is not kept for an export that produces topography itself, except in edit mode.
		/// </summary>
		private bool ShouldClearTopografieFilename()
		{
			return ExportiertTopebenen && EditMetadatenModus == false;
		}

		string m_distanceMatricesFilenames;
		/// <summary>
		/// Unlike the other references, this value is stored exactly as given, directory included.
		/// </summary>
		[CategoryRes("VerweiseAufMelrania", 5)]
		[LTPropertyRes("Distanzmatrizen", "DistanzmatrixHelp", Order = 82, Condition = "MelraniaModeAndLtInternalMode")]
		public string DistanceMatricesFilenames
		{
			get { return m_distanceMatricesFilenames; }
			set { m_distanceMatricesFilenames = value; }
		}

		string m_dikFilename;
		/// <summary>
		/// Stored as a bare file name like the other references.
		/// </summary>
		[CategoryRes("VerweiseAufMelrania", 5)]
		[LTPropertyRes("DikDatei", "ObsoleteHelp", Order = 82, Condition = "MelraniaModeAndExtendedProperties")]
		[Editor(typeof(DikOpenFileEditor), typeof(LTTypeEditor))]
		public string DikFilename
		{
			get { return m_dikFilename; }
			set
			{
				if (value != null)
					m_dikFilename = Path.GetFileName(value);
				else
					m_dikFilename = null;
			}
		}
		#endregion

		#region Quelldatei

		/// <summary>
		/// Filled from the single area-layer source or the compatible source, and written by Apply
		/// together with SourceFileGuid.
		/// </summary>
		[CategoryRes("Quelldatei", 4)]
		[LTPropertyRes("Dateiname", "Quelldatei_Dateiname_Help", Order = 100, Condition = "MelraniaModeAndExtendedProperties")]
		public string SourceFileName { get; set; }

		[CategoryRes("Quelldatei", 4)]
		[LTPropertyRes("ID", "Quelldatei_ID_Help", Order = 101, Condition = "MelraniaModeAndExtendedProperties")]
		public Guid SourceFileGuid { get; set; }
		#endregion

		#region Layout

		float m_fSourceMappingScale = 1;
		/// <summary>
		/// Must be greater than 0; the setter throws otherwise. It stays 1 until an Init or
		/// AutoCalcKoordinateneinheit runs.
		/// </summary>
		[CategoryRes("Layout", 3)]
		[LTPropertyRes("Darstellungsmapping", "Darstellungsmapping_Help", Order = 120, Condition = "MelraniaModeAndLtInternalMode")]
		public float SourceMappingScale
		{
			get { return m_fSourceMappingScale; }
			set
			{
				if (value <= 0)
					throw new ArgumentOutOfRangeException();
				m_fSourceMappingScale = value;
			}
		}

		/// <summary>
		/// Both Init methods set width and height to the same value, and Apply reads only the
		/// width.
		/// </summary>
		[CategoryRes("Layout", 3)]
		[LTPropertyRes("Schattenbreite", "ObsoleteHelp", Order = 121, Condition = "ShowExtendedProperties")]
		public SizeF Schattenbreite { get; set; }

		[CategoryRes("Layout", 3)]
		[LTPropertyRes("Schattenfarbe", "ObsoleteHelp", Order = 122, Condition = "ShowExtendedProperties")]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		public Color Schattenfarbe { get; set; }

		[CategoryRes("Layout", 3)]
		[LTPropertyRes("Gebietsfuellfarbe", "ObsoleteHelp", Order = 123, Condition = "ShowExtendedProperties")]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		public Color Gebietsfuellfarbe { get; set; }

		[CategoryRes("Layout", 3)]
		[LTPropertyRes("GebietsfuellfarbeGegraut", "ObsoleteHelp", Order = 124, Condition = "ShowExtendedProperties")]
		[TypeConverter(typeof(ColorRGBTypeConverter))]
		[Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
		public Color GebietsfuellfarbeGegraut { get; set; }

		/// <summary>
		/// Visible only in template-only mode.
		/// </summary>
		[CategoryRes("Layout", 3)]
		[LTPropertyRes("VollstaendigeVorlageSchreiben", "ObsoleteHelp", Order = 125, Condition = "ShowLttPropertiesOnly")]
		[TypeConverter(typeof(BoolTypeConverter))]
		public bool WriteCompleteTemplate { get; set; }

		/// <summary>
		/// Taken from the first layer creator by Init(pmc). A non-null value makes
		/// AdditionalTopoGrenzdarstellungen visible in template-only mode.
		/// </summary>
		public IEnumerable<ILogicalLayer> LayersNearby { get; set; }

		bool ShowAdditionalTopoGrenzdarstellungen { get { return ShowLttPropertiesOnly && LayersNearby != null; } }
		[CategoryRes("Layout", 3)]
		[LTPropertyRes("TopoGrenzdarstellungenExportieren", "ObsoleteHelp", Order = 126, Condition = "ShowAdditionalTopoGrenzdarstellungen")]
		[TypeConverter(typeof(ChooseNearbyBorderLayerConverter))]
		public ILogicalBorderLayer AdditionalTopoGrenzdarstellungen { get; set; }
		#endregion

		#region Grenztextindizierung

		/// <summary>
		/// Offered only outside edit mode, in internal MELRANIA mode, and when no compatible file
		/// is set.
		/// </summary>
		bool ShowGrenztextLookup
		{
			get
			{
				return EditMetadatenModus == false
					&& MelraniaModeAndLtInternalMode
					&& this.KompatibleMelrania == null;
			}
		}

		private IEnumerable _TableEnumerator;
		/// <summary>
		/// Setting the enumerator preselects the first data source captioned "S_Toponamen" only
		/// while no lookup source is chosen. A later assignment never replaces an existing choice.
		/// </summary>
		public IEnumerable TableEnumerator
		{
			get { return _TableEnumerator; }
			set
			{
				_TableEnumerator = value;
				if (GrenztextLookupTableEnumerator != null && DataSourceGrenztextLookup == null)
					DataSourceGrenztextLookup = GrenztextLookupTableEnumerator.Cast<object>()
						 .Select(_obj => _obj.ToDataSource()).Where(_ds => _ds.Caption == "S_Toponamen").FirstOrDefault();
			}
		}
		/// <summary>
		/// Returns only the DataSource entries of TableEnumerator, or null while it is unset.
		/// </summary>
		public IEnumerable GrenztextLookupTableEnumerator
		{
			get
			{
				var et = TableEnumerator as IEnumerable;
				if (et == null)
					return null;

				return et.Cast<object>().Where(_t => _t is DataSource);
			}
		}

		IDataSource _dsGrenztextLookup;
		/// <summary>
		/// Choosing a different source presets the ID column to its first visible column and the
		/// name column to its last, so a single visible column fills both. Assigning the same
		/// source, or null, leaves the column names as they are.
		/// </summary>
		[CategoryRes("Grenztextindizierung", 2)]
		[LTPropertyRes("Nachschlagetabelle", Order = 23, Condition = "ShowGrenztextLookup")]
		[LTComponentEnumerator("GrenztextLookupTableEnumerator")]
		[TypeConverter(typeof(LookupDataSourceConverter))]
		[Editor("BriveVik.Data.Common.TypeConverters.DataSourceEditor, BriveVik.Data.Common.Winforms", typeof(LTTypeEditor))]
		[RefreshProperties(RefreshProperties.All)]
		public IDataSource DataSourceGrenztextLookup
		{
			get { return _dsGrenztextLookup; }
			set
			{
				if (_dsGrenztextLookup == value)
					return;
				_dsGrenztextLookup = value;
				var firstCol = _dsGrenztextLookup?.VisibleColumns()?.FirstOrDefault();
				var lastCol = _dsGrenztextLookup?.VisibleColumns()?.LastOrDefault();

				// init secondary lookup columns
				if (firstCol != null)
					GrenztextIDLookupColumn = firstCol.Name;
				if (lastCol != null)
					GrenztextNameLookupColumn = lastCol.Name;
			}
		}

		/// <summary>
		/// Column choices appear only once a lookup source is set and the lookup itself is shown.
		/// </summary>
		bool ShowGrenztextLookupColumns { get { return DataSourceGrenztextLookup != null && ShowGrenztextLookup; } }
		[CategoryRes("Grenztextindizierung", 2)]
		[LTPropertyRes("SpalteMitBezeichnungen", Order = 24, Condition = "ShowGrenztextLookupColumns")]
		[TypeConverter(typeof(LookupColumnTypeConverter))]
		public string GrenztextNameLookupColumn { get; set; }

		[CategoryRes("Grenztextindizierung", 2)]
		[LTPropertyRes("SpalteMitIDs", Order = 25, Condition = "ShowGrenztextLookupColumns")]
		[TypeConverter(typeof(LookupColumnTypeConverter))]
		public string GrenztextIDLookupColumn { get; set; }
		#endregion

		#region Ebeneneinstellungen

		/// <summary>
		/// Backing field of Ebenenzuordnungen; the setter keeps the event subscription on whichever
		/// collection it holds.
		/// </summary>
		MelraniaLayerPropertiesCollection m_ebz;

		[CategoryRes("Ebeneneinstellungen", 1)]
		[LTPropertyRes("BearbeitenDerEbenen", "BearbeitenDerEbenen_Help", Order = 140, Condition = "MelraniaModeAndLtInternalMode")]
		public MelraniaLayerPropertiesCollection Ebenenzuordnungen
		{
			get { return m_ebz; }
			set
			{
				// The handler is moved from the old collection to the new one, so IsTopoMelrania
				// changes keep reaching the grid.
				if (m_ebz != null)
					m_ebz.SomeEbenentypChanged -= OnEbenenzuordnungenSomeEbenentypChanged;

				m_ebz = value;

				if (m_ebz != null)
					m_ebz.SomeEbenentypChanged += OnEbenenzuordnungenSomeEbenentypChanged;

				// Runs after the swap so ExportiertTopebenen already reads the new assignments.
				if (ShouldClearTopografieFilename())
					TopografieFilename = null;
			}
		}

		/// <summary>
		/// Raises a change only for IsTopoMelrania, the one property derived from layer types that
		/// the grid must refresh.
		/// </summary>
		void OnEbenenzuordnungenSomeEbenentypChanged(object sender, EventArgs e)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsTopoMelrania"));
		}

		#endregion

		#region property grid

		/// <summary>
		/// Raised per property by RaiseAllPropsChanged and for IsTopoMelrania when layer types
		/// change.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises one event for every property descriptor of this instance, and does nothing when
		/// nobody is subscribed.
		/// </summary>
		void RaiseAllPropsChanged()
		{
			if (PropertyChanged == null)
				return;

			foreach (var p in TypeDescriptor.GetProperties(this).Cast<PropertyDescriptor>())
				PropertyChanged(this, new PropertyChangedEventArgs(p.Name));
		}
		#endregion

		#region XMLSerializable
		/// <summary>
		/// Empty editor type named in the Editor attribute of DikFilename.
		/// </summary>
		public class DikOpenFileEditor : LTTypeEditor
		{
		}

		/// <summary>
		/// Returns null, so the element layout is defined only by ReadXml and WriteXml.
		/// </summary>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Each attribute falls back to the current value when missing. Reading TopicID replaces
		/// the description before TopicDescription is read, so a stored description wins. Values
		/// pass through the usual setters, which throw for a non-positive MetersPerCoord and strip
		/// directories from file names.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			Koordinateneinheit = helper.GetAttribute("MetersPerCoord", Koordinateneinheit);
			GeoLevel_Hierarchie = helper.GetAttribute("TopicID", GeoLevel_Hierarchie);
			GeoLevel_Koordinatensystem = helper.GetAttribute("CoordinateSystemID", GeoLevel_Koordinatensystem);
			HierarchieDescription = helper.GetAttribute("TopicDescription", HierarchieDescription);
			Masstab = helper.GetAttribute("ScaleDescription", Masstab);
			Description = helper.GetAttribute("Description", Description);
			Stand = helper.GetAttribute("Date", Stand);
			// A missing attribute falls back to the two-letter name, for example "de" for "de-DE",
			// while WriteXml stores the full name.
			Language = CultureInfo.GetCultureInfo(helper.GetAttribute("Language", Language.TwoLetterISOLanguageName));
			MelraniaGuid = helper.GetAttribute("MelraniaGuid", MelraniaGuid);
			Lizenzschluessel = helper.GetAttribute("LicenseKey", Lizenzschluessel);
			Konversionsberechtigung = helper.GetEnumValue("ConversionRights", Konversionsberechtigung);
			BarrierenFilename = helper.GetAttribute("BarriererMelrania", BarrierenFilename);
			DistanceMatricesFilenames = helper.GetAttribute("DistanceMatricesFilenames", DistanceMatricesFilenames);
			TopografieFilename = helper.GetAttribute("TopoMelrania", TopografieFilename);
			helper.ReadElements((XmlReaderDelegate)null);
		}

		/// <summary>
		/// Attribute names must stay in step with ReadXml, including BarriererMelrania and
		/// TopoMelrania; renaming one stops stored values from being read back.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("MetersPerCoord", Koordinateneinheit);
			helper.WriteAttributeString("TopicID", GeoLevel_Hierarchie);
			helper.WriteAttributeString("CoordinateSystemID", GeoLevel_Koordinatensystem);
			helper.WriteAttributeString("TopicDescription", HierarchieDescription);
			helper.WriteAttributeString("ScaleDescription", Masstab);
			helper.WriteAttributeString("Description", Description);
			helper.WriteAttributeString("Date", Stand);
			helper.WriteAttributeString("Language", Language.Name);
			helper.WriteAttributeString("MelraniaGuid", MelraniaGuid);
			helper.WriteAttributeString("LicenseKey", Lizenzschluessel);
			helper.WriteEnumValue<ConversionRights>("ConversionRights", Konversionsberechtigung);
			helper.WriteAttributeString("BarriererMelrania", BarrierenFilename);
			helper.WriteAttributeString("DistanceMatricesFilenames", DistanceMatricesFilenames);
			helper.WriteAttributeString("TopoMelrania", TopografieFilename);
			helper.WriteBaseClass((XmlWriterDelegate)null);
		}
		#endregion

		#region süße ver(t)building

		/// <summary>
		/// Adds three grid verbs. The third is kept in m_dvInkompatibleUebernehmen so Init(pmc) can
		/// show or hide it and store the creator it works on.
		/// </summary>
		void AddVerbs()
		{
			var disp = new DesignerVerb("Selten verwendete Eigenschaften zeigen",
												  delegate (object s, EventArgs e)
												  {
													  // Extended properties stay visible from then on;
													  // nothing here turns them off again.
													  ShowExtendedProperties = true;

													  // Raise property changed event
													  RaiseAllPropsChanged();
												  });

			// Add the designer verb object to the property browser.
			base.AddVerb(disp);


			var disp2 = new DesignerVerb(@"EasyMap-Lizenz einfügen",
												  delegate (object s, EventArgs e)
												  {
													  // InsertLtLizenz throws when the licence settings
													  // are hidden or no licence key is installed.
													  InsertLtLizenz();
												  });

			// Add the designer verb object to the property browser.
			base.AddVerb(disp2);


			m_dvInkompatibleUebernehmen = new UseIncompatibleSrcSettings(@"Werte der Quell-MELRANIA übernehmen",
																	  delegate (object s, EventArgs e)
																	  {
																		  this.UseIncompatibleMetadata();
																	  });
			// Add the designer verb object to the property browser.
			base.AddVerb(m_dvInkompatibleUebernehmen);
		}


		/// <summary>
		/// Replaced on every AddVerbs call; Init(pmc) dereferences it without a null check.
		/// </summary>
		UseIncompatibleSrcSettings m_dvInkompatibleUebernehmen;
		#endregion
	}
}
