/*
 * Registers the Melrania file format as a singleton whose factories build physical maps, map
 * creators and browsers, and presents an opened Melrania geography as a physical map.
 * MelraniaPhysicalMap.PhysicalLayers walks the geography's levels and filters them by level type,
 * the finest tier and the AreaLayers mode taken from the connection string. It wraps each kept
 * level in one or more MelraniaPhysicalLayer objects, which then expand into logical layers that
 * share a family ID. Browse results for maps and layers are enriched with stand text, entity
 * counts and bounding box. A pool finds loaded geographies by file ID, and an LTT format supplies
 * a physical map whose members mostly throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Xml.XPath;

using BriveVik.Common.Logging;
using BriveVik.Common.Strings;

using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.BrinoVik;
using BriveVik.Maps;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Creation;
using BriveVik.Maps.Providers.Licensing;
using BriveVik.Maps.Providers.MELRANIA.Physical.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Physical.Creation;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{        
    public class MelraniaFileFormat : MelraniaBasedGeoDataFormat
    {
        /// <summary>
        /// Content ID bei Export von Distmanöhren. Einzelne Layer werden zwar auch so dargestellt, die Besonderheit ist aber der überlagerte Layer,
        /// der für den Einbau in das Layout gedacht ist (gibt es in den TopoLtgs nicht)
        /// </summary>
        public const int GEOLEVEL_DISTMANEXPORT = 70;

        /// <summary>
        /// Barrieren (Sonderfall)
        /// </summary>
        public static bool BrowseBarrierenLtgs { get; set; }

        /// <summary>
        /// Only instance, since the constructor is private. The creator factory below reads it back
        /// when invoked.
        /// </summary>
        public static MelraniaFileFormat Instance { get; } = new MelraniaFileFormat();

        /// <summary>
        /// The base receives the format key, the display name from resources, a factory that
        /// creates an empty MelraniaPhysicalMap and initialises it from the arguments, and
        /// read/write capability.
        /// </summary>
        private MelraniaFileFormat()
            : base("MELRANIA", Properties.Resources.MelraniaFormatName,
            _args => CreatePhysicalMapRawAndInititialize(() => new MelraniaPhysicalMap(), _args), GeoFormatCapabilities.READ | GeoFormatCapabilities.WRITE)
        {
            // New and browsed Melrania maps default to content ID 70, the export level with the
            // overlay layer meant for the layout.
            DefaultContentID = GEOLEVEL_DISTMANEXPORT;
            DefaultFileExtension = ".melrania";
            // The second argument is itself a format string, so the result keeps a literal
            // placeholder: a resource text "X" gives "X|{0}*".
            WindowsFileFilter = string.Format("{0}|{1}", Properties.Resources.MelraniaFilefilter, "{0}*");

            // The lambda reads Instance only when it runs, which is after the static initializer
            // has assigned the singleton.
            MapCreatorFactory = _args => CreateMapCreatorRawAndInititialize(() => new MelraniaBasedPhysicalMapCreator(Instance), _args);
            MapBrowserFactory = _args => CreateMapBrowserRawAndInititialize(() => new MelraniaBrowser(), _args);
        }
    }

    /// <summary>
    /// Wraps one MGeoEbene, optionally narrowed to a single aspect. Equality depends on level ID,
    /// geography file name and aspect, not on the owning map.
    /// </summary>
    [DebuggerDisplay("GeoEbene = {GeoEbene}, PhysicalMap = {PhysicalMap}, Type = {GetType()}")]
    public class MelraniaPhysicalLayer : IPhysicalLayer, IHasBrowseResult, SpecialSupports.IPhysicalKey
    {
        /// <summary>
        /// The wrapped level. It is set only by the constructors and is the source of ID, name,
        /// logical layers and the physical key.
        /// </summary>
        MGeoEbene m_ebene;
        /// <summary>
        /// The owning map. GetBrowseResult needs it to be a MelraniaBasedPhysicalMap, and it is
        /// handed to every logical layer created here.
        /// </summary>
        IPhysicalMap m_physicalMap;

        internal MelraniaPhysicalLayer(MGeoEbene eb)
        {
            m_ebene = eb;
        }

        internal MelraniaPhysicalLayer(MGeoEbene eb, IPhysicalMap physicalMap)
            : this(eb)
        {
            PhysicalMap = physicalMap;
        }

        /// <summary>
        /// Used for split area levels: the aspect picks which logical layers GetLogicalLayersImp
        /// returns.
        /// </summary>
        internal MelraniaPhysicalLayer(MGeoEbene eb, IPhysicalMap physicalMap, PhysicalLayerAspects aspect)
            : this(eb, physicalMap)
        {
            Aspect = aspect;
        }

        public MGeoEbene GeoEbene
        {
            get { return m_ebene; }
        }

        public IPhysicalMap PhysicalMap
        {
            get { return m_physicalMap; }
            set { m_physicalMap = value; }
        }

        /// <summary>
        /// Hashes only the wrapped level object. Aspect-split layers of one level therefore share a
        /// hash, and Equals then tells them apart by Aspect.
        /// </summary>
        public override int GetHashCode()
        {
            return m_ebene.GetHashCode();
        }

        /// <summary>
        /// Two wrappers are equal when level ID, geography file name and Aspect all match. They may
        /// belong to different physical maps or different level objects.
        /// </summary>
        public override bool Equals(object obj)
        {
            MelraniaPhysicalLayer o = obj as MelraniaPhysicalLayer;
            if (o==null)
                return false;

            if (m_ebene.GetEbenenID() != o.m_ebene.GetEbenenID())
                return false;

            if (m_ebene.GetMyGeo().GetFileName() != o.m_ebene.GetMyGeo().GetFileName())  //im Prinzip sind die Layer damit nicht gleich, aber vielleicht zumindest kompatibel
                return false;

            if (Aspect != o.Aspect)
                return false;

            return true;
        }
        #region IPhysicalLayer
        /// <summary>
        /// Built by the helper from the level's GetGrenztyp value and Aspect, so the aspect takes
        /// part in the ID.
        /// </summary>
        public string ID
        {
            get
            {
                string id = AspectFilteredHelper.GetPhysicalLayerID(m_ebene.GetGrenztyp(), Aspect);
                
                return id;
            }
        }

        /// <summary>
        /// Combines the level's display name, the geography's language and the aspect through the
        /// helper.
        /// </summary>
        public string Name
        {
            get
            {
                string sname = AspectFilteredHelper.GetPhysicalLayerName(m_ebene.GetDisplayName(), m_ebene.GetMyGeo().GetLanguage(), Aspect);
                return sname;
            }
        }

        public PhysicalLayerAspects Aspect { get; set; }
        #endregion //IPhysicalLayer

        /// <summary>
        /// True when this layer is unsplit (All) or narrowed to exactly the given aspect. For
        /// example, with Aspect = Texts only the area text layer passes.
        /// </summary>
        bool ReturnLogicalLayer(PhysicalLayerAspects aspect)
        {
            return Aspect == PhysicalLayerAspects.All || Aspect == aspect;
        }

        protected List<ILogicalLayer> GetLogicalLayersImp(EnumerateLogicalLayerArgs args)
        {
            List<ILogicalLayer> layers = new List<ILogicalLayer>();

            //create a unique FamilyID for the returned layers
            Guid FamilyID = Guid.NewGuid();
            Ebenentyp eEbenenTyp = (Ebenentyp)m_ebene.GetEbenentyp();
            switch (eEbenenTyp)
            {
                // Up to four logical layers, each gated by the aspect. The symbol layer also needs
                // the standard template level to be an MGeoAreaTemplateEbene with visible symbols.
                case Ebenentyp.MAP_EBENENTYP_FLAECHEN:
                    {
                        if (ReturnLogicalLayer(PhysicalLayerAspects.Areas))
                            layers.Add(new Layer.MelraniaAreaLayer(m_ebene));
                        if (ReturnLogicalLayer(PhysicalLayerAspects.Borders))
                            layers.Add(new Layer.MelraniaAreaBorderLayer(m_ebene));
                        if (ReturnLogicalLayer(PhysicalLayerAspects.Texts))
                            layers.Add(new Layer.MelraniaAreatextLayer(m_ebene));

                        MGeoAreaTemplateEbene templateLayer = m_ebene.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;
                        if (templateLayer != null && templateLayer.HasVisibleSymbols() && ReturnLogicalLayer(PhysicalLayerAspects.Symbols))
                            layers.Add(new Layer.MelraniaAreasymbolLayer(m_ebene));
                    }
                    break;
                // Decoration levels yield their single layer whatever the aspect is.
                case Ebenentyp.MAP_EBENENTYP_DEKORATIONEN:
                    layers.Add(new Layer.MelraniaDecorationLayer(m_ebene));                    
                    break;
                // The two inner layers are wrapped in one compound named by GetGrenzName. They get
                // the family ID and map here because the loop below reaches only the compound.
                case Ebenentyp.MAP_EBENENTYP_TOPO_GRENZEN:
                    List<ILogicalLayer> inner = new List<ILogicalLayer>();

                    inner.Add(new Layer.MelraniaTopoBorderLayer(m_ebene));
                    inner.Add(new Layer.MelraniaBordertextLayer(m_ebene));                    
                    foreach (ILogicalLayer l in inner)
                    {
                        l.FamilyID = FamilyID;
                        (l as MelraniaLogicalLayer)?.SetPhysicalMapCore(PhysicalMap);
                    }
                    layers.Add(new BaseCompoundLayer(inner, m_ebene.GetGrenzName()));
                    break;
            }
                                    
            // Level types not handled above leave the list empty. Layers that are not
            // MelraniaLogicalLayer, the compound for instance, receive only the family ID and no
            // map.
            foreach (ILogicalLayer l in layers)
            {
                l.FamilyID = FamilyID;
                (l as MelraniaLogicalLayer)?.SetPhysicalMapCore(PhysicalMap);
            }

            return layers;
        }

        #region ILayered
        /// <summary>
        /// Public entry point; the work is done in GetLogicalLayersImp.
        /// </summary>
        public virtual IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
        {
            return GetLogicalLayersImp(args);
        }
        #endregion //ILayered

        public BrowseResult GetBrowseResult()
        {
            // A browse result can only be built when this layer is attached to a Melrania-based
            // physical map; otherwise an exception is thrown.
            MelraniaBasedPhysicalMap lpm = PhysicalMap as MelraniaBasedPhysicalMap;
            if (lpm == null)
                throw new Exception("PhysicalMap ist ungültig");

            // Delegates to the owning map, which builds the result for this layer.
            BrowseResult br = lpm.GetBrowseResultForLayer(this);
            TraceHelper.Assert(br.type == BrowseResultType.Layer, false);
            return br;
        }
        /// <summary>
        /// Hex form of the wrapped level's hash code; for example, 255 gives "FF", and a negative
        /// hash such as -1 gives "FFFFFFFF". Aspect is not included, so split layers of one level
        /// share the key.
        /// </summary>
        string SpecialSupports.IPhysicalKey.GetPhysicalKey()
        {
            if (m_ebene == null)
                return null;
            return m_ebene.GetHashCode().ToString("X");
        }
    }

    public class MelraniaPhysicalMap : MelraniaBasedPhysicalMap, IPhysicalMap, IDisposable, IComparable, SpecialSupports.IAdditionalLayersProposal, IPhysicalMapInfoConnectionString
    {
        /// <summary>
        /// Flächenebenen als physische Ebenen aufsplitten
        /// </summary>
        public enum PhysicalLayerEnumModes : int
        {
            /// <summary>
            /// CombineAspects yields one physical layer per area level. Any other value makes
            /// GetPhysicalLayers split area levels into per-aspect layers.
            /// </summary>
            CombineAspects = 0,
            SeparateAspects,
            // Flächenebenen nicht in Teilebenen (Aspekte) aufgeteilt hinzufügen.
            NoFlatLayersAdd = CombineAspects,
        }

        /// <summary>
        /// Zusätzlich aggregierte Flächenebenen enummerien
        /// </summary>
        public enum PhysicalAreaLayerEnumerationModes : int
        {
            /// <summary>
            /// Values 1 to 3 all turn on aggregate area levels in PhysicalLayers. Values 2 and 3
            /// also narrow coarser area levels to a set of aspects, and that narrowing only matters
            /// when aspects are split.
            /// </summary>
            Default = 0,
            IncludeAggregates = 1, //zusätzlich Flächenebenen mit ID kleiner feinste im GEO
            IncludeAggregateTextsAndSymbols = 2, // - ditoo - zusätzlich die Texte und Symbole derselben
            IncludeAggregateWithoutBorders = 3, // - ditoo - zusätzlich die Flächen und Symbole 
        }

        /// <summary>
        /// Static, so it applies to every map. The integer setting is cast unchecked, and any value
        /// other than 0 behaves as split mode in GetPhysicalLayers.
        /// </summary>
        public static PhysicalLayerEnumModes PhysicalLayerEnumMode { get; set; } = (PhysicalLayerEnumModes)Properties.Settings.Default.PhysicalLayerEnumMode;

        /// <summary>
        /// When true and the geography names a topo geography, PhysicalLayers keeps only area
        /// levels.
        /// </summary>
        public static bool HideTopoLayersIfTopoMelraniaReferenced { get; set; } = Properties.Settings.Default.HideTopoLayersIfTopoMelraniaReferenced;

        /// <summary>
        /// Used by the format factory. The geography is attached later through Open.
        /// </summary>
        public MelraniaPhysicalMap()
        {
            PhysicalAreaLayerEnumerationMode = PhysicalAreaLayerEnumerationModes.Default;
        }

        /// <summary>
        /// The finest tier is the ID of the restricted finest level. It is compared against
        /// GetGrenztyp values of area levels in PhysicalLayers, and a null geography leaves it
        /// unchanged.
        /// </summary>
        public MelraniaPhysicalMap(MGeographie geo)
            : base(geo)
        {
            Geographie = geo;
            if (geo!=null)
                m_finestTier = geo.GetFeinsteEbeneRestricted().GetEbenenID();

            PhysicalAreaLayerEnumerationMode = PhysicalAreaLayerEnumerationModes.Default;
        }

        /// <summary>
        /// The static constructor initialises the provider so that the browser can resolve node
        /// names of the form &lt;id&gt;.melrania that carry no provider.
        /// </summary>
        static MelraniaPhysicalMap() //Initialize des Providers, damit der Browser in der Lage ist, den KnotenNamen <id>.melrania (ohne Provider) aufzulösen
        {
            Initializer.Initialize();
        }

        protected override MelraniaBasedGeoDataFormat GetGeoDataFormat()
        {
            return MelraniaFileFormat.Instance;
        }

        /// <summary>
        /// Reset to Default and then read from the "AreaLayers" key on every Open.
        /// </summary>
        public PhysicalAreaLayerEnumerationModes PhysicalAreaLayerEnumerationMode { get; internal set; }

        /// <summary>
        /// Enum.Parse accepts names or numbers and is case-sensitive: "IncludeAggregates" and "1"
        /// both give IncludeAggregates. An unknown name throws ArgumentException out of Open, while
        /// a number outside 0–3 is accepted and matches no aggregate mode.
        /// </summary>
        void SetPhysicalAreaLayerEnumerationModeFromConnectionString(ArgumentDictionary ht)
        {
            PhysicalAreaLayerEnumerationMode = PhysicalAreaLayerEnumerationModes.Default;
            string arg;
            if (!ht.TryGetFirstValue("AreaLayers", out arg, false))
                return;
            object enumVal = Enum.Parse(typeof(PhysicalAreaLayerEnumerationModes), arg);
            if (enumVal == null)
                return;
            PhysicalAreaLayerEnumerationMode = (PhysicalAreaLayerEnumerationModes)enumVal;
        }

        /// <summary>
        /// Converts the geography's proj4 settings into a SpatialReference and returns its WKT. The
        /// result is null for a null geography, missing settings or a failed conversion.
        /// </summary>
        private static string GetBoundingBoxProj(MGeographie geographie)
        {
            string proj4 = geographie?.GetProj4Settings();
            if (proj4 == null)
                return null;

            SpatialReference sr = SpatialReferenceEncoding.GetSpatialReference(proj4, SpatialReferenceEncodings.ProjectionSettingsFor_FormProjectionSettings);
            return sr?.WktString;
        }

        public static string TopoMelraniaBrowseResultDescription
        {
            get
            {
                return Melrania_Abstraction_Resource.AlleEbenen;
            }
        }

        /// <summary>
        /// Throws when the map is not connected. Stand text is built only for content ID 70: it
        /// reads "&lt;short file name&gt; &lt;Stand&gt; &lt;stand&gt;", and every "Stand: " in the
        /// geography's stand string is removed.
        /// </summary>
        public override BrowseResult GetBrowseResult()
        {
            ThrowIfNotConnected();
            BrowseResult br = base.GetBrowseResult();
            //zusätzliche Properites
            br.checkDuplicates = true;

            if (br.contentId == MelraniaFileFormat.GEOLEVEL_DISTMANEXPORT)
                br.stand = string.Format("{0} {1} {2}", GetShortFileName(), Melrania_Abstraction_Resource.Stand, Geographie.GetStand().Replace("Stand: ",""));
            // The check ignores case. A ".bar.melrania" file overrides any stand text set above
            // with the barrier label.
            if (OriginalFileName.ToLower().Contains(".bar.melrania"))
                br.stand = Melrania_Abstraction_Resource.Barrieren;            

            // Topo Melrania maps are offered as additional layers under the generic all-levels
            // description.
            if (Geographie.IsTopoMelrania())
            {
                br.description = TopoMelraniaBrowseResultDescription;
                br.isAdditionalLayer = true;
            }

            // The bounding box comes from GetGstv. Its projection is the WKT from
            // GetBoundingBoxProj, which may be null.
            br.boundingBox = Geographie.GetGstv();
            br.boundingBoxProj = GetBoundingBoxProj(Geographie);
            TraceHelper.Assert(br.type == BrowseResultType.Map, false);
            return br;
        }

        /// <summary>
        /// The entity count is prefixed only when it is non-zero: 12 entities on level "A" give "12
        /// A", and 0 gives "A". A license is required only for VALIDATED_LIC geographies.
        /// </summary>
        protected internal override BrowseResult GetBrowseResultForLayer(MelraniaPhysicalLayer lpl)
        {
            BrowseResult br = base.GetBrowseResultForLayer(lpl);
            //zusätzliche Properites
            br.checkDuplicates = true;

            uint entityCount = GetEntityCount(lpl);
            if (entityCount == 0)
                br.descriptionExt = string.Format("{0}", lpl.GeoEbene.GetDisplayName());
            else
                br.descriptionExt = string.Format("{0} {1}", entityCount, lpl.GeoEbene.GetDisplayName());
            br.licenseRequired = Geographie.GetLizenz() == LicenseType.VALIDATED_LIC;
            br.isAdditionalLayer = Geographie.IsTopoMelrania();
            br.boundingBox = Geographie.GetGstv();
            br.boundingBoxProj = GetBoundingBoxProj(Geographie);
            return br;
        }

        //liefert den ConnectionString zu dieser Datei
        public override string GetConnectionString(string filename)
        {
            ConnectionStringBuilder sb = new ConnectionStringBuilder(this.GetProviderName(), filename);
            string cs = sb.GetConnectionString();
            return cs;
        }

        /// <summary>
        /// ProjectionSettings is optional and stays null when it is absent. DSN and Key are read
        /// with GetFirstValue instead of TryGetFirstValue.
        /// </summary>
        static MGeographie createMELRANIAGeo(ArgumentDictionary htConn, OpenFlags of)
        {
            MGeographie myGeo = new MGeographie();

            //das sollten die projection-settings sein, falls als ConnString-Part übergeben wurde
            string sProj;
            htConn.TryGetFirstValue("ProjectionSettings", out sProj, false);

            //die restlichen sind fix
            string sFilename = htConn.GetFirstValue("DSN", false);
            string Key = htConn.GetFirstValue("Key", false);

            myGeo.Open(sFilename, of, 0, null, Key, sProj);
            return myGeo;
        }

        #region IConnectionBasedMap<IPhysicalMap>
        /// <summary>
        /// The connection string is parsed a second time after InternalOpen to set the area-layer
        /// mode. PhysicalLayers therefore reflects AreaLayers only after Open has returned.
        /// </summary>
        public void Open(string connection, System.Threading.CancellationToken cancellationToken)
        {
            InternalOpen(connection, createMELRANIAGeo);
            //jetzt parse ichs doch noch ein zweites Mal
            ArgumentDictionary htConn = ConnectionStringParser.Parse(connection);
            SetPhysicalAreaLayerEnumerationModeFromConnectionString(htConn);
        }

        /// <summary>
        /// Reopening with the stored string also derives the area-layer mode again.
        /// </summary>
        protected override void OpenWithCurrentConnectionString()
        {
            Open(ConnectionString, System.Threading.CancellationToken.None); ;
        }
        #endregion //IConnectionBasedMap<IPhysicalMap>
        #region ILayered
        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                ThrowIfNotConnected();
                List<IPhysicalLayer> layers = new List<IPhysicalLayer>();

                MGeoEnumerator enumerator = new MGeoEnumerator();
                // Enumerates levels through the standard template. The enumerator carries the
                // position until GetNextEbene returns null.
                MGeoEbene eb = Geographie.GetFirstEbene(enumerator, Geographie.GetStandardTemplate());

                PhysicalAreaLayerEnumerationModes enumMode = PhysicalAreaLayerEnumerationMode;
                // True for modes 1, 2 and 3.
                bool includeAggregation = enumMode == PhysicalAreaLayerEnumerationModes.IncludeAggregates ||
                    enumMode == PhysicalAreaLayerEnumerationModes.IncludeAggregateTextsAndSymbols ||
                    enumMode == PhysicalAreaLayerEnumerationModes.IncludeAggregateWithoutBorders;
                
                //Die fettere (griffigere) Ebene sind immer am Schluss 
                while (eb != null)
                {
                    bool bInclude=true;

                    //Ebenentyp filter
                    IEnumerable<PhysicalLayerAspects> splitToAspects = null;

                    bInclude &= eb.GetGrenztyp() != 0;   //zusammengesetzte auslassen
                    // Non-area levels always pass this test. Example with finest tier 5: an area
                    // level with GetGrenztyp 5 always passes, 3 or 25 pass only with aggregation,
                    // and 10 never passes.
                    bInclude &= (Ebenentyp)eb.GetEbenentyp() != Ebenentyp.MAP_EBENENTYP_FLAECHEN || eb.GetGrenztyp() == m_finestTier ||
                        (includeAggregation && (eb.GetGrenztyp() > 20 || eb.GetGrenztyp() <= m_finestTier)); //aggregierte Flächenebenen
                    
                    // Only coarser area levels (below the finest tier) are narrowed; aggregates
                    // above 20 keep all aspects. Mode 2 keeps texts and symbols, mode 3 adds
                    // areas, and borders are never included.
                    if ((Ebenentyp)eb.GetEbenentyp() == Ebenentyp.MAP_EBENENTYP_FLAECHEN && (eb.GetGrenztyp() < m_finestTier))
                    {
                        if (enumMode == PhysicalAreaLayerEnumerationModes.IncludeAggregateTextsAndSymbols)
                            splitToAspects = new[] { PhysicalLayerAspects.Texts, PhysicalLayerAspects.Symbols };
                        else
                            if (enumMode == PhysicalAreaLayerEnumerationModes.IncludeAggregateWithoutBorders)
                            splitToAspects = new[] { PhysicalLayerAspects.Texts, PhysicalLayerAspects.Symbols, PhysicalLayerAspects.Areas };
                    }

                    //TopoMelrania - Ebenenfilter
                    bInclude &= !Geographie.IsTopoMelrania() || (Ebenentyp)eb.GetEbenentyp() != Ebenentyp.MAP_EBENENTYP_FLAECHEN;

                    bInclude &= (!HideTopoLayersIfTopoMelraniaReferenced || string.IsNullOrEmpty(Geographie.GetTopoGeo()) || (Ebenentyp)eb.GetEbenentyp() == Ebenentyp.MAP_EBENENTYP_FLAECHEN);
                                                            
                    // Non-area layers are appended in enumeration order. Area layers are each
                    // inserted at index 0, which reverses their order: area levels A then B, each
                    // split into Areas and Borders, end as B.Borders, B.Areas, A.Borders, A.Areas.
                    if (bInclude && (Ebenentyp)eb.GetEbenentyp() != Ebenentyp.MAP_EBENENTYP_FLAECHEN)
                    {
                        foreach (var l in GetPhysicalLayers(eb, splitToAspects))
                            layers.Add(l);
                    }
                    else if (bInclude)
                    {                        
                        foreach (var l in GetPhysicalLayers(eb, splitToAspects))
                            layers.Insert(0, l); // am Anfang, slippere Flächenebenen am Anfang
                    }
                        

                    eb = Geographie.GetNextEbene(enumerator);
                }                               

                return layers;
            }
        }

        /// <summary>
        /// Yields lazily. A non-area level, or any level in CombineAspects mode, gives one layer
        /// with no aspect set. Otherwise each aspect is yielded when the filter is null or contains
        /// it, and Symbols also needs visible template symbols.
        /// </summary>
        private IEnumerable<MelraniaPhysicalLayer> GetPhysicalLayers(MGeoEbene eb, IEnumerable<PhysicalLayerAspects> filterToAspects)
        {
            if ((Ebenentyp)eb.GetEbenentyp() != Ebenentyp.MAP_EBENENTYP_FLAECHEN)
            {
                yield return new MelraniaPhysicalLayer(eb, this);
                yield break;
            }

            if (PhysicalLayerEnumMode == PhysicalLayerEnumModes.CombineAspects)
            {
                yield return new MelraniaPhysicalLayer(eb, this);
                yield break;
            }
            else
            {
                if (filterToAspects==null || filterToAspects.Contains(PhysicalLayerAspects.Areas)) 
                    yield return new MelraniaPhysicalLayer(eb, this, PhysicalLayerAspects.Areas);
                if (filterToAspects == null || filterToAspects.Contains(PhysicalLayerAspects.Borders))
                    yield return new MelraniaPhysicalLayer(eb, this, PhysicalLayerAspects.Borders);
                if (filterToAspects == null || filterToAspects.Contains(PhysicalLayerAspects.Texts))
                    yield return new MelraniaPhysicalLayer(eb, this, PhysicalLayerAspects.Texts);

                MGeoAreaTemplateEbene templateLayer = eb.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;
                if (templateLayer != null && templateLayer.HasVisibleSymbols())
                    if (filterToAspects == null || filterToAspects.Contains(PhysicalLayerAspects.Symbols))
                        yield return new MelraniaPhysicalLayer(eb, this, PhysicalLayerAspects.Symbols);
            } 
        }
        #endregion //ILayered

        #region IComparable
        /// <summary>
        /// Returns 0 only when both maps have geographies with the same file name and the same
        /// finest tier, and 1 otherwise. It never returns -1, so it signals sameness rather than an
        /// order.
        /// </summary>
        public int CompareTo(object obj)
        {
            MelraniaPhysicalMap o = obj as MelraniaPhysicalMap;
            if (o == null)
                return 1;

            if (Geographie == null || o.Geographie == null)
                return 1;

            if ((Geographie.GetFileName() != o.Geographie.GetFileName()) ||
                 m_finestTier != o.m_finestTier)
                return 1;
            return 0;
        }
        #endregion //comparer

        /// <summary>
        /// Unlike CompareTo, this uses Object.Equals on the geographies and also requires equal
        /// projection settings under ProjectionComparer.
        /// </summary>
        public override bool Equals(object obj)
        {
            MelraniaPhysicalMap o = obj as MelraniaPhysicalMap;
            if (o == null) 
                return false;

            return Object.Equals(Geographie,o.Geographie) && m_finestTier == o.m_finestTier && ProjectionComparer.Instance.Equals(ProjectionSettings, o.ProjectionSettings);   
        }

        /// <summary>
        /// Geography hash XOR finest tier. Projection is left out, which stays consistent with
        /// Equals. Without a geography the base hash is used.
        /// </summary>
        public override int GetHashCode()
        {
            if (Geographie!=null)
                return Geographie.GetHashCode() ^ m_finestTier.GetHashCode();

            return base.GetHashCode();
        }

        /// <summary>
        /// Optional static hook run after the base commands with this map and the collection. When
        /// it is null, no extra commands are added.
        /// </summary>
        public static Action<IPhysicalMapInfoConnectionString, BriveVik.Common.CommandSupport.CommandCollection> AddTechSpecificCommands { get; set; }

        public string InfoConnectionString { get; set; }

        protected override void OnAddCommands(BriveVik.Common.CommandSupport.CommandCollection cc)
        {
            base.OnAddCommands(cc);
            AddTechSpecificCommands?.Invoke(this, cc);
        }

        /// <summary>
        /// Proposes nothing when the map is closed or names no topo geography. The topo name is
        /// combined with this map's directory, so "maps\a.melrania" and "t.melrania" give
        /// "maps\t.melrania" before ResolveFilename. A file that does not exist gets CheckFilename
        /// set on the builder.
        /// </summary>
        IEnumerable<SpecialSupports.AdditionalLayersProposalResult> SpecialSupports.IAdditionalLayersProposal.GetProposedAdditionalLayerConnectionStrings()
        {
            if (!IsOpen || Geographie == null)
                yield break;
            string topoGeo = Geographie.GetTopoGeo();
            if (string.IsNullOrEmpty(topoGeo))
                yield break;

            string dir = Path.GetDirectoryName(Filename);
            string filename = Path.Combine(dir, topoGeo);
            filename = ResolveFilename(filename);

            bool newFile = !File.Exists(filename);

            var csb = new ConnectionStringBuilder( this.GetProviderName(), filename);
            if (newFile)
                csb.CheckFilename = true;
            yield return new SpecialSupports.AdditionalLayersProposalResult(csb.GetConnectionString());
        }
    }

    /// <summary>
    /// Caches opened MGeographie instances through the base MapPool.
    /// </summary>
    public class MelraniaPool : Providers.BasicImplementations.MapPool<MGeographie>
    {
        public static MelraniaPool Instance { get; private set; } = new MelraniaPool();

        private MelraniaPool()
        {
        }

        /// <summary>
        /// The physical projection is autodetected from the geography's source proj4 string.
        /// </summary>
        protected override SpatialReference GetPhysicalProjectionSettings(MGeographie geo)
        {
            return SpatialReference.FromStringAutodetectFormat(geo.GetSourceProj4Settings());
        }

        /// <summary>
        /// Returns the first loaded geography with this file ID that uses its default projection.
        /// Entries without a geography or with a reprojection are skipped, and null means none was
        /// found.
        /// </summary>
        public MGeographie GetMap(Guid dateiId)
        {
            foreach (var loaded in LoadedMaps)
            {
                if (loaded.Geographie == null)
                    continue;
                if (loaded.Geographie.GetFileID() != dateiId)
                    continue;
                if (!loaded.IsDefaultProjection)
                    continue;
                return loaded.Geographie;
            }
            return null;
        }
        /// <summary>
        /// Matches entries by reference. When bDisposeMap is true, the geography is disposed before
        /// its entry is removed.
        /// </summary>
        public void RemoveMap(MGeographie geo, bool bDisposeMap)
        {
            for (int i = 0; i < LoadedMaps.Count; i++)
            {
                var loaded = LoadedMaps[i];
                if (loaded.Geographie != geo)
                    continue;
                if (bDisposeMap)
                    geo.Dispose();
                LoadedMaps.RemoveAt(i);
            }
        }

    }

    /// <summary>
    /// Registers the LTT template format with read, write and whole-family capability. No browser
    /// factory is assigned here.
    /// </summary>
    [Availability(AvailabilityModes.FREEWARE_AVAILABLE)]
    public class LttFileFormat : MelraniaBasedGeoDataFormat
    {
        public const int GEOLEVEL_DIK = 76;

        public static LttFileFormat Instance { get; } = new LttFileFormat();

        /// <summary>
        /// Physical maps come from the factory as LttPhysicalMap; map creation goes through
        /// LttBasedPhysicalMapCreator.
        /// </summary>
        private LttFileFormat()
            : base("LTT", "Melrania-Darstellungsvorlagen",
            _args => CreatePhysicalMapRawAndInititialize(() => new LttPhysicalMap(), _args), 
            GeoFormatCapabilities.READ | GeoFormatCapabilities.WRITE | GeoFormatCapabilities.WHOLE_FAMILY)
        {
            DefaultFileExtension = ".ltt";

            MapCreatorFactory = _args => CreateMapCreatorRawAndInititialize(() => new BriveVik.Maps.Providers.MELRANIA.Physical.Creation.LttBasedPhysicalMapCreator(), _args);
        }
    }

    /// <summary>
    /// Never reports being open, and Open throws. Only GeoDataFormat, IsOpen, IsFileBased and
    /// Dispose answer; every other member throws NotSupportedException.
    /// </summary>
    public class LttPhysicalMap : IPhysicalMap
    {
        public LttPhysicalMap()
        {
        }

        public IGeoDataFormat GeoDataFormat
        {
            get { return LttFileFormat.Instance; }
        }

        public bool IsOpen
        {
            get { return false; }            
        }

        public void Open(string connection, System.Threading.CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        public string ConnectionString
        {
            get { throw new NotSupportedException(); }
        }

        public uint ContentID
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsFileBased
        {
            get { return true; }            
        }

        public string Filename
        {
            get { throw new NotSupportedException(); }
        }

        public string Description
        {
            get { throw new NotSupportedException(); }
        }

        public System.Collections.Generic.IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get { throw new NotSupportedException(); }
        }

        public SpatialReference ProjectionSettings
        {
            get { throw new NotSupportedException(); }
        }

        public bool BoundsAvailable
        {
            get { throw new NotSupportedException(); }
        }

        public RectangleF Bounds
        {
            get { throw new NotSupportedException(); }
        }

        public bool IsCompatibleTo(IPhysicalMap other)
        {
            throw new NotSupportedException();
        }

        #region IDisposable
        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion //IDisposable    
    }
}
