/*
 * Wraps one OGR layer, reached through a physical map, as a logical map layer. The constructor or
 * ReadXml turns a connection string into a physical map and takes its single OGR layer. From that
 * layer it builds a feature data table and an evolving index that maps between element keys,
 * indices and feature IDs. Element access, picking, rectangle queries, filters, tag expansion and
 * the neighbour search all go through that index and the OGR layer. Drawing, masking and the demo
 * clip are wrapped around the subclass's InternalDraw, and styling comes from a replaceable style
 * generator whose edit events are passed on as change and invalidation events. Results that depend
 * on the connection live in a lazily created cache that is dropped on every reconnect or release
 * of temporary objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Matching;
using BriveVik.Data.Matching.Tags;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Interop;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SLD;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.StyleSet.Commands;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Layout.Styles.StyleSizeConversion;
using BriveVik.Maps.Providers.Collections;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Maps.Providers.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Masks.VisibilityCache;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SHP.Converter;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer.Data;
using BriveVik.Maps.Providers.SHP.Layer.Scripting;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual;
using BriveVik.Maps.Providers.SHP.Layer.SpecialTextual.Legacy;
using BriveVik.Maps.Providers.SHP.Layer.Upgrade;
using BriveVik.Maps.Providers.SHP.MacroSupport.ScriptingContexts;
using BriveVik.Maps.Providers.SHP.Masks;
using BriveVik.Maps.Providers.SHP.Physical;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper;
using BriveVik.OGRWrapper.Geometries;
using BriveVik.Projection;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Providers.SHP.Layer
{
    using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;
    using FontHelper = System.FontHelper;

    /// <summary>
    /// Abstract base for OGR-backed layers. Subclasses supply drawing, element creation and the
    /// supported style types. Everything else here (connection, key column, index, serialization,
    /// masks, styles, neighbours, projection) is shared by them.
    /// </summary>
    [DefaultResourceClass(typeof(Layer_Resources))]
    [DebuggerDisplay("ToString={ToString()}, Type={GetType()}")]
    public abstract class ShpLogicalLayer : ILogicalLayer,
                                            IGeographicStructure,
                                            IRectBound,
                                            IXmlSerializable,
                                            ICloneable,
                                            ISimpleMaskable,
                                            IPickSupport,
                                            IDisposable,
                                            ILayerElements,
                                            IEnumerable,
                                            IFilterProvider,
                                            IAreaBasedMacroSupport,
                                            IMacroSupport,
                                            ITagExpander,
                                            ILocalizableMacroSupport,
                                            IHasSelectableKeyColumn,
                                            IHasEditableEntityNames,
                                            IHierarchySupport,
                                            IResetable,
                                            IPhysicalMapBound,
                                            IExternalResourceDependent,
                                            IListSource,
                                            INeighbourIterator,
                                            IGetElementsInSupport,
                                            IGeoProjectionSupport,
                                            IHasStyle,
                                            IApplyLayout,
                                            IMetricStyleSupport,
                                            ILayerSearchHints,
                                            IZoomDependentPainter,
                                            ISupportsScaleSignaturesSizes,
                                            IHasScaleDependentStyles,
                                            IScaleDependentStylesResetable,
                                            IHasDefaultScaleDependentStyle,
                                            ISupportsReleaseTemporaryObjects,
                                            ICompoundContextDependent,
                                            IPhysicalKey,
                                            IErrorState,
                                            IServiceProviderSite,
                                            IServiceProvider,
                                            IIconProvider,
                                            IFeatureAccessPerformance,
                                            IFeatureColumnInitializer,
                                            IDistanceMatrixFileProvider,
                                            IModifyLayerElementsRanges,
                                            ILayerStylingCapabilitiesProvider,
                                            IPlaceableContainer,
                                            IScriptingContextProviderProperty,
                                            IElementScriptingProvider
    {
        // Null until ConnectShapefile succeeds. Members that call ThrowIfDisconnected throw while
        // it is null, and Count, RaiseInvalidated and the error state treat null as an empty or
        // missing layer.
        protected OGRWrapper.Layer m_ogrLayer;
        // The connection string that is serialized and shown. ReadXml resolves its file name, and
        // InternalProjectTo and the PhysicalMap setter rewrite it.
        protected string m_connectionString;
        // The connection string that is actually opened. It starts equal to m_connectionString,
        // but ReadEmbededFiles may replace it with one that points to embedded data, and WriteXml
        // embeds from this one.
        protected string m_usedConnectionString;
        // CLR type of element keys: uint while no key column is set (-1), otherwise the DataType
        // of the key column. ConvertToKeyType converts incoming keys to this type before index
        // lookups.
        protected Type m_tKeys;
        // Ordinal of the key column in the feature data table. -1 means no key column, and then
        // keys are uint values.
        protected int m_nKeyColumn = -1;
        private int m_nNameColumn;
        // Cleared as soon as NameColumnIndex is set by hand, and persisted as
        // AutoDetectedTextColumn.
        private bool m_bAutoDetectedNameColumn = true;
        private FeatureDataTable m_featureDataTable;
        // Obtained from EvolvingIndexPool for the current OGR layer and key column. It is
        // replaced, and its Changed event moved, whenever either of them changes.
        private EvolvingIndex m_evolvingIndex;
        protected string m_uniqueConnectionString;
        protected Guid m_guidFamily = Guid.NewGuid();
        protected string m_bezeichnungPlural = Layer_Resources.Elemente;
        protected string m_bezeichnungSingular = Layer_Resources.Element;
        // Number of features the index is prefilled with when only the first layer elements are
        // kept. It is also the sample size for key-column detection.
        protected static int TestFeatureCount = 200;
        // Feature count above which a slow driver defaults to a partial element range. See
        // SuggestDefaultLayerElementsRange.
        public static int PartialListCountLimit = 1500;
        // Placeholder label template. GetStyleGeneratorDefaults replaces it with the name column
        // when one is known.
        protected static string DefaultLabel = "{Key}";
        // Lazily created by ShpPropertyCache and set to null on reconnect, on a physical map
        // change and in OnReleaseTemporaryObjects, so all cached values are rebuilt together.
        private ShpCachedProperties _shpPropertyCache;
        private IMask m_mask;
        private bool m_bUseZoomdependentDetails;
        // Graphics transform of the last Draw. CurrentTransform falls back to a computed zoom
        // while it is null.
        internal Matrix m_lastTransform;
        // Styling context of the last Draw. GetIn, RaiseInvalidated and GetLastDisplayContext
        // reuse it when no context is given.
        private IStylingContext LastDisplayContext;
        // Map scale of the last Draw that had a Graphics object. Scripting contexts and
        // GetStylesIgnoreScale use it outside drawing.
        internal double LastScale = 1d;
        private LayerElementsRanges _elementsRange;
        private string _layerCaption = "Layer";
        private string _layerCaptionPostfix;
        // Created only when a feature is first selected. Deselected features keep a false entry.
        private Dictionary<FeatureID, bool> m_selection;
        // Clip state saved by ApplyMask and restored by RemoveMask. A non-null value means a clip
        // is currently applied, and a second ApplyMask throws.
        protected IGraphicsStateEx m_savedClipGs;
        private IPhysicalMap m_PhysicalMap;
        // List returned by IListSource.GetList, created once and then reused.
        private IList m_list;
        private IEnumerable<ILogicalLayer> m_layersNearby;
        private IScriptingContextProvider _contextProvider;
        private IStyleGenerator _styleGenerator;
        // Clone of the generator as it was before the last change. RaiseStyleGeneratorChanged
        // reports it as the old value.
        private IStyleGenerator _oldStyleGenerator;
        // Created only when first requested as a service, so OnReleaseTemporaryObjects can skip it
        // while unused.
        private Lazy<BitmapReplacementCache> bitmapReplacementCache = new Lazy<BitmapReplacementCache>();

        // Coordinate scale factor, persisted in XML and multiplied by the average projection scale
        // on every successful reprojection.
        public float ScaleCoordinates { get; set; } = 1f;

        #region static

        static ShpLogicalLayer()
        {
            // Runs once per process before the first layer of this type is used.
            Initializer.Initialize();
        }

        #endregion

        // Used directly by Clone (through Activator) and before ReadXml, so it must not need a
        // connection. It hooks the mask listener and the global drawing-quality event; Dispose
        // unhooks the latter.
        public ShpLogicalLayer()
        {
            m_maskChangeListener.MaskChanged += new EventHandler<EventArgs>(m_maskChangeListener_MaskChanged);

            // Starts with the shared default generator so StyleGenerator is never null on a fresh
            // layer.
            StyleGenerator = DefaultStyleGenerator.Instance;

            AssemblyGlobalProperties.DefaultDrawingQualityChanged += assemblyGlobalProperties_DefaultDrawingQualityChanged;
        }

        // A null InitializationData or a null connection string leaves an unconnected layer.
        // Otherwise the steps below must run in this order, because each needs the state the one
        // before it creates.
        public ShpLogicalLayer(InitializationData initializationData)
            : this()
        {
            m_connectionString = initializationData?.ConnectionString;
            m_usedConnectionString = m_connectionString;

            if (m_connectionString != null)
            {
                TraceHelper.Assert(initializationData.ServiceProvider != null);

                // Opens m_usedConnectionString. On success the OGR layer, the data table and the
                // evolving index exist afterwards.
                ConnectShapefile(initializationData.ServiceProvider);

                if (m_ogrLayer == null)
                    throw new GenericMapException(string.Format(Resources.ErrOpenShp, m_connectionString));

                // The index already exists here, so a non-None range prefills it right away.
                LayerElementsRange = SuggestDefaultLayerElementsRange();

                // -1 is out of range on purpose, so the format-specific key detection runs.
                InitKeyColumn(-1);
                DetectTextColumn();
                UpdateBezeichnungen();

                // Creates the default style generator only if none is set.
                AfterInit();
            }
        }

        protected abstract void InternalDraw(DrawArgs e);

        protected abstract ILayerElement CreateElement(FeatureID fid);

        protected abstract StyleTypes GetSupportedStyleTypes();

        #region Allgemeine Initialisierungen

        /// <summary>
        /// This method should be called from outermost to  innermost
        /// </summary>
        public virtual void Dispose()
        {
            IsDisposing = true;

            AssemblyGlobalProperties.DefaultDrawingQualityChanged -= assemblyGlobalProperties_DefaultDrawingQualityChanged;

            ChildComponentPropertyChanged = null;
            ComponentPropertyChanged = null;
            Invalidated = null;
            PhysicalMapChanged = null;
            CurrentVisibilityRequested = null;

            InternalSetMask(null);
            InternalSetStyleGenerator(null);

            SetServiceProvider(null);
        }

        public bool IsDisposing { get; protected set; }

        // Guard called by most public members after Dispose has started.
        protected void ThrowIfDisposing()
        {
            if (IsDisposing)
                throw new ObjectDisposedException(GetType().FullName);
        }

        // Guard for members that need an open OGR layer.
        protected void ThrowIfDisconnected()
        {
            if (m_ogrLayer == null)
                throw new InvalidOperationException("928158729: Die Ebene ist mit keiner Quelle verbunden.");
        }

        // Guard for element access, which is not available when the dataset was opened for
        // metadata only.
        protected void ThrowIfInfoMode()
        {
            if (OpenedInInfoMode)
                throw new InvalidOperationException("928158739: Die Ebene wurde im Übersichtsmodus geöffnet. Diese Operation ist nicht verfügbar.");
        }

        [DebuggerNonUserCode]
        public override string ToString()
        {
            if (string.IsNullOrEmpty(LayerCaptionPostfix))
                return LayerCaption;

            return LayerCaption + " - " + LayerCaptionPostfix;
        }

        #endregion

        #region Context

        public Dataset Dataset => m_ogrLayer?.Dataset;

        // True only when a dataset exists and reports MetadataOnly. The element indexers then
        // throw, and EnsurePrefilledIndex does nothing.
        public bool OpenedInInfoMode => Dataset?.MetadataOnly == true;

        public OGRWrapper.Layer OgrLayer => m_ogrLayer;

        internal FeatureDataTable FeatureDataTable => m_featureDataTable;

        protected internal EvolvingIndex EvolvingIndex => m_evolvingIndex;

        // Returns null while no index exists.
        object ILayerElements.IndexToKey(uint n)
        {
            return EvolvingIndex?.IndexToKey(n);
        }

        // Picks a key column by priority: the fixed column of the physical map if it has one,
        // otherwise the first of OC, LIFE_ID and FID present in the table. For example, columns
        // {NAME, LIFE_ID, FID} give LIFE_ID. If nothing matches, m_nKeyColumn keeps its previous
        // value.
        void DetectFormatSpecificKeyColumn()
        {
            ThrowIfDisposing();

            DataColumnCollection dataColumns = m_featureDataTable.Columns;

            string keyColumnName = null;

            if (PhysicalMap is IFixedKeyColumn fixedKeyColumn)
                keyColumnName = fixedKeyColumn.KeyColumnName;
            else
            {
                if (dataColumns.Contains("OC"))
                    keyColumnName = "OC";
                else if (dataColumns.Contains("LIFE_ID"))
                    keyColumnName = "LIFE_ID";
                else if (dataColumns.Contains("FID"))
                    keyColumnName = "FID";
            }

            // A fixed column name that the table lacks falls back to FID. If FID is missing as
            // well, the next check fails and m_nKeyColumn stays as it was.
            if (keyColumnName != null && !dataColumns.Contains(keyColumnName))
                keyColumnName = "FID";

            if (keyColumnName != null && dataColumns.Contains(keyColumnName))
            {
                DataColumn column = dataColumns[keyColumnName];
                if (column != null)
                    m_nKeyColumn = column.Ordinal;
            }
        }

        // Sets the name column only when ColumnHelper finds one. Otherwise the previous index
        // stays, and with it the auto-detected flag.
        public void DetectTextColumn()
        {
            ThrowIfDisposing();

            DataColumn textColumn = ColumnHelper.DetectNameColumn(FeatureDataTable.Columns);

            if (textColumn != null)
            {
                m_bAutoDetectedNameColumn = true;
                m_nNameColumn = textColumn.Ordinal;
            }
        }

        // Hook run after the constructor has connected. Subclasses can extend it but should keep
        // the default-generator step.
        protected virtual void AfterInit()
        {
            if (StyleGenerator == null)
                CreateDefaultStyleGenerator();
        }

        // Validates or detects the key column, sets m_tKeys from it and rebuilds the evolving
        // index for it. It needs the data table from ConnectShapefile. A negative or too large
        // argument triggers detection: a stored KeyColumn of 7 with only 5 columns is re-detected,
        // and ReadXml then warns about the change.
        void InitKeyColumn(int nKeyColumn)
        {
            ThrowIfDisposing();

            if (m_ogrLayer == null)
                return;

            if (m_featureDataTable == null)
                throw new InvalidOperationException("m_featureDataTable == null");

            // Any out-of-range argument, including -1, goes to detection instead of failing.
            if (nKeyColumn < 0 || nKeyColumn >= m_featureDataTable.Columns.Count)
                DetectFormatSpecificKeyColumn();
            else
            {
                if (nKeyColumn >= m_featureDataTable.Columns.Count)
                    throw new ArgumentOutOfRangeException("nKeyColumn");

                m_nKeyColumn = nKeyColumn;
            }

            if (m_nKeyColumn >= m_featureDataTable.Columns.Count)
                throw new InvalidOperationException(string.Format("165847988: Falsche KeyColumn ermittelt: {0} (Anzahl Spalten: {1})",
                                                              m_nKeyColumn,
                                                              m_featureDataTable.Columns.Count));
            // Without a key column elements are addressed by uint keys.
            m_tKeys = m_nKeyColumn < 0 ? typeof(uint) : m_featureDataTable.Columns[m_nKeyColumn].DataType;

            if (m_tKeys == null)
                throw new InvalidOperationException("10102023780: Keine Keys-Type verfügbar.");

            // Rebuilds the evolving index, because the index depends on the key column.
            OnKeyColumnIndexChanged();
        }

        // Sets the plural name from the OGR layer name, or else from the file name without
        // extension. Path errors are ignored, which leaves the previous name.
        void UpdateBezeichnungen()
        {
            ThrowIfDisposing();

            if (m_ogrLayer == null || m_connectionString == null)
                return;

            if (!string.IsNullOrEmpty(m_ogrLayer.Layername))
            {
                BezeichnungPlural = m_ogrLayer.Layername;
                return;
            }

            try { BezeichnungPlural = Path.GetFileNameWithoutExtension(m_connectionString); }
            catch { }
        }

        // Reads the provider name from the connection string and lets PhysicalMapFactory create an
        // unopened physical map for it. A missing provider or factory result raises
        // ArgumentException.
        static IPhysicalMap CreatePhysicalMap(string connectionString,
                                              IServiceProvider serviceProvider)
        {
            if (connectionString == null)
                throw new ArgumentNullException(nameof(connectionString));

            TraceHelper.Assert(serviceProvider != null);

            string strProviderName = PhysicalMapFactory.GetProvider(connectionString);

            if (strProviderName == null)
                throw new ArgumentException("3756309581: Der ConnectionString enthält keinen Providernamen", nameof(connectionString));

            IPhysicalMap pm = PhysicalMapFactory.Create(serviceProvider, strProviderName);

            if (pm == null)
                throw new ArgumentException("3756309582: Zu diesem ConnectionString kann keine PhysicalMap erzeugt werden", nameof(connectionString));

            return pm;
        }

        // A connected layer asks its physical map. An unconnected layer with a connection string
        // creates a temporary physical map just to read its format and disposes it. Without a
        // connection string it returns a placeholder format marked file-based.
        public IGeoDataFormat GetGeoDataFormat(IServiceProvider serviceProvider = null)
        {
            ThrowIfDisposing();

            if (PhysicalMap != null)
                return PhysicalMap.GeoDataFormat;

            if (m_connectionString == null)
            {
                TraceHelper.Assert(false);
                return new GenericGeoDataFormat("#FEHLER",
                                                "#FEHLER",
                                                (PhysicalMapFromFormatCreationArgs _args) =>
                                                new ShpPhysicalMap(),
                                                GeoFormatCapabilities.FileBased);
            }

            if (serviceProvider == null)
                serviceProvider = this;

            using (IPhysicalMap pm = CreatePhysicalMap(m_connectionString, this))
            {
                return pm.GeoDataFormat;
            }
        }

        // Used by ReadXml to decide whether the connection string holds a file name that must be
        // resolved.
        bool IsFileBased(IServiceProvider serviceProvider = null)
        {
            GeoFormatCapabilities caps = GetGeoDataFormat(serviceProvider).GetCapabilities();

            return caps.HasFlag(GeoFormatCapabilities.FileBased);
        }

        // Creates and opens the physical map, takes its only OGR layer and makes both current. The
        // old data table, index and cache are cleared, and OnShapeFileChanged rebuilds them. An
        // empty connection string returns without changing anything. Open failures other than
        // GenericMapException are wrapped in one that names the DSN file.
        void ConnectShapefile(IServiceProvider serviceProvider)
        {
            ThrowIfDisposing();

            if (string.IsNullOrEmpty(m_usedConnectionString))
                return;

            IPhysicalMap pm = CreatePhysicalMap(m_usedConnectionString, serviceProvider);

            var pars = ConnectionStringParser.Parse(m_usedConnectionString);
            string filename = pars.GetFirstValue("DSN", false);

            if (pm == null)
                throw new GenericMapException(string.Format(Resources.ErrCreateProvider, filename));

            MapProviderLogging.TraceInformation("ShpLogicalLayer: " + GetType().Name + ", Filename: " + filename);

            string strPmTypeName = pm.GetType().Name;

            // Copies the application setting into the global OGR configuration right before
            // opening, so the current setting applies to this open.
            OGRWrapper.Configuration.ThrowExceptionForInvalidQix = Properties.Settings.Default.ThrowExceptionForInvalidQix;

            OGRWrapper.Layer ogrLayer = null;
            try
            {
                pm.Open(m_usedConnectionString, CancellationToken.None);
                // Only providers that expose an OgrBasePhysicalMap can back this layer.
                var ogrPhysicalMap = GetOgrBasePhysicalMap(pm);
                if (ogrPhysicalMap == null)
                    throw new Exception("3756309583: Der ConnectionString verweist auf einen Kartengrundlagentyp, der nicht mit dieser Komponente verwendet werden kann.");

                TraceHelper.Assert(ogrPhysicalMap.Shapefiles.Count() <= 1);
                ogrLayer = ogrPhysicalMap.Shapefiles.FirstOrDefault();
            }
            catch (GenericMapException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new GenericMapException(string.Format(Resources.ErrOpenShp, filename), ex);
            }

            var psx = pm.ProjectionSettings;

            // No layer found: the pool contents are written to the log to help diagnose the
            // failure, then the open error is thrown.
            if (ogrLayer == null)
            {
                var sbErr = new StringBuilder();
                sbErr.AppendLine("ShapeFile " + pm.Filename + ", " + psx?.WktString + " nicht im ShpPool gefunden.\nLoaded Maps:");
                LayerPool.Instance.Dump(sbErr);
                MapProviderLogging.TraceWarning(sbErr.ToString());

                throw new GenericMapException(string.Format(Resources.ErrOpenShp, filename));
            }

            // State is replaced only after the layer has been found, so a failed connect leaves
            // the previous connection in place.
            m_PhysicalMap = pm;
            m_ogrLayer = ogrLayer;
            m_featureDataTable = null;
            m_evolvingIndex = null;
            _shpPropertyCache = null;

            if (m_ogrLayer == null)
                return;

            // Rebuilds the index and the data table for the new OGR layer.
            OnShapeFileChanged();
        }

        // Swaps the evolving index for the current OGR layer and key column. It unsubscribes from
        // the old index first, so its Changed events no longer reach this layer, and then gives
        // the data table the new index.
        void UpdateEvolvingIndex()
        {
            if (m_evolvingIndex != null)
                m_evolvingIndex.Changed -= EvolvingIndexChanged;

            m_evolvingIndex = null;
            if (m_ogrLayer != null)
            {
                m_evolvingIndex = EvolvingIndexPool.Instance.GetEvolvingIndex(m_ogrLayer, KeyColumnIndex);
                m_evolvingIndex.Changed += EvolvingIndexChanged;
            }

            if (m_featureDataTable != null)
                m_featureDataTable.EvolvingIndex = m_evolvingIndex;
        }

        // Virtual hook after the key column changes. The base rebuilds the index, and subclasses
        // that override it must keep that.
        protected virtual void OnKeyColumnIndexChanged()
        {
            if (IsDisposing)
                return;

            UpdateEvolvingIndex();
        }

        // The index is built before the table, because the FeatureDataTable constructor receives
        // it.
        protected virtual void OnShapeFileChanged()
        {
            if (IsDisposing)
                return;

            UpdateEvolvingIndex();

            m_featureDataTable = m_ogrLayer == null ? null : new FeatureDataTable(m_ogrLayer, m_evolvingIndex, this);

            _shpPropertyCache = null;
        }

        // False when the physical map fixes the key column. The property grid uses it as the edit
        // condition of KeyColumnIndex.
        public bool CanChangeKeyColumn
        {
            get
            {
                ThrowIfDisposing();

                return !(PhysicalMap is IFixedKeyColumn);
            }
        }

        [CategoryResAttribute("Cat_Einstellungen")]
        [LTPropertyResAttribute("Schluesselspalte", Order = 1, Condition = nameof(CanChangeKeyColumn))]
        [MergableProperty(false)]
        [TypeConverter(typeof(ShpLayerSchluesselspalteConverter))]
        public int KeyColumnIndex
        {
            get => m_nKeyColumn;

            // Setting the same value still rebuilds the index. A new value must be a valid ordinal
            // of the current data table, and the change event is raised only after the index has
            // been rebuilt.
            set
            {
                ThrowIfDisposing();

                if (m_nKeyColumn == value)
                {
                    OnKeyColumnIndexChanged();
                    return;
                }

                int nOldValue = m_nKeyColumn;

                if (value < 0 || value >= m_featureDataTable.Columns.Count)
                    throw new ArgumentOutOfRangeException("KeyColumnIndex muss größergleich 0 und kleiner Anzahl Spalten sein.");

                m_nKeyColumn = value;

                m_tKeys = m_nKeyColumn == -1 ? typeof(uint) : m_featureDataTable.Columns[m_nKeyColumn].DataType;

                if (m_tKeys == null)
                    throw new InvalidOperationException("10102023780: Keine Keys-Type verfügbar.");

                OnKeyColumnIndexChanged();

                RaiseComponentPropertyChanged(nameof(KeyColumnIndex), nOldValue, KeyColumnIndex);
            }
        }

        public virtual bool CanChangeNameColumn
        {
            get
            {
                ThrowIfDisposing();

                return !(PhysicalMap is IFixedNameColumn);
            }
        }

        [CategoryResAttribute("Cat_Einstellungen")]
        [MergableProperty(false)]
        [LTPropertyResAttribute("Namensspalte", Order = 1, Condition = nameof(CanChangeNameColumn))]
        [TypeConverter(typeof(ShpLayerSpalteConverter))]
        public int NameColumnIndex
        {
            get => m_nNameColumn;

            set
            {
                // The column counts as chosen by hand even when the value does not change.
                // Listeners receive the change under the name TextColumnIndex, and the layer is
                // invalidated because labels depend on this column.
                ThrowIfDisposing();

                m_bAutoDetectedNameColumn = false;

                if (m_nNameColumn == value)
                    return;

                int nOldValue = m_nNameColumn;

                if (value < 0 || value >= FeatureDataTable.Columns.Count)
                    throw new ArgumentOutOfRangeException("KeyColumnIndex muss größergleich 0 und kleiner Anzahl Spalten sein.");

                m_nNameColumn = value;

                RaiseComponentPropertyChanged("TextColumnIndex", nOldValue, NameColumnIndex);

                RaiseInvalidated();
            }
        }

        // Virtual so subclasses can report their dimension without asking the extension method.
        protected virtual GeometricDimension InternalGetFeatureDimension()
        {
            ThrowIfDisposing();

            return this.GetGeometricDimension();
        }

        public GeometricDimension GeometricDimension => InternalGetFeatureDimension();

        public static bool AllowPartialLayerElementsRange => Properties.Settings.Default.AllowPartialLayerElementsRange;

        // Suggests FirstLayerElements only when partial ranges are allowed, the driver lacks
        // random read or fast extents, and the layer has more than PartialListCountLimit features.
        // For example, such a driver with 5000 features gives FirstLayerElements, while 1000
        // features or a fast driver give None.
        internal LayerElementsRanges SuggestDefaultLayerElementsRange()
        {
            ThrowIfDisposing();

            if (OgrLayer == null)
                return LayerElementsRanges.None;

            if (!AllowPartialLayerElementsRange)
                return LayerElementsRanges.None;

            DriverCapabilities caps = Dataset.DriverCapabilities;

            bool isSlowRandom = !caps.HasFlag(DriverCapabilities.RandomRead);
            isSlowRandom |= !caps.HasFlag(DriverCapabilities.FastGetExtent);

            if (isSlowRandom && OgrLayer.GetFeatureCount() > PartialListCountLimit)
                return LayerElementsRanges.FirstLayerElements;

            return LayerElementsRanges.None;
        }

        // Fills the index as far as the current range needs. With None it fills completely
        // whenever fewer entries exist than features. With a partial range it fills up to
        // TestFeatureCount, for example 200 of 5000. It requires the index to exist and does
        // nothing in info mode.
        protected internal void EnsurePrefilledIndex()
        {
            ThrowIfDisposing();

            if (m_evolvingIndex == null)
                throw new InvalidOperationException("1858742576: Verwendung des anwachsenden Index, bevor dieser angelegt wurde.");

            if (OpenedInInfoMode)
                return;

            if (LayerElementsRange == LayerElementsRanges.None)
            {
                if (m_evolvingIndex.FilledCount < OgrLayer.GetFeatureCount())
                    m_evolvingIndex.FillComplete();
                return;
            }

            if (m_evolvingIndex.FilledCount < TestFeatureCount)
                m_evolvingIndex.FillPartial(TestFeatureCount);
        }

        // Index growth matters to listeners only when the full range is in use and the count
        // really changed. The PhysicalMapChanged event is then deferred at very low priority
        // rather than raised inside the index callback.
        void EvolvingIndexChanged(object sender, EventArgs e)
        {
            if (IsDisposing)
                return;

            if (LayerElementsRange == LayerElementsRanges.None && _lastElementCount != Count)
            {
                _lastElementCount = (int)Count;

                if (PhysicalMapChanged != null)
                    Deferrer.EnqueueDeferredAction(RaisePhysicalMapChanged, Deferrer.Priority.VeryLow);
            }
        }

        // Creates the cache on first access after each reset. Callers must not keep the instance,
        // because a reconnect or release discards it.
        protected ShpCachedProperties ShpPropertyCache
        {
            get
            {
                ThrowIfDisposing();

                if (_shpPropertyCache != null)
                    return _shpPropertyCache;

                _shpPropertyCache = new ShpCachedProperties();
                return _shpPropertyCache;
            }
        }

        // Holds values that depend on the current connection, so they can all be dropped together
        // by setting one field to null.
        protected class ShpCachedProperties
        {
            public IPhysicalLayer PhysicalLayer { get; set; }
            public double? CoordinatesPerMeter { get; set; }

            public List<string> AvalailableKeyColumnNames { get; set; }

            public TextLayer TextLayer { get; set; }

            /// <summary>
            /// Created with the cache, so dropping the cache also drops all cached visibility
            /// results.
            /// </summary>
            public IndexBasedVisibilityCache VisibilityCache { get; private set; } = new IndexBasedVisibilityCache();
        }

        // Hook called after either entity name changes.
        protected virtual void OnEntityNamesChanged()
        {
        }

        [CategoryResAttribute("Cat_Einstellungen")]
        [LTPropertyResAttribute("BezeichnungPlural", Order = 10)]
        public string BezeichnungPlural
        {
            get => m_bezeichnungPlural;
            // Raises the change event before storing, with the current value as the old one. There
            // is no equality check, so every assignment raises it.
            set
            {
                ThrowIfDisposing();

                RaiseComponentPropertyChanged("BezeichnungPlural",
                                              BezeichnungPlural,
                                              value);

                m_bezeichnungPlural = value;

                OnEntityNamesChanged();
            }
        }

        [CategoryResAttribute("Cat_Einstellungen")]
        [LTPropertyResAttribute("BezeichnungSingular", Order = 11)]
        public string BezeichnungSingular
        {
            get => m_bezeichnungSingular;

            set
            {
                ThrowIfDisposing();

                RaiseComponentPropertyChanged("BezeichnungSingular",
                                              BezeichnungSingular,
                                              value);

                m_bezeichnungSingular = value;

                OnEntityNamesChanged();
            }
        }

        // Converts a size in the given unit to output size through the styling context.
        // FromLayerCoordinates below is the reverse.
        protected internal float ToLayerCoordinates(float value, Units unit, IStylingContext displayContext)
        {
            ThrowIfDisposing();

            return displayContext.ToOutputSize(value, unit);
        }

        protected internal float FromLayerCoordinates(float value, Units unit, IStylingContext displayContext)
        {
            ThrowIfDisposing();

            return displayContext.FromOutputSize(value, unit);
        }

        #endregion

        #region IListSource

        bool IListSource.ContainsListCollection => false;

        // Built once by GeneralListFactory and then reused.
        IList IListSource.GetList()
        {
            if (m_list != null)
                return m_list;

            m_list = GeneralListFactory.Instance.CreateFor(this, true);

            return m_list;
        }

        #endregion

        #region IComponentChangeNotification

        public event ComponentPropertyChangedEventHandler ChildComponentPropertyChanged;

        public event ComponentPropertyChangedEventHandler ComponentPropertyChanged;

        #endregion

        #region Elements

        // The layer is its own element collection.
        public ILayerElements Elements
        {
            get { return this; }
        }

        // Checks the OGR layer directly instead of the evolving index. It can therefore return
        // features that are not yet in a partially filled index, unlike this[FeatureID].
        public ILayerElement GetElementByFid(FeatureID fid)
        {
            ThrowIfDisposing();

            if (!OgrLayer.ContainsFID(fid))
                return null;

            return CreateElement(fid);
        }

        #endregion

        // Assigned a new Guid per instance, and overwritten from XML in ReadXml.
        public Guid FamilyID
        {
            get
            {
                return m_guidFamily;
            }
            set
            {
                m_guidFamily = value;
            }
        }

        public string UniqueConnectionString
        {
            get { return m_uniqueConnectionString; }
            internal set { m_uniqueConnectionString = value; }
        }

        public int PreferredZOrderBlock
        {
            get { return ZOrderBlocks.GetValue(this); }
        }

        #region Implementation of IGeographicStructure

        [DebuggerStepThrough]
        public virtual string GetEntityName(EntityNameArgs args)
        {
            if (args == EntityNameArgs.Singular)
                return BezeichnungSingular;

            return BezeichnungPlural;
        }

        public void SetEntityName(EntityNameArgs args, string s)
        {
            ThrowIfDisposing();

            if (args == EntityNameArgs.Singular)
            {
                BezeichnungSingular = s;
                return;
            }
            BezeichnungPlural = s;
        }

        public event InvalidationHandler Invalidated;

        // Computed from the current key column on each call. It must agree with m_tKeys, which
        // InitKeyColumn and KeyColumnIndex set.
        public Type KeyType
        {
            get
            {
                ThrowIfDisposing();

                if (m_nKeyColumn != -1)
                    return m_featureDataTable.Columns[m_nKeyColumn].DataType;

                return typeof(uint);
            }
        }

        // Detaches from the old mask before swapping, so change notifications come only from the
        // current mask.
        void InternalSetMask(IMask value)
        {
            m_maskChangeListener.Detach(m_mask);
            m_mask = value;
            m_maskChangeListener.Attach(m_mask);
        }

        public IMask Mask
        {
            get
            {
                return m_mask;
            }
            set
            {
                ThrowIfDisposing();

                InternalSetMask(value);
                ShpPropertyCache.VisibilityCache.Invalidate();
            }
        }
        #endregion

        // Returns the first feature ID found, or FeatureID.Empty for an empty layer. Cached
        // features are tried first because that avoids a read. The local function records the FID
        // and stops each iteration at the first feature.
        public FeatureID GetSomeFID()
        {
            ThrowIfDisposing();

            FeatureID fid = FeatureID.Empty;

            OgrLayer.ForEachCachedFeature(FeatureOperation);

            if (!fid.IsEmpty)
                return fid;

            OgrLayer.ForEachFeature(RequiredFeatureInfos.None, FeatureOperation);

            return fid;

            FeatureOperationResult FeatureOperation(FeatureInfos _featureInfo)
            {
                fid = _featureInfo.FID;
                return FeatureOperationResult.Break;
            }
        }

        private void m_maskChangeListener_MaskChanged(object sender, EventArgs e)
        {
            if (IsDisposing)
                return;

            ShpPropertyCache.VisibilityCache.Invalidate();
        }

        // Field initializers run before the constructor body, so the listener exists when the
        // constructor subscribes to it.
        private MaskChangeWeakListener m_maskChangeListener = new MaskChangeWeakListener();

        // Gives the cache a description on first use, for diagnostics.
        internal IndexBasedVisibilityCache VisibilityCache
        {
            get
            {
                if (ShpPropertyCache.VisibilityCache != null && ShpPropertyCache.VisibilityCache.Description == null)
                    ShpPropertyCache.VisibilityCache.Description = this.ToString();

                return ShpPropertyCache.VisibilityCache;
            }
        }

        // Reads the first Layer value of the connection string, or null when there is none.
        string GetPhysicalLayerId()
        {
            var connStr = m_connectionString;

            var pars = ConnectionStringParser.Parse(connStr);
            string firstLayerId = pars.GetFirstValue("Layer", false);

            return firstLayerId;
        }

        // Finds the physical layer by ID. Without an ID the map is expected to hold exactly one
        // layer, which is asserted, and the first is returned.
        static IPhysicalLayer GetPhysicalLayer(IPhysicalMap physicalMap, string layerId)
        {
            if (!string.IsNullOrEmpty(layerId))
            {
                return physicalMap.PhysicalLayers.Where(_pl => _pl.ID == layerId).FirstOrDefault();
            }

            TraceHelper.Assert(physicalMap.PhysicalLayers.Count() == 1, "Der ConnectionString enthält kein Layer-Feld, obwohl die PhysicalMap mehrere Layer enthält.");

            return physicalMap.PhysicalLayers.FirstOrDefault();
        }

        // A found layer is cached. A null result is not cached, so the lookup runs again on the
        // next access.
        public IPhysicalLayer PhysicalLayer
        {
            get
            {
                ThrowIfDisposing();

                if (ShpPropertyCache.PhysicalLayer != null)
                    return ShpPropertyCache.PhysicalLayer;

                IPhysicalLayer pl = GetPhysicalLayer(PhysicalMap,
                                                     GetPhysicalLayerId());

                ShpPropertyCache.PhysicalLayer = pl;

                return ShpPropertyCache.PhysicalLayer;
            }
        }


        // The base version ignores the context and the tolerance and returns the features at the
        // exact point. Subclasses can override it to take them into account.
        protected virtual FeatureIDCollection QueryFeaturesAt(PointF fpt,
                                                          IStylingContext displayContext,
                                                          float tolerance)
        {
            ThrowIfDisposing();

            return m_ogrLayer.GetFeaturesAt(fpt);
        }

        // Runs the cheap rejections first: outside the demo clip, outside the mask, or no style
        // visible at the current scale each give an empty list. Only then does it query OGR.
        // Features that the index does not know are dropped by this[fid], and this[fid] throws in
        // info mode.
        public virtual ILayerElements Pick(PickArgs args)
        {
            ThrowIfDisposing();

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ElementList result = new ElementList();

            if (Demoversion)
            {
                if (!GetDemoClip().Contains(args.Point))
                    return result; //leere Liste
            }

            if (Mask is IMask mask)
            {
                if (!MaskGeometryOps.Contains(mask, args.Point))
                    return result; //leere Liste
            }

            if (!args.IgnoreVisibility)
            {
                if (!PretestHasSylesAtZoom(args.StylingContext.GetMapScale(), false))
                    return result; //leere Liste
            }

            var features = QueryFeaturesAt(args.Point, args.StylingContext, args.Toleranz);
            foreach (var fid in features)
            {
                var el = this[fid];
                if (el != null)
                    result.Add(el);
            }

            return result;
        }

        // The base version ignores the styling context and returns the features whose geometry
        // lies in the rectangle.
        protected virtual FeatureIDCollection QueryFeaturesIn(RectangleF rt, IStylingContext stylingContext)
        {
            ThrowIfDisposing();

            return m_ogrLayer.GetFeaturesIn(rt);
        }

        // Without a context in the arguments, the last draw context is used, which asserts if
        // nothing has been drawn yet. The mask test compares bounding boxes only, so elements
        // close to but outside the mask shape can still be returned.
        ILayerElements IGetElementsInSupport.GetIn(ElementsInRectArgs args)
        {
            ThrowIfDisposing();

            if (args == null)
                throw new ArgumentNullException(nameof(args));

            ElementList result = new ElementList();

            IStylingContext displayContext = args.StylingContext ?? GetLastDisplayContext();

            var features = QueryFeaturesIn(args.Bereich, displayContext);
            foreach (var fid in features)
            {
                var el = this[fid];

                if (Mask != null && el != null)
                {
                    if (!Mask.Mask.BoundingBox.IntersectsWith(((IRectBound)el).ParentPlacement))
                        continue;
                }

                if (el != null)
                    result.Add(el);
            }

            return result;
        }

        bool IGetElementsInSupport.EfficientGetInSupported => true;

        // Overwritten from XML in ReadXml, so a loaded layer keeps its ID.
        protected Guid m_uniqueId = Guid.NewGuid();
        public Guid UniqueID
        {
            get
            {
                return m_uniqueId;
            }
        }

        public bool UseZoomdependentDetails
        {
            get { return m_bUseZoomdependentDetails; }
            set { m_bUseZoomdependentDetails = value; }
        }

        // The base version returns the OGR extents. Subclasses may widen them, for example for
        // labels.
        protected virtual RectangleF GetParentPlacement(IStylingContext displayContext)
        {
            ThrowIfDisposing();

            return m_ogrLayer.GetExtents();
        }

        public RectangleF ParentPlacement
        {
            get
            {
                ThrowIfDisposing();

                return GetParentPlacement(null);
            }
        }

        #region IMapBoundary Members

        // One ten-thousandth of the layer width, so an extent 50 000 units wide gives 5.
        public float GetDefaultWidth()
        {
            return ParentPlacement.Width / 10000f;
        }

        #endregion

        internal OGRWrapper.Geometries.Geometry GetGeometry(FeatureID fid)
        {
            ThrowIfDisposing();

            return OgrLayer.CreateGeometry(fid);
        }

        // Returns PointF.Empty for a missing geometry. The geometry is disposed once the point has
        // been computed.
        protected virtual PointF GetGeometryRepresentativePoint(FeatureID featureID)
        {
            ThrowIfDisposing();

            using (var geometry = OgrLayer.CreateGeometry(featureID))
            {
                if (geometry == null)
                    return PointF.Empty;

                return GeometryHelper.GetRepresentativePoint(geometry);
            }
        }

        internal PointF ExternalGetGeometryRepresentativePoint(FeatureID featureID)
        {
            return GetGeometryRepresentativePoint(featureID);
        }

        // Asks OGR only for extents and returns RectangleF.Empty when no feature infos are found.
        internal RectangleF GetGeometryBounds(FeatureID fid)
        {
            ThrowIfDisposing();

            return m_ogrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.Extents)?.Extent ?? RectangleF.Empty;
        }

        // Falls back to a dummy context, with an assertion, when no Draw has run yet.
        internal IStylingContext GetLastDisplayContext()
        {
            if (LastDisplayContext != null)
                return LastDisplayContext;

            TraceHelper.Assert(false, "An dieser Stelle wird unbedingt der Display-Kontext des letzten Zeichenvorgangs benötigt, der aber noch nicht vorgekommen ist. ");

            return StylingContextExtensions.CreateDummyContext();
        }

        public float GetFallbackDpI() => 96f;

        // Scale used for style selection outside drawing. It comes from an IDefaultMapScale
        // service when one can answer, otherwise from the fixed fallback value.
        internal double ReferenceScale
        {
            get
            {
                ThrowIfDisposing();

                if (GetService(typeof(IDefaultMapScale)) is IDefaultMapScale dms && dms.CanGetDefaultMapScale())
                    return dms.GetDefaultMapScale();

                return 0.0000002;
            }
        }

        // Average scale of the last draw transform, or the fallback zoom before the first Draw.
        public float CurrentTransform
        {
            get
            {
                if (m_lastTransform == null)
                    return GetFallbackTransform();

                return m_lastTransform.GetScaleAvg();
            }
        }

        // Zoom that would fit the layer extents into an 800 by 600 area. For example, extents of
        // 4000 by 1500 give Min(600/1500, 800/4000) = 0.2.
        public float GetFallbackTransform()
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            RectangleF ext = m_ogrLayer.GetExtents();

            RectangleF clip = new RectangleF(0, 0, 800, 600);

            float zoom = Math.Min(clip.Height / ext.Height,
                                  clip.Width / ext.Width);

            return (float)zoom;
        }

        // Maps the global drawing quality to the OGR drawing technology. Values without a case get
        // Gdiplus_no_Alpha.
        private static WindowsDrawingTechnologies ToWindowsDrawingTechnologies(AssemblyGlobalProperties.DrawingQuality drawingQuality)
        {
            switch (drawingQuality)
            {
                case AssemblyGlobalProperties.DrawingQuality.LowGdi:
                    return WindowsDrawingTechnologies.Legacy;

                case AssemblyGlobalProperties.DrawingQuality.HighWithFallback:
                    return WindowsDrawingTechnologies.Gdiplus_and_Fallback;

                case AssemblyGlobalProperties.DrawingQuality.HighGdiplus:
                    return WindowsDrawingTechnologies.All;

                default:
                    return WindowsDrawingTechnologies.Gdiplus_no_Alpha;
            }
        }

        // Writes the process-wide MOGRWrapper setting only when it differs, so all layers share
        // one technology.
        protected void InitDrawingQuality()
        {
            var val = AssemblyGlobalProperties.DefaultDrawingQuality;
            var wval = ToWindowsDrawingTechnologies(val);

            if (wval != MOGRWrapper.WindowsDrawingTechnology)
                MOGRWrapper.WindowsDrawingTechnology = wval;
        }

        // A new global quality needs a redraw.
        private void assemblyGlobalProperties_DefaultDrawingQualityChanged(object sender, EventArgs e)
        {
            RaiseInvalidated();
        }

        // Records the transform, the scale (only when there is a Graphics object) and the context
        // before drawing. Pick, GetIn, scripting and invalidation then use these values until the
        // next Draw.
        public void Draw(DrawArgs e)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            m_lastTransform = e.Graphics?.Transform;

            if (e.Graphics != null)
                LastScale = e.StylingContext.GetMapScale();

            LastDisplayContext = e.StylingContext;

            InternalDraw(e);
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        // Warns that the stored key column was replaced. It shows "XXX" when the current key
        // column cannot be named.
        void SetKeyColumnAdaptedMsg(LTXmlReaderHelper readerHelper)
        {
            string strSpalte = (m_featureDataTable == null || m_nKeyColumn < 0 || m_nKeyColumn >= m_featureDataTable.Columns.Count)
                                ? "XXX"
                                : m_featureDataTable.Columns[m_nKeyColumn].Caption;

            string strGrund = string.Format(Layer_Resources.MsgUngueltigeSchluesselspalteKorrigiert, Path.GetFileName(OgrLayer.Dataset.Filename), strSpalte);
            readerHelper.AddStatusInfo(XmlStatusInfoType.Warning, Layer_Resources.MsgKorrektur, strGrund);
        }

        // An out-of-range name column is replaced with the key column through the setter, which
        // also marks it as chosen by hand and raises events. A warning is added to the reader
        // status.
        void CheckTextColumn(LTXmlReaderHelper readerHelper)
        {
            if (FeatureDataTable == null)
                return;

            if (NameColumnIndex < 0 || NameColumnIndex >= FeatureDataTable.Columns.Count)
            {
                NameColumnIndex = KeyColumnIndex;

                string sTxtSpalte = (FeatureDataTable == null || m_nKeyColumn < 0 || m_nKeyColumn >= FeatureDataTable.Columns.Count)
                                     ? "XXX"
                                     : FeatureDataTable.Columns[m_nKeyColumn].Caption;

                string strGrund = string.Format(Layer_Resources.MsgUngueltigeTextspalteKorrigiert, Path.GetFileName(OgrLayer.Dataset.Filename), sTxtSpalte);
                readerHelper.AddStatusInfo(XmlStatusInfoType.Warning, Layer_Resources.MsgKorrektur, strGrund);
            }
        }

        public bool RaiseErrorIfProjectionSettingsMissing { get; set; }

        // Restores a layer in a fixed order: resolve the connection string, read attributes into
        // fields, read child elements, work out the used connection string from embedded files,
        // connect, validate the key column against the stored value, report problems, then read or
        // create the style generator and upgrade a legacy style.
        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
            SetServiceProvider(readerHelper.ServiceProvider);
            var actionTrace = new PerformanceMonitorAction("ReadXml");
            actionTrace.ReportToMonitor = readerHelper.PerformanceMonitor;
            actionTrace.Begin();
            LayerCaption = readerHelper.GetAttribute("LayerName", null);
            LayerCaptionPostfix = readerHelper.GetAttribute("LayerCaptionPostfix", LayerCaptionPostfix);
            m_connectionString = readerHelper.GetAttribute("ConnectionString");

            // Lets the upgrade helper replace the connection string for files written in an older
            // format.
            UpgradeLayerSerialization1.SetNonserializedConnectionString(readerHelper, m_connectionString, _cs => m_connectionString = _cs);

            // Only file-based formats have a file name to resolve against the reader's location.
            var usesFile = IsFileBased(readerHelper.ServiceProvider);

            if (usesFile)
            {
                m_connectionString = ConnectionStringHelper.ResolveFilename(m_connectionString, readerHelper);
            }

            UpgradeLayerSerialization1.UpdateLayerName(readerHelper, this, m_connectionString);

            var pars = ConnectionStringParser.Parse(m_connectionString);
            var filename = pars.GetFirstValue("DSN", false);

            // Read into the field, bypassing the setter, because no data table exists yet.
            // InitKeyColumn validates it after connecting, and the copy lets ReadXml detect a
            // replacement.
            m_nKeyColumn = readerHelper.GetAttribute("KeyColumn", m_nKeyColumn);
            int nOldKeyIndex = m_nKeyColumn;
            m_nNameColumn = readerHelper.GetAttribute("TextColumn", m_nNameColumn);
            m_bAutoDetectedNameColumn = readerHelper.GetAttribute("AutoDetectedTextColumn", false);
            // The index does not exist yet on a fresh layer, so the setter only stores the range
            // and prefilling happens later.
            if (AllowPartialLayerElementsRange)
                LayerElementsRange = readerHelper.GetEnumValue<LayerElementsRanges>("LayerElementsRange", LayerElementsRanges.None);
            else
                LayerElementsRange = LayerElementsRanges.None;

            m_uniqueId = readerHelper.GetAttribute("UniqueId", m_uniqueId);
            m_guidFamily = readerHelper.GetAttribute("Family", m_guidFamily);
            m_uniqueConnectionString = readerHelper.GetAttribute("UniqueFilename", m_uniqueConnectionString);

            ScaleCoordinates = readerHelper.GetAttribute("ScaleCoordinates", ScaleCoordinates);

            InitializedStyleFromPhysicalMap = readerHelper.GetAttribute("InitializedStyleFromPhysicalMap", InitializedStyleFromPhysicalMap);

            RaiseErrorIfProjectionSettingsMissing = readerHelper.GetAttribute("RaiseErrorIfProjectionSettingsMissing", RaiseErrorIfProjectionSettingsMissing);

            // Assigned to the fields, so no change events are raised while loading.
            this.m_bezeichnungSingular = readerHelper.GetAttribute("BezeichnungSingular", BezeichnungSingular);
            this.m_bezeichnungPlural = readerHelper.GetAttribute("BezeichnungPlural", BezeichnungPlural);

            // File-based layers show the bare file name, others a display name taken from the
            // connection string.
            string sFilename = usesFile ? Path.GetFileName(filename) : ConnectionStringHelper.GetDisplayFileName(m_connectionString);

            readerHelper.SetStatusText(string.Format(Common.Resources.FmtTextLese0, sFilename));

            readerHelper.ReadElements(null);

            m_usedConnectionString = m_connectionString;

            // Embedded data may be opened from a different location. m_connectionString stays what
            // was serialized, so saving writes it back unchanged.
            m_usedConnectionString = ReadEmbededFiles(readerHelper, m_connectionString);

            ConnectShapefile(readerHelper.ServiceProvider);

            if (m_ogrLayer == null)
                throw new GenericMapException(string.Format(Resources.ErrOpenShp, filename));

            // An invalid stored key column is replaced by detection here.
            InitKeyColumn(m_nKeyColumn);

            // Warns only when a real stored column (0 or more) was replaced, not when none was
            // stored.
            if (nOldKeyIndex >= 0 && nOldKeyIndex != m_nKeyColumn)
            {
                SetKeyColumnAdaptedMsg(readerHelper);
            }

            CheckTextColumn(readerHelper);

            // Layers once reprojected set this flag, so a connection string that has since lost
            // its ProjectionSettings is reported as an error.
            if (RaiseErrorIfProjectionSettingsMissing)
            {
                var projPars = ConnectionStringParser.Parse(m_connectionString);
                if (projPars.GetFirstValue("ProjectionSettings", false) == null)
                {
                    readerHelper.AddStatusInfo(XmlStatusInfoType.Error,
                                               $"{sFilename}: {Layer_Resources.ErrMissingSpatialReference}",
                                               Layer_Resources.ErrMissingSpatialReferenceDescription);
                }
            }

            if (m_ogrLayer.HasInvalidQix)
            {
                readerHelper.AddStatusInfo(
                    XmlStatusInfoType.Warning,
                    $"{sFilename}: {Layer_Resources.InvalidQixFile_Header}",
                    string.Format(Layer_Resources.FmtInvalidQixFile_Description, OgrLayer.QixFileName));
            }

            // A file without a StyleGenerator element gets a default generator.
            StyleGenerator = (IStyleGenerator)readerHelper.Read("StyleGenerator", null);
            if (StyleGenerator == null)
                CreateDefaultStyleGenerator();

            // A legacy DefStyle element, if present, is converted and replaces the generator just
            // read.
            UpgradeOldStyleLtStyle(readerHelper, "DefStyle");

            // Unless the monitor allows real captions, the trace names only the map type and not
            // the file path.
            if (actionTrace.ReportToMonitor?.UseAnonymousCaptions != false)
                actionTrace.Name = "Öffnen einer OGR-Kartengrundlage Format=" + (m_PhysicalMap?.GetType()?.Name ?? "invalid");
            else
                actionTrace.Name = "Öffnen von " + m_ogrLayer.Dataset.Filename;
            actionTrace.End();
        }

        // Writes the attribute names ReadXml expects, then the base class, then any embedded
        // files, then the style generator. Attribute names must stay in step with ReadXml.
        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

            LTWriter.SetStatusText(string.Format(Common.Resources.FmtTextLese0, Path.GetFileName(m_connectionString)));

            // The same missing-projection check as when loading, reported on save as well.
            if (RaiseErrorIfProjectionSettingsMissing)
            {
                var pars = ConnectionStringParser.Parse(m_connectionString);
                if (pars.GetFirstValue("ProjectionSettings", false) == null)
                {
                    LTWriter.AddStatusInfo(XmlStatusInfoType.Error,
                                           $"{LayerCaption}: {Layer_Resources.ErrMissingSpatialReference}",
                                           Layer_Resources.ErrMissingSpatialReferenceDescription);
                }
            }

            LTWriter.WriteAttributeString("LayerName", LayerCaption);
            LTWriter.WriteAttributeString("LayerCaptionPostfix", LayerCaptionPostfix);
            LTWriter.WriteAttributeString("ConnectionString", m_connectionString);
            LTWriter.WriteAttributeString("KeyColumn", m_nKeyColumn);
            LTWriter.WriteAttributeString("TextColumn", m_nNameColumn);
            LTWriter.WriteAttributeString("AutoDetectedTextColumn", m_bAutoDetectedNameColumn);
            LTWriter.WriteEnumValue<LayerElementsRanges>("LayerElementsRange", LayerElementsRange);
            LTWriter.WriteAttributeString("UniqueId", m_uniqueId);
            LTWriter.WriteAttributeString("Family", m_guidFamily);
            LTWriter.WriteAttributeString("UniqueFilename", m_uniqueConnectionString);
            LTWriter.WriteAttributeString("BezeichnungSingular", BezeichnungSingular);
            LTWriter.WriteAttributeString("BezeichnungPlural", BezeichnungPlural);
            LTWriter.WriteAttributeString("ScaleCoordinates", ScaleCoordinates);
            LTWriter.WriteAttributeString("InitializedStyleFromPhysicalMap", InitializedStyleFromPhysicalMap);
            LTWriter.WriteAttributeString("RaiseErrorIfProjectionSettingsMissing", RaiseErrorIfProjectionSettingsMissing);
            LTWriter.WriteBaseClass(null);

            // Embeds from the used connection string, which is where the data was actually opened.
            if (LTWriter.EmbedFiles)
                WriteEmbededFiles(LTWriter, m_usedConnectionString);

            // Only an IXmlSerializable generator can be persisted. Any other generator is left out
            // with an assertion, and the layer reloads with a default one.
            IXmlSerializable styleGeneratorObj = StyleGenerator as IXmlSerializable;
            if (styleGeneratorObj != null)
                LTWriter.Write("StyleGenerator", styleGeneratorObj, null);
            else
                TraceHelper.Assert(false);
        }

        // Creates a physical map for the provider just to ask whether it can read embedded data.
        // An unknown provider or a map that cannot embed returns the connection string unchanged.
        protected string ReadEmbededFiles(LTXmlReaderHelper LTReader, string connectionString)
        {
            string provider = PhysicalMapFactory.GetProvider(connectionString);
            if (provider == null)
            {
                return connectionString;
            }

            var indexerUtility = PhysicalMapFactory.Create(LTReader.ServiceProvider, provider);

            if (!(indexerUtility is IEmbeddablePhysicalMap embUtiliy))
            {
                return connectionString;
            }

            var connStr = embUtiliy.ReadEmbedded(LTReader, LTReader.ServiceProvider, connectionString);

            return connStr;
        }


        // Returns false, with an assertion, when the physical map cannot embed this connection.
        // Otherwise the map writes the files and reports the result.
        protected bool WriteEmbededFiles(LTXmlWriterHelper LTWriter, string usedConnectionString)
        {
            if (!(PhysicalMap is IEmbeddablePhysicalMap embUtiliy) ||
                !embUtiliy.IsEmbeddable(this, usedConnectionString))
            {
                TraceHelper.Assert("PhysicalMap not embeddable", false);
                return false;
            }

            return embUtiliy.WriteEmbedded(LTWriter, this, usedConnectionString);
        }

        #endregion

        #region ICloneable Members

        // Creates a new instance of the same concrete type, gives it the same connection strings
        // and service provider and connects it. The clone itself serves as the provider for that
        // connect and passes on requests to the shared one. Names and the style generator are
        // copied, and the generator is cloned when possible.
        public virtual object Clone()
        {
            ThrowIfDisposing();

            //clone this object
            ShpLogicalLayer clone = (ShpLogicalLayer)Activator.CreateInstance(GetType());

            clone.m_connectionString = m_connectionString;

            clone.m_usedConnectionString = m_usedConnectionString;

            clone.SetServiceProvider(((IServiceProviderSite)this).ServiceProvider);
            clone.ConnectShapefile(clone);

            clone.m_nKeyColumn = KeyColumnIndex;
            clone.m_tKeys = m_tKeys;
            clone.BezeichnungPlural = m_bezeichnungPlural;
            clone.BezeichnungSingular = m_bezeichnungSingular;

            clone.StyleGenerator = StyleGenerator.CloneIfClonable();

            // Auch alle anderen Eigenschaften kopieren.
            PropertyInfo[] rgPi = GetType().GetProperties();
            foreach (var pi in rgPi)
            {
                if (pi.CanRead && pi.CanWrite)
                {
                    object[] attrs = pi.GetCustomAttributes(typeof(LTPropertyAttribute), true);
                    if (attrs != null && attrs.Length > 0)
                    {
                        try
                        {
                            object o = pi.GetValue(this, null);
                            if (o is ICloneable)
                                o = (o as ICloneable).Clone();
                            pi.SetValue(clone, o, null);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return clone;
        }

        #endregion

        #region IElements Members

        LayerElementsRanges ILayerElements.Range => LayerElementsRange;

        // AllExceptLayerElements is rejected. Any real change prefills the index when one exists,
        // so switching from partial to None fills it completely.
        public LayerElementsRanges LayerElementsRange
        {
            get { return _elementsRange; }

            set
            {
                if (value == LayerElementsRanges.AllExceptLayerElements)
                    throw new ArgumentOutOfRangeException(nameof(value));

                if (value == _elementsRange)
                    return;

                LayerElementsRanges oldVal = _elementsRange;
                _elementsRange = value;

                if (EvolvingIndex != null)
                    EnsurePrefilledIndex();
            }
        }

        // With a partial range this is the number of indexed features, for example 200 of 5000,
        // not the layer total. Disposed or unconnected layers report 0.
        public uint Count
        {
            get
            {
                if (IsDisposing)
                    return 0;

                if (OgrLayer == null)
                    return 0;

                if (LayerElementsRange != LayerElementsRanges.None)
                {
                    return (uint)EvolvingIndex.FilledCount;
                }

                return m_ogrLayer.GetFeatureCount();
            }
        }

        // Returns the key in the key type, or null when it cannot be converted. A key of matching
        // type passes unchanged. A string that is not an integer gives null before any conversion
        // is tried. For example, "42" with int keys becomes 42 through LTConvert, while "abc"
        // gives null.
        protected object ConvertToKeyType(object key)
        {
            ThrowIfDisposing();

            if (key == null)
                return null;

            if (key.GetType().MatchType(m_tKeys))
                return key;

            if (key is string s && !long.TryParse(s, out long lx))
                return null;

            if (key is DBNull)
                return null;

            var bIsOK = false;
            var keyConv = LTConvert.TryChangeType(key, m_tKeys, out bIsOK);
            if (!bIsOK)
                return null;

            return keyConv;
        }

        // Prefills the index first, so in partial mode a FID beyond the filled part counts as
        // invalid.
        internal bool IsValidFID(FeatureID featureID)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            if (featureID == null || featureID.IsEmpty)
                return false;

            EnsurePrefilledIndex();

            return EvolvingIndex.FIDToIndex(featureID) >= 0;
        }

        // Returns null for FIDs the index does not hold.
        public ILayerElement this[FeatureID featureID]
        {
            get
            {
                ThrowIfDisposing();
                ThrowIfDisconnected();
                ThrowIfInfoMode();

                if (!IsValidFID(featureID))
                    return null;

                return CreateElement(featureID);
            }
        }

        // Converts the key, prefills the index and resolves the key to a FID. In partial mode only
        // keys already in the index are served. While a match calculation runs, KeyToFID receives
        // false as its second argument. Keys that are unknown or cannot be converted give null.
        public ILayerElement this[object key]
        {
            get
            {
                ThrowIfDisposing();
                ThrowIfDisconnected();
                ThrowIfInfoMode();

                key = ConvertToKeyType(key);
                if (key == null || m_evolvingIndex == null)
                    return null;

                EnsurePrefilledIndex();

                if (LayerElementsRange != LayerElementsRanges.None && !EvolvingIndex.IsKeyStored(key))
                    return null; //Access to key is not supported

                var requestKeyFid = !MatchCalculationRunning;

                FeatureID fid = m_evolvingIndex.KeyToFID(key, requestKeyFid);

                if (fid == null || fid.IsEmpty)
                    return null;

                return CreateElement(fid);
            }
        }

        // Indices above Count return null. Others are resolved by the index, and an empty FID
        // gives null.
        public ILayerElement this[uint n]
        {
            get
            {
                ThrowIfDisposing();
                ThrowIfDisconnected();

                if (n > Count || m_evolvingIndex == null)
                    return null;

                EnsurePrefilledIndex();

                FeatureID fid = m_evolvingIndex.IndexToFID(n);

                if (fid.IsEmpty)
                    return null;

                return CreateElement(fid);
            }
        }

        public abstract Type ElementType { get; }

        // Each call returns a new ShpElementsEnumerator over this layer.
        public IEnumerator GetEnumerator()
        {
            return new ShpElementsEnumerator(this);
        }

        #endregion

        public string LayerCaption
        {
            get { return _layerCaption; }
            // Raises the change event on every assignment, even when the value is the same.
            set
            {
                string oldValue = _layerCaption;
                _layerCaption = value;
                RaiseComponentPropertyChanged(nameof(LayerCaption), oldValue, LayerCaption);
            }
        }

        public string LayerCaptionPostfix
        {
            get { return _layerCaptionPostfix; }
            set
            {
                string oldValue = _layerCaptionPostfix;
                _layerCaptionPostfix = value;
                RaiseComponentPropertyChanged(nameof(LayerCaptionPostfix), oldValue, LayerCaptionPostfix);
            }
        }

        // Unselected and never-touched features both read as false.
        public bool GetSelected(FeatureID fid)
        {
            if (m_selection == null)
                return false;

            if (m_selection.TryGetValue(fid, out bool b))
                return b;

            return false;
        }

        // Deselecting before anything was ever selected does not create the dictionary.
        public void SetSelected(FeatureID fid, bool b)
        {
            if (m_selection == null && !b)
                return;

            if (m_selection == null)
                m_selection = new Dictionary<FeatureID, bool>();

            m_selection[fid] = b;
        }

        // True while the OGR base physical map is unlicensed. Picking and drawing are then limited
        // to GetDemoClip.
        protected bool Demoversion => !OgrBasePhysicalMap.IsLicensed;

        // Shrinks the extents by a third of their size on each side, leaving the middle third. An
        // extent from 0 to 300 wide becomes 100 to 200.
        protected RectangleF GetDemoClip()
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            RectangleF ext = OgrLayer.GetExtents();
            ext.Inflate(-ext.Width / 3, -ext.Height / 3);

            return ext;
        }

        // In demo mode, draws a grey frame with a hint above it in device pixels, then limits the
        // clip to the demo area in world coordinates. Errors are logged, and drawing goes on
        // without the demo clip.
        protected void ApplyDemoVersionClip(IGraphics g)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            if (!Demoversion)
                return;

            try
            {
                RectangleF clip = GetDemoClip();

                IGraphicsStateEx igs = GraphicsStateHelper.SaveTransform(g);
                try
                {
                    // The frame is computed in device coordinates and the transform reset, so the
                    // frame and the text keep their pixel size at any zoom. The saved transform is
                    // restored in finally.
                    Rectangle devClip = clip.TransformRect(g.Transform).Ceiling();
                    g.ResetTransform();

                    g.DrawRectangle(new Pen(Color.Gray, 0f), devClip);

                    Font fnt = new Font("Times New Roman", 12);
                    // The hint band is 1.5 times the font size tall (18 for 12) and sits above the
                    // frame. The text is centred in that band.
                    int fh = (int)(1.5 * fnt.Size);
                    RectangleF clipHint = new RectangleF(devClip.Left, devClip.Top - fh,
                                                         devClip.Width,
                                                         fh);
                    PointF pt = new PointF(devClip.Left + devClip.Width / 2f, devClip.Top - fh / 2f);

                    var format = new StringFormat();
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString(Layer_Resources.DemoversionHinweis, fnt, Brushes.Black, pt, format);
                }
                finally
                {
                    GraphicsStateHelper.RestoreTransform(g, igs);
                }

                g.IntersectClip(clip);
            }
            catch (Exception ex)
            {
                //Darf nicht vorkommen
                MapProviderLogging.TraceError(ex);
            }
        }

        // Hook for the polyline mask simplification. A null region means no drawn-region hint is
        // available.
        protected virtual IRegion GetDrawnRegion(IGraphics g, IStylingContext displayContext)
        {
            return null;
        }


        // Must be paired with RemoveMask; calling it twice without RemoveMask throws. A compatible
        // ShpMask with an element filter is applied per element through HitsFilter, so only the
        // demo clip is set here, and without demo mode nothing is saved at all. Other masks become
        // a clip polygon. Clip errors are logged, and the demo clip is still applied.
        protected virtual void ApplyMask(IGraphics g, IStylingContext displayContext)
        {
            ThrowIfDisposing();

            if (m_savedClipGs != null)
                throw new Exception("Called ApplyMask twice without calling RemoveMask");

            if (Mask is ShpMask sm &&
                sm.IsCompatibleTo(this) &&
                sm.ElementFilter != null)
            {
                if (Demoversion)
                {
                    m_savedClipGs = GraphicsStateHelper.SaveClip(g);
                    ApplyDemoVersionClip(g);
                }
                return;
            }

            m_savedClipGs = GraphicsStateHelper.SaveClip(g);

            try
            {
                PolyPolygonF ppg = MaskGeometryOps.ToPolyPolygon(Mask);
                if (ppg != null)
                {
                    // The polyline variant also receives the region the subclass reports as drawn.
                    bool usePolyline = BriveVik.Maps.Providers.Masks.RegionFuncs.PolylineLayerMaskSimplification.ShouldUse(g);

                    if (usePolyline)
                    {
                        IRegion drawnRegion = GetDrawnRegion(g, displayContext);
                        PolygonClippingOps.IntersectClip(g, ppg, 0, drawnRegion);
                    }
                    else
                    {
                        PolygonClippingOps.IntersectClip(g, ppg);
                    }
                }
            }
            catch (Exception ex)
            {
                MapProviderLogging.TraceError(ex);
            }

            ApplyDemoVersionClip(g);
        }

        // Does nothing when ApplyMask saved no clip, which makes it safe to call after the
        // element-filter path.
        protected void RemoveMask(IGraphics g)
        {
            ThrowIfDisposing();

            if (m_savedClipGs == null)
                return;

            GraphicsStateHelper.RestoreClip(g, m_savedClipGs);
            m_savedClipGs = null;
        }

        // Without a filter or an index every feature passes. Errors while resolving the key are
        // logged and hide the feature.
        protected bool HitsFilter(FeatureID fid)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            if (ElementFilter == null || m_evolvingIndex == null)
                return true;

            try
            {
                return HitsFilter(m_evolvingIndex.FIDToKey(fid));
            }
            catch (Exception ex)
            {
                MapProviderLogging.TraceError(ex);
                return false;
            }
        }

        // A filter that throws hides the element instead of stopping the drawing.
        protected bool HitsFilter(object key)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            if (ElementFilter == null)
                return true;

            try
            {
                return ElementFilter.Contains(key);
            }
            catch (Exception ex)
            {
                MapProviderLogging.TraceError(ex);
                return false;
            }
        }

        // Does nothing when nobody listens.
        public void RaiseInvalidated(object obj, RectangleF rect)
        {
            if (Invalidated != null)
                Invalidated(obj, new InvalidationEventArgs(rect));
        }

        public void RaiseInvalidated(RectangleF frt)
        {
            // Normalizes the rectangle so negative widths or heights from reversed coordinates
            // still describe the right area.
            frt = frt.GetNormalized();

            RaiseInvalidated(this, frt);
        }

        // Invalidates the whole layer area, using the last context's placement when known and the
        // OGR extents otherwise. Without an OGR layer nothing is raised.
        public void RaiseInvalidated()
        {
            if (m_ogrLayer == null)
                return;

            RectangleF clip = (LastDisplayContext != null) ? GetParentPlacement(LastDisplayContext) : m_ogrLayer.GetExtents();

            RaiseInvalidated(this, clip);
        }

        [DebuggerStepThrough]
        public void RaiseChildComponentPropertyChanged(object child,
                                      string property,
                                      object oldVal,
                                      object newVal)
        {
            if (IsDisposing)
                return;

            if (ChildComponentPropertyChanged != null)
                ChildComponentPropertyChanged(child, property, oldVal, newVal);
        }

        [DebuggerStepThrough]
        public void RaiseComponentPropertyChanged(string property,
                                                  object oldVal,
                                                  object newVal)
        {
            if (IsDisposing)
                return;

            if (ComponentPropertyChanged != null)
                ComponentPropertyChanged(this, property, oldVal, newVal);
        }

        // Upgrades an old ShpMask that has no defining key column (below 0), only on layers that
        // provide masks and only for a mask defined from this same connection string. If every
        // filter entry resolves as a key in the current index, the mask is given the current key
        // column. A single unresolved entry leaves the mask unchanged.
        private void HackUpgradeOldShpMask(ShpMask sm)
        {
            if (sm == null || sm.DefiningKeyColumnIndex >= 0)
                return;

            if (!(this is IMaskProvider))
                return;

            if (sm.DefiningFileName != m_connectionString)
                return;

            if (sm.ElementFilter.Count == 0)
                return;

            if (m_evolvingIndex == null)
                return;

            foreach (var fid in sm.ElementFilter)
            {
                if (m_evolvingIndex.KeyToIndex(fid) == uint.MaxValue)
                    return;
            }

            sm.FixDefiningKeyColumnIndex(KeyColumnIndex);
        }

        // Runs the mask upgrade check on each read, then returns the mask's filter only for a
        // compatible ShpMask.
        public IFilter ElementFilter
        {
            get
            {
                var sm = Mask as ShpMask;

                HackUpgradeOldShpMask(sm);

                if (sm != null && sm.IsCompatibleTo(this) && sm.ElementFilter != null)
                    return sm.ElementFilter;

                return null;
            }
        }

        IFilter IFilterProvider.GetElementFilterFor(IGeographicStructure gs)
        {
            // Filters are shared only with layers on the very same OGR layer object.
            if (!(gs is ShpLogicalLayer sll) || sll.OgrLayer != OgrLayer)
                return null;

            return ElementFilter;
        }

        IMacroTranslation ILocalizableMacroSupport.GetMacroTranslation()
        {
            return MacroSupport.MacroSupport.GetMacroTranslation();
        }

        #region IMacroSupport

        IEnumerable<string> IMacroSupport.PredefinedMacros
        {
            get { return MacroSupport.MacroSupport.GetMacros(this); }
        }

        string IMacroSupport.DefaultMacro
        {
            get
            {
                return MacroSupport.MacroSupport.DefaultMacro;
            }
        }

        string IAreaBasedMacroSupport.GetPredefinedMacro(PredefinedMacroTypes pm)
        {
            return MacroSupport.MacroSupport.GetPredefinedMacro(pm);
        }
        #endregion

        // The default label is the element key as text, or an empty string when the feature or
        // index is missing.
        [DebuggerStepThrough]
        public virtual string GetDefaultBeschriftung(FeatureInfos featureInfos)
        {
            object key = featureInfos == null ? null : m_evolvingIndex?.FIDToKey(featureInfos.FID);

            if (key != null)
                return key.ToString();
            return string.Empty;
        }

        // Resolves the key to a FID through the index, reads the feature attributes and lets
        // MacroSupport expand the tags with the default label as fallback.
        IEnumerable<TagValuePair> ITagExpander.ExpandTags(Object key, IEnumerable<Tag> tags)
        {
            uint nIndex = m_evolvingIndex?.KeyToIndex(key) ?? uint.MaxValue;
            FeatureID fid = m_evolvingIndex?.KeyToFID(key);
            var featureInfos = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.Attributes);

            return MacroSupport.MacroSupport.ExpandTags(this, fid, tags, GetDefaultBeschriftung(featureInfos));
        }

        // Returns a delegate that reads column values for key detection. With an excerpt it reads
        // at most TestFeatureCount rows, otherwise all rows. Drivers without fast extents always
        // get the excerpt. For example, 10 000 rows give 200 or 10 000, or 200 in both cases on a
        // slow driver.
        ColumnHelper.SampleDataDelegate GetSampleData()
        {
            EnsurePrefilledIndex();

            int count = Math.Min(TestFeatureCount, m_featureDataTable.Rows.Count);
            ColumnHelper.SampleDataDelegate sample = (_dc, allowExcerpt) => FeatureDataTable.GetColumnData(_dc.Ordinal, allowExcerpt ? count : m_featureDataTable.Rows.Count);

            if (!Dataset.DriverCapabilities.HasFlag(DriverCapabilities.FastGetExtent))
                sample = (_dc, allowExcerpt) => FeatureDataTable.GetColumnData(_dc.Ordinal, count);
            return sample;
        }

        IEnumerable<string> IHasSelectableKeyColumn.AvalailableKeyColumnNames
        {
            get
            {
                // Computed once per cache lifetime. A fixed key column is offered if the table has
                // it; the name "id" maps to FID, and any other missing name falls back to FID with
                // an assertion. Without a fixed column, candidates are found from sample data.
                if (ShpPropertyCache.AvalailableKeyColumnNames == null)
                {
                    var res = new List<string>();
                    if (PhysicalMap is IFixedKeyColumn fixedKeyColumn)
                    {
                        var name = fixedKeyColumn.KeyColumnName;
                        if (FeatureDataTable.Columns.Contains(name))
                            res.Add(name);
                        else if (name == "id")
                            res.Add("FID");
                        else
                        {
                            res.Add("FID");
                            TraceHelper.Assert(false, $"Der Treiber gibt die nicht vorhandene Spalte {name} als Key-Column an.");
                        }
                    }
                    else
                    {
                        var dana = ColumnHelper.GetAvalailableKeyColumns(FeatureDataTable.Columns, GetSampleData());
                        res = dana.Select(_col => _col.ColumnName).ToList();
                    }

                    ShpPropertyCache.AvalailableKeyColumnNames = res;
                }

                return ShpPropertyCache.AvalailableKeyColumnNames;
            }
        }

        string IHasSelectableKeyColumn.KeyColumnName
        {
            get
            {
                // Null means no key column, matching KeyColumnIndex -1.
                if (KeyColumnIndex < 0)
                    return null;

                return FeatureDataTable.Columns[KeyColumnIndex].ColumnName;
            }

            set
            {
                if (value == null)
                {
                    KeyColumnIndex = -1;
                    return;
                }

                // The DataColumnCollection indexer returns null for unknown names, which is logged
                // together with the available columns and turned into an ArgumentException.
                DataColumn col = FeatureDataTable.Columns[value];

                if (col == null)
                {
                    MapProviderLogging.TraceError("Neue Schlüsselspalte: " + value + ", Verfügbare Spalten:" + string.Join(";", FeatureDataTable.Columns.Cast<DataColumn>().Select(_c => _c.ColumnName)) + ")");
                    throw new ArgumentException("968395978: Column not found");
                }

                KeyColumnIndex = col.Ordinal;
            }
        }

        #region IPreferredKeyColumnNameProvider

        public bool SupportsPreferredKeyColumn => true;

        // DetectFormatSpecificKeyColumn runs first and may set m_nKeyColumn. The returned name,
        // however, comes from ColumnHelper's detection on sample data and may be null.
        public string GetPreferredKeyColumnName()
        {
            DetectFormatSpecificKeyColumn();

            var col = ColumnHelper.DetectKeyColumn(FeatureDataTable.Columns, null, GetSampleData());

            return col?.ColumnName;
        }

        #endregion

        // A physical layer that supports hierarchies supplies the roots. Otherwise a single root
        // from LexHierarchieSupport is wrapped in a collection.
        public HierarchicalRootNodeCollection GetRoots()
        {
            var pl = PhysicalLayer as IHierarchySupportProxy;
            if (pl != null)
            {
                return pl.GetRoots(this);
            }

            var root = BriveVik.Maps.Providers.SHP.HierarchieSupport.LexHierarchieSupport.GetRoot(this);
            var collection = new HierarchicalRootNodeCollection(root);
            return collection;
        }

        #region IResetable

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public virtual bool CanReset()
        {
            return true;
        }

        // Resets locations when the layer supports it, then rebuilds the default style generator.
        // If the style came from the physical map, it opens the physical layer's logical layers,
        // copies the generator from each one of the same type and disposes them; the last match
        // wins. Any error is logged and makes the result false.
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public virtual bool Reset()
        {
            bool bOk = true;

            //Locations auf default

            if (this is ILocationResetable)
            {
                ILocationResetable lr = (ILocationResetable)this;
                if (lr.CanResetLocations())
                {
                    bOk &= lr.ResetLocations();
                }
            }

            try
            {
                InitializeDefaultStyleGenerator();
                if (InitializedStyleFromPhysicalMap)
                {
                    foreach (ILogicalLayer l in PhysicalLayer.GetLogicalLayers(EnumerateLogicalLayerArgs.Default))
                    {
                        if (l.GetType() == this.GetType())
                            StyleGenerator = ((ShpLogicalLayer)l).StyleGenerator.CloneIfClonable();
                        l.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                MapProviderLogging.TraceError(ex);
                bOk = false;
            }

            return bOk;
        }
        #endregion

        #region IPlacemap Members

        public IPhysicalMap PhysicalMap
        {
            get
            {
                return m_PhysicalMap;
            }

            // Moves the layer to a compatible OgrBasePhysicalMap by finding the physical layer
            // with the same feature type and layer name, then reconnecting and revalidating the
            // key column. If reconnecting fails, the old connection strings and key column are
            // restored and reconnected, and a generic error is thrown.
            set
            {
                ThrowIfDisposing();

                var oldConnectionString = m_connectionString;
                var oldUsedConnectionString = m_usedConnectionString;
                var oldKeyColumnIndex = KeyColumnIndex;

                var oldPm = PhysicalMap;

                if (oldPm != null && !oldPm.IsCompatibleTo(value))
                    throw new Exception(Layer_Resources.DieKartengrundlageIstNichtKompatibel);

                if (!(value is OgrBasePhysicalMap newPm))
                    throw new ArgumentException(nameof(value));

                var currentLayer = OgrLayer;
                IPhysicalLayer newPl = null;

                foreach (OgrPhysicalLayer pl in value.PhysicalLayers)
                {
                    if (pl.FeatureType != currentLayer.FeatureType)
                        continue;

                    if (pl.Layername != currentLayer.Layername)
                        continue;

                    newPl = pl;
                    break;
                }

                if (newPl == null)
                    throw new Exception(Layer_Resources.KeinPassendesShapefileGefunden);

                // The map and cache are cleared before reconnecting, so nothing from the old map
                // is used during the switch.
                m_PhysicalMap = null;
                _shpPropertyCache = null;

                m_connectionString = newPl.GetConnectionString();
                m_usedConnectionString = m_connectionString;

                try
                {
                    ConnectShapefile(this);

                    InitKeyColumn(KeyColumnIndex);

                    RaiseComponentPropertyChanged(nameof(PhysicalMap), oldPm, newPm);
                    RaiseInvalidated();
                }
                catch
                {
                    m_connectionString = oldConnectionString;
                    m_usedConnectionString = oldUsedConnectionString;
                    m_nKeyColumn = oldKeyColumnIndex;
                    ConnectShapefile(this);
                    InitKeyColumn(oldKeyColumnIndex);
                    throw new Exception(Layer_Resources.BeimSetzenDerNeuenKartengrundlageIstEinFehlerAufgetreten);
                }
            }
        }

        public event EventHandler PhysicalMapChanged;

        // Does nothing when nobody listens.
        protected void RaisePhysicalMapChanged()
        {
            if (PhysicalMapChanged == null)
                return;

            PhysicalMapChanged(this, EventArgs.Empty);
        }

        // Returns null for maps that do not provide an OgrBasePhysicalMap.
        static OgrBasePhysicalMap GetOgrBasePhysicalMap(IPhysicalMap physicalMap)
        {
            var result = (physicalMap as IOgrBasePhysicalMapProvider)?.GetOgrBasePhysicalMap();
            return result;
        }

        internal OgrBasePhysicalMap GetOgrBasePhysicalMap()
        {
            return GetOgrBasePhysicalMap(PhysicalMap);
        }

        // The cast assumes the layer found in the OGR base map is an OgrPhysicalLayer.
        internal OgrPhysicalLayer GetOgrPhysicalLayer()
        {
            var pl = (OgrPhysicalLayer)GetPhysicalLayer(GetOgrBasePhysicalMap(), GetPhysicalLayerId());
            return pl;
        }
        #endregion

        #region IExternalResourceDependent Members

        // Yields the physical map's external resources first, then the style generator's, each
        // only when that object reports them.
        protected virtual IEnumerable<IExternalResource> IntlGetExternalResources()
        {
            var eSlgDependent = PhysicalMap as IExternalResourceDependent;
            if (eSlgDependent != null)
            {
                foreach (IExternalResource er in eSlgDependent.GetExternalResources())
                {
                    yield return er;
                }
            }

            var esl = StyleGenerator as IExternalResourceDependent;
            if (esl != null)
            {
                foreach (IExternalResource er in esl.GetExternalResources())
                {
                    yield return er;
                }
            }
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            return IntlGetExternalResources();
        }

        #endregion

        // Two features are neighbours when they share at least one exact vertex. All vertices are
        // collected with their FID and sorted by X, Y and FID, so equal points form runs. Both
        // directions of every pair in a run are recorded; for example, a point used by A, B and C
        // gives A-B, B-A, A-C, C-A, B-C and C-B.
        private void FillNeighbourhoods()
        {
            var litp = new List<_TaggedPoint>();

            m_ogrLayer.ForEachFeature(RequiredFeatureInfos.Extents, FeatureOperation);

            litp.Sort();

            // Every two features among those sharing one point are neighbours (at a corner of four
            // squares all four, not only the ones next to each other in the sorted list).
            var lin = new List<_Neighbourhood>();
            int runStart = 0;
            // The loop runs one past the end, so the last run is handled when i reaches
            // litp.Count.
            for (int i = 1; i <= litp.Count; i++)
            {
                // Each point is compared with the first point of the run, not with its
                // predecessor.
                if (i < litp.Count &&
                    litp[i].Point.X == litp[runStart].Point.X &&
                    litp[i].Point.Y == litp[runStart].Point.Y)
                    continue;
                for (int a = runStart; a < i; a++)
                    for (int b = a + 1; b < i; b++)
                    {
                        // Vertices of one feature at the same place, such as a ring's closing
                        // point, do not make it its own neighbour.
                        if (!FeatureID.Equals(litp[a].FID, litp[b].FID))
                        {
                            lin.Add(new _Neighbourhood(litp[a].FID, litp[b].FID));
                            lin.Add(new _Neighbourhood(litp[b].FID, litp[a].FID));
                        }
                    }
                // The next run starts at the first point that differed.
                runStart = i;
            }

            // The vertex list can be large, so it is emptied before the pair list is built.
            litp.Clear();

            // Sorted by Fid1, so all neighbours of one feature stand together, and by Fid2 inside a
            // group, so that repeated pairs (features sharing several vertices) stand side by side.
            lin.Sort((a, b) => a.Fid1.CompareTo(b.Fid1) != 0 ? a.Fid1.CompareTo(b.Fid1) : a.Fid2.CompareTo(b.Fid2));

            // Keeps only the first of each run of equal pairs (same Fid1 and Fid2), so every
            // neighbour of a feature stays once. The capacity is a guess of a fifth of the raw
            // list, with at least 100.
            m_neighbourhoods = new List<_Neighbourhood>(Math.Max(100, lin.Count / 5));
            for (int i = 0; i < lin.Count; i++)
            {
                // _Neighbourhood.CompareTo looks only at Fid1, so Fid2 must be compared as well to
                // find repeated pairs.
                if (i == 0 || lin[i].CompareTo(lin[i - 1]) != 0 || lin[i].Fid2.CompareTo(lin[i - 1].Fid2) != 0)
                    m_neighbourhoods.Add(lin[i]);
            }

            // Adds every vertex of each feature with its FID and continues to the next feature.
            FeatureOperationResult FeatureOperation(FeatureInfos _featureInfo)
            {
                using (var geometry = _featureInfo.CreateGeometry())
                {
                    foreach (var pt in geometry.GetTotalPoints())
                    {
                        litp.Add(new _TaggedPoint(pt, _featureInfo.FID));
                    }
                }

                return FeatureOperationResult.Next;
            }
        }

        // One directed neighbour pair. CompareTo compares only Fid1, so a binary search with any
        // Fid2 lands inside the group of that feature.
        [DebuggerDisplay("Fid1={Fid1}, Fid2={Fid2}, Type={GetType()}")]
        class _Neighbourhood : IComparable
        {
            public FeatureID Fid1;

            public FeatureID Fid2;

            public _Neighbourhood(FeatureID fid1, FeatureID fid2)
            {
                Fid1 = fid1;
                Fid2 = fid2;
            }

            [DebuggerStepThrough]
            public int CompareTo(object obj)
            {
                int result = Fid1.CompareTo(((_Neighbourhood)obj).Fid1);

                return result;
            }
        }

        // A vertex tagged with its feature. The ordering by X, then Y, then the OGR fid value puts
        // equal points together, with their features in a fixed order.
        [DebuggerDisplay("X={Point.X}, Y={Point.Y},  Index={Index}, Type={GetType()}")]
        class _TaggedPoint : IComparable
        {
            public PointF Point;
            public FeatureID FID;

            public _TaggedPoint(PointF point,
                                FeatureID fid)
            {
                Point = point;
                FID = fid;
            }

            public int CompareTo(object obj)
            {
                var pt = (_TaggedPoint)obj;

                var compResult = Point.X.CompareTo(pt.Point.X);

                if (compResult != 0)
                    return compResult;

                compResult = Point.Y.CompareTo(pt.Point.Y);

                if (compResult != 0)
                    return compResult;

                compResult = FID.OgrFidValue.CompareTo(pt.FID.OgrFidValue);

                return compResult;
            }
        }

        // Built once on the first neighbour request. Nothing in this class resets it.
        private List<_Neighbourhood> m_neighbourhoods;

        bool INeighbourIterator.SupportsGetNeighbours => true;

        // The method is an iterator, so the neighbour list is built on the first enumeration, not
        // on the call. The key is turned into a FID, a binary search lands somewhere in that
        // feature's group, the loop walks back to the group's first entry and then yields the key
        // of each Fid2. A feature without neighbours gives a negative search result and yields
        // nothing.
        IEnumerable INeighbourIterator.GetNeighbours(object key)
        {
            if (m_neighbourhoods == null)
                FillNeighbourhoods();

            if (m_neighbourhoods == null)
                throw new Exception("Fehler beim Erstellen der Nachbarschaften");

            if (m_evolvingIndex == null)
                throw new InvalidOperationException("Index nicht verfügbar");

            var ni = new _Neighbourhood(m_evolvingIndex.KeyToFID(key), FeatureID.Empty);

            int fp = m_neighbourhoods.BinarySearch(ni);

            while (fp > 0)
            {
                if (m_neighbourhoods[fp - 1].CompareTo(ni) != 0)
                    break;
                fp--;
            }

            //alle nachbarn liefern
            while (fp >= 0 && m_neighbourhoods[fp].CompareTo(ni) == 0)
            {
                yield return m_evolvingIndex.FIDToKey(m_neighbourhoods[fp].Fid2);
                fp++;
                if (fp == m_neighbourhoods.Count)
                    break;
            }
        }

        #region IGeoProjectionSupport Members

        // Empty or unconnected layers can always be projected. Otherwise a projection needs known
        // source settings on the OGR base map.
        public bool SupportsProjecting
        {
            get
            {
                ThrowIfDisposing();

                if (m_ogrLayer == null || m_ogrLayer.GetFeatureCount() == 0)
                    return true;

                var ogrBasePhysicalMap = this.GetOgrBasePhysicalMap();
                if (ogrBasePhysicalMap == null || ogrBasePhysicalMap.ProjectionSettings == null)
                    return false;

                return true;
            }
        }

        // Checks that a destination is given and that its WKT is valid. Listeners hear
        // PhysicalMapChanged only when the projection actually changed.
        public void ProjectTo(GeoProjectionArgs e)
        {
            ThrowIfDisposing();
            ThrowIfDisconnected();

            if (e.Destination == null)
                throw new ArgumentException("26043001: GeoProjectionArgs.Destination nicht gesetzt.");

            if (!OGRWrapper.Layer.IsValidProjectionSetting(e.Destination?.WktString))
                throw new ArgumentException("26043002: Die angegebene WKT-Koordinatendefinition ist ungültig: " + e.Destination?.WktString);

            ShpGeoProjectionArgs e_Shp = new ShpGeoProjectionArgs(e, this);

            if (InternalProjectTo(e_Shp))
            {
                if (PhysicalMapChanged != null)
                    PhysicalMapChanged(this, EventArgs.Empty);
            }
        }

        // Reprojects by writing the destination into the connection string's ProjectionSettings
        // and reconnecting, so OGR delivers transformed coordinates. It returns false when the
        // projection is already equal. It also turns on the missing-projection check, so a later
        // loss of the setting is reported.
        protected virtual bool InternalProjectTo(ShpGeoProjectionArgs e)
        {
            ThrowIfDisconnected();

            if (ProjectionComparer.Instance.Equals(ProjectionSettings, e.Destination))
                return false;

            var oldCsString = m_connectionString;

            var destCs = e.Destination.SemicolonSeparatedString;

            RaiseErrorIfProjectionSettingsMissing = true;

            m_connectionString = ConnectionStringBuilder.ReplaceSetting(m_connectionString,
                                                                        "ProjectionSettings",
                                                                        destCs);

            m_usedConnectionString = m_connectionString;

            ConnectShapefile(this);
            if (OgrLayer == null)
                throw new Exception("447685996: OgrBasePhysicalMap.ProjectTo: No map found.");

            // If the driver ended up with an equivalent but different definition, the arguments
            // take the one actually used.
            if (!e.Destination.IsEquivalentTo((SpatialReference)m_ogrLayer.ProjectionSettings))
            {
                e.SetNewDestination((SpatialReference)m_ogrLayer.ProjectionSettings);
            }

            // Scales by the mean of the average X and Y scale. For example, 2 and 4 multiply
            // ScaleCoordinates by 3.
            ScaleCoordinates *= ((e.AvgScaleX + e.AvgScaleY) / 2f);

            TraceHelper.Assert(ProjectionSettings.IsEquivalentTo(e.Destination));

            return true;
        }
        #endregion

        // Null while no physical map is set.
        string IPhysicalKey.GetPhysicalKey()
        {
            if (PhysicalMap == null)
                return null;

            string physKey = PhysicalKeyHelper.GetPhysicalKey(this);
            return physKey;
        }

        public virtual SpatialReference ProjectionSettings => (SpatialReference) m_ogrLayer?.ProjectionSettings;

        // Cached per cache lifetime. Without projection settings the physical map's uniform factor
        // is used; otherwise the average factor at the centre of the layer extents.
        public double CoordinatesPerMeter
        {
            get
            {
                if (ShpPropertyCache.CoordinatesPerMeter != null)
                    return ShpPropertyCache.CoordinatesPerMeter.Value;

                if (PhysicalMap.ProjectionSettings == null)
                    ShpPropertyCache.CoordinatesPerMeter = PhysicalMap.GetUniformCoordinatesPerMeterFactor();
                else
                    ShpPropertyCache.CoordinatesPerMeter = DistanceCalculation.GetCenterpointCoordinatesPerMeter(m_ogrLayer.GetExtents(), ProjectionSettings).Average;

                return ShpPropertyCache.CoordinatesPerMeter.Value;
            }
        }

        // Only the key column and the name column are searched. Indices outside the table give no
        // column.
        protected virtual bool InternalIncludeInSearch(PropertyDescriptor pd)
        {
            DataColumn keyColumn = KeyColumnIndex < 0 || KeyColumnIndex > m_featureDataTable.Columns.Count ? null : m_featureDataTable.Columns[KeyColumnIndex];

            if (keyColumn != null && pd.Name == keyColumn.ColumnName)
            {
                return true;
            }

            DataColumn textColumn = NameColumnIndex < 0 || NameColumnIndex > m_featureDataTable.Columns.Count ? null : m_featureDataTable.Columns[NameColumnIndex];

            if (textColumn != null && pd.Name == textColumn.ColumnName)
            {
                return true;
            }
            return false;
        }

        bool ILayerSearchHints.IncludeInSearch(PropertyDescriptor pd)
        {
            if (pd == null)
                throw new ArgumentNullException();
            return InternalIncludeInSearch(pd);
        }

        #region IZoomDependentPainter

        // Hook for size scaling. The base does nothing.
        protected virtual void OnScaleSignaturesSizes(float faktor)
        {
        }

        public void ScaleSignaturesSizes(float faktor)
        {
            OnScaleSignaturesSizes(faktor);
        }

        #endregion

        #region IHasScaleDependentStyles

        event EventHandler<ScaleDependentStylesChangedArgs> m_scaleDependentStylesChanged;
        event EventHandler<ScaleDependentStylesChangedArgs> IHasScaleDependentStyles.ScaleDependentStylesChanged
        {
            add { m_scaleDependentStylesChanged += value; }
            remove { m_scaleDependentStylesChanged -= value; }
        }

        // Does nothing when nobody listens.
        protected void RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason reason)
        {
            if (m_scaleDependentStylesChanged != null)
                m_scaleDependentStylesChanged(this, new ScaleDependentStylesChangedArgs(reason));
        }

        bool IHasScaleDependentStyles.HasScaleDependentStyles()
        {
            if (!(StyleGenerator is IHasScaleDependentStyles hsdp))
                return false;

            return hsdp.HasScaleDependentStyles();
        }

        IEnumerable<IScaleDependentStyleDescription> IHasScaleDependentStyles.GetScaleDependentStyleDescriptions()
        {
            if (!(StyleGenerator is IHasScaleDependentStyles hsdp))
                yield break;

            foreach (var sd in hsdp.GetScaleDependentStyleDescriptions())
                yield return sd;
        }

        // Builds a default scale range only when the connection string has both ScaleMin and
        // ScaleMax, for example ScaleMin=1000 and ScaleMax=50000. XmlConvert.ToInt32 throws on
        // values that are not integers.
        IScaleDependentStyle IHasDefaultScaleDependentStyle.GetDefaultScaleDependendStyle()
        {
            if (string.IsNullOrEmpty(m_connectionString))
                return null;

            var strParams = ConnectionStringParser.Parse(m_connectionString);

            if (strParams.TryGetFirstValue("ScaleMin", out var scaleMin, false) &&
                strParams.TryGetFirstValue("ScaleMax", out var scaleMax, false))
            {
                var ez = new DefaultScaleDependentStyle();
                ez.ScaleDenominatorMax = XmlConvert.ToInt32(scaleMax);
                ez.ScaleDenominatorMin = XmlConvert.ToInt32(scaleMin);

                return ez;
            }

            return null;
        }

        // Scale-dependent styles of this layer cannot be reset, so both members report false.
        bool IScaleDependentStylesResetable.CanResetScaleDependentStyles()
        {
            return false;
        }

        bool IScaleDependentStylesResetable.ResetScaleDependentStyles()
        {
            return false;
        }

        #endregion

        #region IZoomDependentPainter Members

        public event EventHandler<VisibilityRequestEventArgs> CurrentVisibilityRequested;

        // Every style counts as visible unless zoom-dependent details are turned on.
        protected bool IsVisibleScaleDependent(IStylingContext displayContext, IStyle s)
        {
            if (!UseZoomdependentDetails)
                return true;
            double dMasstab = displayContext.GetMapScale();

            return s.IsVisibleScaleDependent(dMasstab);
        }
        #endregion

        #region Implementation of ISupportsReleaseTemporaryResources

        // Drops all cached values, lets the index release what it can and disposes replacement
        // bitmaps only if that cache was ever created, so it is not created just to be cleared.
        protected virtual void OnReleaseTemporaryObjects()
        {
            _shpPropertyCache = null;

            (m_evolvingIndex as ISupportsReleaseTemporaryObjects)?.CheckReleaseTemporaryObjects();

            if (bitmapReplacementCache.IsValueCreated)
                bitmapReplacementCache.Value.ClearAndDisposeBitmaps();
        }

        // Releases the layer's own objects first, then the OGR layer's temporary resources.
        public void CheckReleaseTemporaryObjects()
        {
            OnReleaseTemporaryObjects();
            
            if (m_ogrLayer != null)
                m_ogrLayer.FreeTemporaryResources();
        }

        #endregion

        // Returns an empty array rather than null while nothing has been set.
        public IEnumerable<ILogicalLayer> LayersNearby
        {
            get
            {
                if (m_layersNearby == null)
                    return new ILogicalLayer[0];
                return m_layersNearby;
            }
            set
            {
                m_layersNearby = value;
                OnLayersNearbyChanged();
            }
        }

        [DebuggerStepThrough]
        protected virtual void OnLayersNearbyChanged()
        {
        }

        // Finds the first nearby TextLayer on the same physical layer. A null result is not
        // cached, so the search repeats until one is found.
        internal TextLayer GetTextLayer()
        {
            if (ShpPropertyCache.TextLayer != null)
                return ShpPropertyCache.TextLayer;

            ShpPropertyCache.TextLayer = LayersNearby.OfType<TextLayer>().Where(_tl => _tl != null && _tl.PhysicalLayer.Equals(PhysicalLayer)).FirstOrDefault();
            return ShpPropertyCache.TextLayer;
        }

        #region IErrorState Members

        // A missing or closed OGR layer gives a single fatal error and nothing else. An invalid
        // spatial index file gives an error with the file name.
        protected virtual IEnumerable<ErrorStateItem> InternalGetErrors()
        {
            if (OgrLayer is null || !OgrLayer.IsOpen)
            {
                yield return new ErrorStateItem(this,
                                                ErrorSeverity.FatalError,
                                                Resources.ErrorMissingGeodata,
                                                null);

                yield break;
            }


            if (OgrLayer.HasInvalidQix)
            {
                string desc = string.Format(Layer_Resources.FmtInvalidQixFile_Description, OgrLayer.QixFileName);

                yield return new ErrorStateItem(this,
                                                ErrorSeverity.Error,
                                                Layer_Resources.InvalidQixFile_Header,
                                                desc);
            }
        }

        // Asks only for the first error, because the list is produced lazily.
        bool IErrorState.HasErrors()
        {
            return !InternalGetErrors().IsEmpty();
        }

        IEnumerable<ErrorStateItem> IErrorState.GetErrors()
        {
            return InternalGetErrors();
        }
        #endregion

        public IMetric LayoutMetric { get { return GetService(typeof(IMetric)) as IMetric; } }

        IImage IIconProvider.GetIcon(IconProviderArgs args)
        {
            return (StyleGenerator as IIconProvider)?.GetIcon(args);
        }

        IServiceProvider IServiceProviderSite.ServiceProvider
        {
            get { return _sp; }
            set { _sp = value; }
        }

        IServiceProvider _sp;
        public void SetServiceProvider(IServiceProvider serviceProvider)
        {
            ((IServiceProviderSite)this).ServiceProvider = serviceProvider;
        }

        // Answers the dimension, styling capabilities and bitmap cache itself and passes every
        // other request to the site's service provider, or returns null without one.
        protected virtual object InternalGetService(Type serviceType)
        {
            // First see if I provide this service

            if (serviceType == typeof(GeometricDimension))
                return GeometricDimension;

            if (serviceType == typeof(ILayerStylingCapabilitiesProvider))
                return this;

            if (serviceType == typeof(BitmapReplacementCache))
                return bitmapReplacementCache.Value;

            // If not, delegate to my call site
            return ((IServiceProviderSite)this).ServiceProvider?.GetService(serviceType);
        }

        public object GetService(Type serviceType)
        {
            object objService = InternalGetService(serviceType);

            return objService;
        }

        // True when the driver reports random read.
        bool IFeatureAccessPerformance.RandomDataAccessAvailable()
        {
            if (OgrLayer == null)
                return false;

            bool isSlow = m_ogrLayer.Dataset.DriverCapabilities.HasFlag(DriverCapabilities.RandomRead);

            return isSlow;
        }

        // True when the driver reports fast extents.
        bool IFeatureAccessPerformance.KeysAvaialble()
        {
            if (OgrLayer == null)
                return false;

            bool isSlow = m_ogrLayer.Dataset.DriverCapabilities.HasFlag(DriverCapabilities.FastGetExtent);

            return isSlow;
        }

        // Counts nested Begin/EndMatchCalculation calls. Each Begin must be matched by an End,
        // otherwise key lookups keep using the match-calculation mode.
        private int _runningMatchCalculations;

        public bool MatchCalculationRunning => _runningMatchCalculations > 0;

        void IFeatureAccessPerformance.BeginMatchCalculation()
        {
            _runningMatchCalculations++;
        }

        void IFeatureAccessPerformance.EndMatchCalculation()
        {
            _runningMatchCalculations--;
        }

        // Passed on to the physical map when it can initialize columns.
        void IFeatureColumnInitializer.InitializeColumn(DataColumn column)
        {
            (PhysicalMap as IFeatureColumnInitializer)?.InitializeColumn(column);
        }

        IEnumerable<string> IDistanceMatrixFileProvider.GetDistanceMatrixFileNames()
        {
            if (PhysicalMap is IDistanceMatrixFileProvider dmfp)
                return dmfp.GetDistanceMatrixFileNames();

            return Enumerable.Empty<string>();
        }

        #region IModifyLayerElementsRanges

        // None is always offered; FirstLayerElements only when the application setting allows
        // partial ranges.
        IEnumerable<LayerElementsRanges> IModifyLayerElementsRanges.GetSupportedLayerElementsRanges()
        {
            yield return LayerElementsRanges.None;

            if (AllowPartialLayerElementsRange)
                yield return LayerElementsRanges.FirstLayerElements;
        }

        void IModifyLayerElementsRanges.SetLayerElementsRange(LayerElementsRanges layerElementsRanges)
        {
            LayerElementsRange = layerElementsRanges;
        }

        #endregion

        #region IMetricStyleSupport

        bool IMetricStyleSupport.SupportsMetricStyles() => true;

        #endregion

        #region IPlaceableContainer

        PlacementOptions IPlaceableContainer.GetPlacementOptions()
        {
            PlacementOptions res = new PlacementOptions() { AllowMoveOutside = true };
            return res;
        }

        #endregion

        // Reports no styling capabilities, which prevents scaling.
        protected virtual LayerStylingCapabilities InternalGetLayerStylingCapabilities()
        {
            ThrowIfDisposing();
            return 0; //Verhindert Scaling.
        }

        LayerStylingCapabilities ILayerStylingCapabilitiesProvider.GetLayerStylingCapabilities()
        {
            return InternalGetLayerStylingCapabilities();
        }

        // The provider creates a new ShpLogicalLayerContext each time a context is requested.
        static IScriptingContextProvider CreateDefaultContextProvider(ShpLogicalLayer l)
        {
            return new DefaultScriptingContextProvider(l.CreateScriptingContext);
        }

        // Created on first read unless a provider was set.
        public IScriptingContextProvider ScriptingContextProvider
        {
            get
            {
                if (_contextProvider == null)
                    _contextProvider = CreateDefaultContextProvider(this);

                return _contextProvider;
            }
            set
            {
                _contextProvider = value;
            }
        }

        IScriptingContext CreateScriptingContext() => new ShpLogicalLayerContext(this);

        // The key is captured, and the element context is created only when requested.
        IScriptingContextProvider IElementScriptingProvider.GetElementScriptingContextProvider(object key)
        {
            return new DefaultScriptingContextProvider(() => CreateElementScriptingContext(key));
        }

        // Returns null when the key does not resolve to an element. this[key] throws in info mode.
        protected virtual IScriptingContext InternalCreateElementScriptingContext(object key)
        {
            var l = this[key];
            if (l != null)
                return new ShpElementContext(l);

            return null;
        }

        IScriptingContext CreateElementScriptingContext(object key) => InternalCreateElementScriptingContext(key);

        // Uses one sample feature's infos, or none for an empty layer, and the scale of the last
        // draw.
        IScriptingContext CreateRenderScriptingContext()
        {
            FeatureInfos featureInfos = null;

            var fid = GetSomeFID();
            if (!fid.IsEmpty)
                featureInfos = OgrLayer.GetFeatureInfos(fid, RequiredFeatureInfos.None);

            return new ShpLogicalLayerScriptingContext(this, featureInfos, LastScale);
        }

        public IScriptingContextProvider GetRenderScriptingContextProvider()
        {
            return new DefaultScriptingContextProvider(() => CreateRenderScriptingContext());
        }

        // Service provider that answers only IScriptingContextProvider, with a render context
        // provider for the layer. Color-rule commands use it to check expressions.
        class RenderScriptingContextServiceProvider : IServiceProvider
        {
            ShpLogicalLayer _layer;

            public RenderScriptingContextServiceProvider(ShpLogicalLayer layer)
            {
                _layer = layer;
            }

            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(IScriptingContextProvider))
                    return _layer.GetRenderScriptingContextProvider();

                return null;
            }
        }

        public IServiceProvider GetEdtingScriptingContextServiceProvider()
        {
            return new RenderScriptingContextServiceProvider(this);
        }

        // Info mode gets the shared default generator. Otherwise a template generator is built
        // from defaults sampled from the data and the supported style types. A missing OGR layer
        // leaves the generator unchanged, with an assertion.
        internal void InitializeDefaultStyleGenerator()
        {
            if (OpenedInInfoMode)
            {
                StyleGenerator = DefaultStyleGenerator.Instance;
                return;
            }

            var sgd = m_ogrLayer == null ? null : GetStyleGeneratorDefaults();
            if (sgd == null)
            {
                TraceHelper.Assert(false);
                return;
            }

            var supportedTypes = GetSupportedStyleTypes();
            StyleGenerator = TemplateStyleGenerator.FromDefaults(sgd, supportedTypes, GeometricDimension);
        }

        // Every OGR symbol name maps to Circle.
        static WellKnownSymbols ToWellKnownSymbol(string ogrSymbol)
        {
            return WellKnownSymbols.Circle;
        }

        // Maps an OGR style unit to a style unit and a factor for sizes. Pixels and Mm100 keep the
        // value, points multiply by 0.35277 and inches by 0.01388, all in Mm100, and World stays
        // in world units. For example, a 10 point font becomes 3.5277. Unknown units throw
        // NotSupportedException.
        static (Units Units, float unitScale) ToStyleUnit(FeatureStyleUnits featureStyleUnit)
        {
            switch (featureStyleUnit)
            {
                case FeatureStyleUnits.Pixels:
                    return (Units.Mm100, 1f);

                case FeatureStyleUnits.Mm100:
                    return (Units.Mm100, 1f);

                case FeatureStyleUnits.Points:
                    return (Units.Mm100, 0.35277f);

                case FeatureStyleUnits.Inches:
                    return (Units.Mm100, 0.01388f);

                case FeatureStyleUnits.World:
                    return (Units.World, 1f);

                default:
                    throw new NotSupportedException();
            }
        }

        // Random colors are used only for a connected layer that is neither points nor lines.
        private bool ShouldUseRandomColors()
        {
            bool bUseRandomColors = m_ogrLayer != null &&
                                    m_ogrLayer.FeatureType != FeatureType.Point &&
                                    m_ogrLayer.FeatureType != FeatureType.Line;

            return bUseRandomColors;
        }

        // Defaults shared by all paths: a name, the plural entity name as legend entry and point
        // label conflict resolution turned off.
        private StyleGeneratorDefaults GetStyleGeneratorDefaultsCore()
        {
            var res = new StyleGeneratorDefaults();

            res.Name = Layer_Resources.Standarddarstellung;

            res.LegendEntry = GetEntityName(EntityNameArgs.Plural);

            res.DoPointLabelConflictResolution = false;

            return res;
        }

        // Samples a few features for an OGR style of their own; the first non-empty one defines
        // the defaults. Without one, colors come from a name-based lookup or from random or black
        // defaults, and the font size from the extent and feature count. Sampled bounding-box
        // widths size fonts for polygon text layers.
        protected virtual StyleGeneratorDefaults GetStyleGeneratorDefaults()
        {
            if (m_ogrLayer == null)
                return null;

            var res = GetStyleGeneratorDefaultsCore();

            bool bInitialized = false;
            // At most 10 features are sampled, or fewer when the layer is smaller.
            uint nSamples = Math.Min(10u, OgrLayer.GetFeatureCount());
            int nRetrieved = 0;
            var dWidths = new List<double>();

            var fo = new FeatureOperation(FeatureOperation);
            EnsurePrefilledIndex();
            OgrLayer.ForEachCachedFeature(fo);

            if (bInitialized)
                return res;

            // Cached features are used first. Only if too few were seen is the layer read, and
            // pens are skipped in that read.
            if (nRetrieved < nSamples)
                OgrLayer.ForEachFeature(RequiredFeatureInfos.StylesIgnorePens, fo);

            if (bInitialized)
                return res;

            var sp = new FeatureStyleProperties();

            if (OgrLayer != null)
            {
                Color borderColor,
                   fillColor;

                string searchForSymbol = null;
                string fontName = Properties.Settings.Default.DefaultFontFamily;
                Color fontColor;

                string name = OgrLayer.Layername;
                if (string.IsNullOrEmpty(name))
                {
                    name = OgrLayer.Dataset.Filename;
                }

                // A configured color entry for the layer or file name sets colors, symbol search,
                // font color and font. Otherwise the colors are chosen by feature type.
                if (!div.ColorFromName.GetColorFromName(name, out var data))
                {
                    if (ShouldUseRandomColors())
                    {
                        borderColor = LayoutHelper.GetRandomColor(name);
                        fillColor = borderColor;
                    }
                    else
                    {
                        //Rest
                        borderColor = Color.Black;
                        fillColor = Color.Transparent;
                    }

                    fontColor = borderColor;
                }
                else
                {
                    borderColor = data.Farbe;
                    fillColor = data.Füllung;
                    searchForSymbol = data.SearchForGraphic;
                    fontColor = data.Schriftfarbe;
                    fontName = data.Font;
                }

                float fFontSize = 8;
                Units fontUnit = Units.Mm100;

                // With a projection, the size is in world units. For example, 10 000 by 10 000
                // units at 1 unit per metre with 100 features gives 10 000 / (7.5 × 10) = 133.3
                // before MathEx.Glaetten is applied.
                if (OgrLayer.ProjectionSettings != null)
                {
                    var cs = DistanceCalculation.GetCenterpointCoordinatesPerMeter(OgrLayer.GetExtents(), (SpatialReference)OgrLayer.ProjectionSettings);
                    var faktor = cs.Average;

                    var area = Math.Sqrt(OgrLayer.GetExtents().Width * OgrLayer.GetExtents().Height);
                    var metersForWidth = area / faktor;
                    // At least 20 features are assumed, so small layers do not get huge fonts.
                    uint objects = Math.Max(20u, OgrLayer.GetFeatureCount());

                    fFontSize = (float)(metersForWidth / (7.5 * Math.Sqrt(objects)));
                    fFontSize = (float)MathEx.Glaetten((double)fFontSize, 2);

                    fontUnit = Units.World;
                }
                else
                {
                    // Without a projection, the size is in Mm100. For example, 100 features give
                    // 70 / 10 = 7.0 before MathEx.Glaetten.
                    fFontSize = (float)MathEx.Glaetten(70.0 / Math.Sqrt(Math.Max(20u, OgrLayer.GetFeatureCount())), 1);
                    fontUnit = Units.Mm100;
                }

                res.Units = fontUnit;

                res.Fill = new SolidBrush(fillColor);
                res.Stroke.Color = borderColor;
                res.Stroke.Width = 1;

                res.Label = DefaultLabel;

                res.FontColor = fontColor;
                res.Font = new Font(fontName, fFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

                res.SymbolSize = fFontSize;
                res.SymbolColor = fillColor;


                // Polygon text layers size the font from the lower quartile of the sampled widths.
                // For example, 8 sorted widths use the third one, converted to metres and divided
                // by 4. Without samples the width is 1.
                if (this is TextLayerForPolygons && ProjectionSettings != null)
                {
                    res.Units = Units.World;

                    dWidths.Sort();
                    var dMinWidth = dWidths.Count == 0 ? 1 : (float)dWidths[dWidths.Count / 4];

                    var dSizeMeters = dMinWidth / CoordinatesPerMeter;

                    res.Font = FontHelper.GetWithNewSize(res.Font, (float)dSizeMeters / 4, res.Font.Unit);
                }

                if (this is TextLayerForPoints)
                {
                    res.LabelVAlign = StringAlignment.Far;
                }

                // Replaces the placeholder label with the name column when one is set.
                if (res.Label == DefaultLabel && m_nNameColumn >= 0)
                {
                    DataColumn col = FeatureDataTable.Columns[m_nNameColumn];
                    if (col != null)
                    {
                        res.Label = "{" + col.ColumnName + "}";
                    }
                }

                // Splits the symbol search into parts by the path separator. Each part is searched
                // for as part of a file name under the symbol root, including subfolders, and the
                // first file found wins. Any error leaves the symbol unset.
                if (!string.IsNullOrEmpty(searchForSymbol))
                {
                    try
                    {
                        var symboldirs = searchForSymbol.Split(Path.PathSeparator);

                        for (int i = 0; i < symboldirs.Length; i++)
                        {
                            string strSymbolRoot = GarlaRio.CommonPaths.SymbolPath;
                            string[] appfiles = Directory.GetFiles(strSymbolRoot, "*" + symboldirs[i] + "*.*", SearchOption.AllDirectories);
                            if (appfiles.Length > 0)
                            {
                                res.SymbolImageFileName = appfiles[0];
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            TraceHelper.Assert(!string.IsNullOrEmpty(res.Font.Name));

            return res;

            // Features are processed while the counter before the increment is at most nSamples,
            // so 11 when nSamples is 10. The counter carries over from the cached pass to the full
            // pass.
            FeatureOperationResult FeatureOperation(FeatureInfos _featureInfo)
            {
                if (nRetrieved++ > nSamples)
                    return FeatureOperationResult.Break;

                string strLKI = _featureInfo.Style;
                FeatureStyleProperties fs = _featureInfo.StyleProperties;

                // Only the first feature with a non-empty style defines the defaults. Later
                // features add only their widths.
                if (fs?.IsEmpty == false && !bInitialized)
                {
                    var su = ToStyleUnit(fs.Unit);

                    res.Units = su.Units;

                    res.Fill = new SolidBrush(ColorTranslator.FromHtml(fs.BrushForeColor));
                    res.Stroke.Color = ColorTranslator.FromHtml(fs.PenStrokeColor);
                    res.Stroke.Width = (float)fs.StrokeWidth * su.unitScale;

                    res.Label = fs.LabelDefinition;

                    res.Font = new Font(fs.FontName, (float)fs.FontSize * su.unitScale, FontStyle.Regular);
                    res.FontColor = ColorTranslator.FromHtml(fs.FontColor);

                    res.Symbol = ToWellKnownSymbol(fs.Symbol);
                    res.SymbolSize = (float)fs.SymbolSize * su.unitScale;
                    res.SymbolColor = ColorTranslator.FromHtml(fs.SymbolColor);

                    bInitialized = true;
                }

                // Collects every sampled bounding-box width for the polygon text sizing above.
                using (var geom = _featureInfo.CreateGeometry())
                {
                    if (geom != null)
                    {
                        dWidths.Add(geom.GetBoundingBox().Width);
                    }
                }

                return FeatureOperationResult.Next;
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        IStyle IHasStyle.GetStyle()
        {
            TraceHelper.Assert(false, "Diese Funktion kann bei Styles mit zoomabhängigem Inhalt nicht mehr korrekt umgesetzt werden!");
            var res = GetStyles(LastScale, false);
            TraceHelper.Assert(res.Count() < 2, "Das Element verwendet mehr als einen Stil!");

            return res.FirstOrDefault();
        }

        // Set when the style came from an SLD definition of the physical map. Reset uses it to
        // fetch that style again, and it is persisted.
        bool InitializedStyleFromPhysicalMap { get; set; } = false;

        // Replaces the generator with one built from the SLD text, limited to the supported style
        // types.
        public void SetSldStyleDefinition(string sldStyleDefinition)
        {
            StyleGenerator = SldStyleGeneratorFactory.CreateFromSld(sldStyleDefinition, GetSupportedStyleTypes());
            InitializedStyleFromPhysicalMap = true;
            OnStylingChanged();
        }

        // An empty extent gets the shared default. Otherwise the default is sized from the extent
        // and feature count, with 1000 when no layer is open.
        public void CreateDefaultStyleGenerator()
        {
            if (ParentPlacement.IsEmpty)
            {
                StyleGenerator = DefaultStyleGenerator.Instance;
            }
            else
            {
                StyleGenerator = DefaultStyleGenerator.Create(m_ogrLayer.GetExtents(),
                                                              (int)(OgrLayer?.GetFeatureCount() ?? 1000u));
            }

            OnStylingChanged();
        }

        // Builds selector arguments for this layer. Zoom ranges are ignored unless zoom-dependent
        // details are on, and without a given context a layer context at ReferenceScale is used.
        StyleSelectorArgs CreateStyleSelectorArgs(IStyleGeneratorScriptingContext givenScriptingContext = null)
        {
            StyleSelectorArgs args = new StyleSelectorArgs();
            args.StyleTypeFilter = GetSupportedStyleTypes();
            args.IgnoreZoomRange = UseZoomdependentDetails == false;
            args.ServiceProvider = this;
            if (givenScriptingContext != null)
                args.ScriptingContext = givenScriptingContext;
            else
                args.ScriptingContext = new ShpLogicalLayerScriptingContext(this, ReferenceScale);
            return args;
        }

        // May return null when the generator yields nothing.
        protected IStyle GetSomeStyle()
        {
            var strEnum = StyleGenerator.GetStyles(CreateStyleSelectorArgs());
            return strEnum?.FirstOrDefault();
        }

        internal StyleTypes SupportedStyleTypes => GetSupportedStyleTypes();

        // Only generators that support editing raise template events. Attach and Detach must see
        // the same generator, which InternalSetStyleGenerator ensures.
        void AttachStyleGenerator()
        {
            if (StyleGenerator == null)
                return;

            if (StyleGenerator is IEditSupport ies)
            {
                ies.StyleTemplatePropertyChanged += Es_StylesChanged;
                ies.StyleTemplateListChanged += Es_StyleListChanged;
            }
        }

        void DetachStyleGenerator()
        {
            if (StyleGenerator == null)
                return;

            if (StyleGenerator is IEditSupport ies)
            {
                ies.StyleTemplatePropertyChanged -= Es_StylesChanged;
                ies.StyleTemplateListChanged -= Es_StyleListChanged;
            }
        }

        // Detaches from the old generator, swaps and attaches to the new one, so only the current
        // generator's events reach the layer.
        void InternalSetStyleGenerator(IStyleGenerator value)
        {
            DetachStyleGenerator();
            _styleGenerator = value;
            AttachStyleGenerator();
        }

        public IStyleGenerator StyleGenerator
        {
            get => _styleGenerator;

            set
            {
                ThrowIfDisposing();

                SetOldStyleGenerator(StyleGenerator);
                InternalSetStyleGenerator(value);
                OnStylingChanged();
                RaiseStyleGeneratorChanged();
            }
        }

        // A template property edit triggers a redraw, a child property event and a generator
        // change event. Scale properties also raise the scale-dependent styles event.
        void Es_StylesChanged(object sender, StyleTemplatePropertyChangedEventArgs e)
        {
            if (IsDisposing)
                return;

            OnStylingChanged();
            RaiseChildComponentPropertyChanged(e.Target, e.PropertyName, e.OldValue, e.NewValue);
            RaiseStyleGeneratorChanged();
            if (EditPropertyHelper.IsScaleProperty(e.PropertyName))
            {
                RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.MinMaxChanged);
            }
        }

        // When set, the old-generator snapshot is skipped.
        static bool _dbgSkipSetOldStyleGenerator = false;

        // Stores a clone, so later edits to the live generator do not change the recorded old
        // value.
        public void SetOldStyleGenerator(IStyleGenerator oldStyleGenerator)
        {
            if (_dbgSkipSetOldStyleGenerator)
                return;

            _oldStyleGenerator = oldStyleGenerator.CloneIfClonable();
        }

        // Raises only when a snapshot exists, then takes a new snapshot. The next change thus
        // reports the state after this one; for example, two colour edits report the original and
        // then the first edit as old values.
        void RaiseStyleGeneratorChanged()
        {
            if (_oldStyleGenerator != null)
                RaiseComponentPropertyChanged(nameof(StyleGenerator), _oldStyleGenerator, StyleGenerator);
            SetOldStyleGenerator(StyleGenerator);
        }

        // Adding or removing templates redraws, reports the generator change and tells listeners
        // the set of scale-dependent styles changed.
        void Es_StyleListChanged(object sender, EventArgs e)
        {
            if (IsDisposing)
                return;
            var template = sender as IStyleTemplate;

            OnStylingChanged();
            RaiseStyleGeneratorChanged();
            RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.Elements);
        }

        [DebuggerStepThrough]
        protected virtual void OnStylingChanged()
        {
            RaiseInvalidated();
        }

        // Converts a legacy style element into a template generator, using the name column as the
        // label. Conversion errors become status entries under the component's caption, and the
        // result replaces the current generator. Files without the element are left unchanged.
        protected void UpgradeOldStyleLtStyle(LTXmlReaderHelper LTReader, string attribute)
        {
            IStyle legacyStyle = (IStyle)LTReader.Read(attribute, null);

            if (legacyStyle == null)
                return;

            var sgd = GetStyleGeneratorDefaultsCore();
            DataColumn labelColumn = FeatureDataTable?.Columns[m_nNameColumn];
            if (labelColumn != null)
            {
                sgd.Label = "{" + labelColumn.ColumnName + "}";
            }

            // Legacy stroke widths use the StrokeWidthMelraniaScaled mode, and sizes keep the
            // legacy unit.
            sgd.StrokeWidthMelraniaScaled = true;
            sgd.Units = legacyStyle.Unit;

            if (legacyStyle is ICanApplyToStyleGeneratorDefaults ically)
                ically.Apply(sgd, CoordinatesPerMeter);

            var oldStyleGenerator = TemplateStyleGenerator.FromStyle(legacyStyle, CoordinatesPerMeter, sgd);

            foreach (var err in oldStyleGenerator.GetErrors())
            {
                string source = LTReader.GetService<ILTComponent>()?.Caption ?? ToString();
                LTReader.AddStatusInfo(err.Severity.ToXmlStatusInfoType(),
                                       source,
                                       err.Caption + " (" + err.Description + ")");
            }

            StyleGenerator = oldStyleGenerator;
        }

        // Without the pretest interface every scale counts as having styles. The scale is passed
        // only when zoom-dependent details are on; otherwise IgnoreScale is used.
        protected internal bool PretestHasSylesAtZoom(double scale, StyleTypes styleTypes, bool ignoreTransparentStyles)
        {
            if (StyleGenerator is IStyleGeneratorPretest layerStylePretest)
            {
                StyleGeneratorPretestArgs args = new StyleGeneratorPretestArgs();
                args.Scale = UseZoomdependentDetails ? scale : StyleGeneratorPretestArgs.IgnoreScale;
                args.StyleTypeFilter = styleTypes;
                args.IgnoreFullTransparentStyles = ignoreTransparentStyles;
                return layerStylePretest.HasStyles(args);
            }

            return true;
        }

        protected bool PretestHasSylesAtZoom(double scale, bool ignoreTransparentStyles)
        {
            return PretestHasSylesAtZoom(scale, GetSupportedStyleTypes(), ignoreTransparentStyles);
        }

        // Works out a fallback scale from the graphics and coordinates per metre, then lets the
        // helper pick the final scale, possibly by asking CurrentVisibilityRequested listeners.
        protected double GetScale(IGraphics g)
        {
            double massstab = ZoomDependentPainterHelper.GetMassstabFallback(g, CoordinatesPerMeter);

            double scale = ZoomDependentPainterHelper.GetMassstab(this,
                                                                  g,
                                                                  CurrentVisibilityRequested,
                                                                  massstab);
            return scale;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected internal IEnumerable<IStyle> GetStyles(IStylingContext displayContext, FeatureInfos featureInfos)
        {
            double masstab = displayContext.GetMapScale();
            return GetStyles(masstab, featureInfos);
        }

        // Selects styles for one feature at the given scale, with a scripting context built for
        // that feature.
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected internal IEnumerable<IStyle> GetStyles(double masstab, FeatureInfos featureInfos, StyleTypes styleTypes)
        {
            ThrowIfDisposing();

            ShpLogicalLayerScriptingContext scriptingContext = new ShpLogicalLayerScriptingContext(this, featureInfos, masstab);

            return StyleGenerator.GetStyles(CreateStyleSelectorArgs(scriptingContext));
        }

        protected internal IEnumerable<IStyle> GetStyles(IStyleGeneratorScriptingContext scriptingContext)
        {
            ThrowIfDisposing();
            return StyleGenerator.GetStyles(CreateStyleSelectorArgs(scriptingContext));
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected internal IEnumerable<IStyle> GetStyles(double masstab, FeatureInfos featureInfos)
        {
            return GetStyles(masstab,
                             featureInfos,
                             GetSupportedStyleTypes());
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected internal IEnumerable<IStyle> GetStylesIgnoreScale(FeatureInfos featureInfos)
        {
            ShpLogicalLayerScriptingContext scriptingContext = new ShpLogicalLayerScriptingContext(this, featureInfos, LastScale);
            StyleSelectorArgs args = CreateStyleSelectorArgs(scriptingContext);
            args.IgnoreZoomRange = true;
            return StyleGenerator.GetStyles(args);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        protected internal IEnumerable<IStyle> GetStyles(double masstab, bool distinct)
        {
            ThrowIfDisposing();
            ShpLogicalLayerScriptingContext scriptingContext = new ShpLogicalLayerScriptingContext(this, masstab);
            StyleSelectorArgs args = CreateStyleSelectorArgs(scriptingContext);
            args.IgnoreFilters = true;
            args.IgnoreMultiMatchBehaviour = true;
            IEnumerable<IStyle> styles = StyleGenerator.GetStyles(args);
            if (distinct)
                styles = styles.Distinct(StyleByNameEqualityComparer.Instance).ToArray();

            return styles;
        }

        // Two styles are equal when their names are equal.
        class StyleByNameEqualityComparer : IEqualityComparer<IStyle>
        {
            public static StyleByNameEqualityComparer Instance { get; private set; } = new StyleByNameEqualityComparer();

            public bool Equals(IStyle x, IStyle y)
            {
                return x.Name == y.Name;
            }

            public int GetHashCode(IStyle obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        // Ignores fully transparent styles. Generators without the pretest interface count as
        // having styles.
        public bool HasStyles()
        {
            var pa = new StyleGeneratorPretestArgs();
            pa.IgnoreFullTransparentStyles = true;
            pa.StyleTypeFilter = GetSupportedStyleTypes();
            var lsp = StyleGenerator as IStyleGeneratorPretest;
            if (lsp == null)
                return true;
            var bol = lsp.HasStyles(pa);
            return bol;
        }


        // Keys collected for one brush, waiting for ApplyAddedColorRules.
        List<string> _pendingColorRuleKeys;
        Brush _pendingColorRuleBrush;

        // Batches keys that share a brush into one deferred rule. A different brush first applies
        // the pending batch at once, cancelling its deferred run, and then starts a new one. For
        // example, three elements coloured red and then one blue give one red rule for three keys
        // right away, with the blue key still pending.
        internal void EnqueueAddColorRule(string elementKey, Brush fill)
        {
            if (_pendingColorRuleKeys == null)
            {
                _pendingColorRuleKeys = new List<string>();
            }
            else if (!object.Equals(_pendingColorRuleBrush, fill))
            {
                Deferrer.RemoveDeferredAction(ApplyAddedColorRules);
                ApplyAddedColorRules();
                if (_pendingColorRuleKeys == null)
                {
                    _pendingColorRuleKeys = new List<string>();
                }
            }

            _pendingColorRuleBrush = fill;
            _pendingColorRuleKeys.Add(elementKey);
            Deferrer.EnqueueDeferredAction(ApplyAddedColorRules, Deferrer.Priority.VeryHigh);

        }

        // Builds one colorize command for all pending keys and clears the batch before running, so
        // rules added meanwhile start a new batch. It waits synchronously for the command and
        // redraws afterwards. A disabled command ends without changes.
        private void ApplyAddedColorRules()
        {
            if (_pendingColorRuleKeys == null)
                return;

            var cmd = new CommandAddColorizeRule();
            cmd.StyleGenerator = StyleGenerator;
            cmd.ServiceProvider = new ServiceProviderCollection(this, GetEdtingScriptingContextServiceProvider());
            cmd.Brush = _pendingColorRuleBrush;

            cmd.ThrowIfInvalidExpression = false;

            // A single key names the rule after its element, several keys get a generic name.
            if (_pendingColorRuleKeys.Count == 1)
                cmd.RuleName = string.Format(Resources.AddColorRuleForElement, Elements[_pendingColorRuleKeys[0]]);
            else
                cmd.RuleName = Resources.AddColorRuleForElements;

            // Rules match on the key column and its type, so the current key column decides which
            // elements a rule colours.
            cmd.ElementKeyField = FeatureDataTable.Columns[KeyColumnIndex]?.ColumnName;
            cmd.ElementKeyFieldType = KeyType;

            cmd.ElementKeys = _pendingColorRuleKeys.ToArray();
            _pendingColorRuleKeys = null;
            _pendingColorRuleBrush = null;
            cmd.Update(null);

            if (!cmd.Enabled)
                return;

            cmd.ExecuteAsync(null).Wait();

            RaiseInvalidated();
        }

        // Takes the style from a source layer with the same OGR layer name. If there is none and
        // exactly one source exists for a unique destination, that source is used. The generator
        // is cloned by serialization; false is returned when no source fits or its generator
        // cannot be serialized.
        Task<bool> IApplyLayout.ApplyLayoutFromAsync(ApplyLayoutArgs e)
        {
            var p = (from _sll in e.LayoutSource.OfType<ShpLogicalLayer>()
                     where OgrLayer.Layername == _sll.OgrLayer.Layername
                     select _sll).FirstOrDefault();

            if (p == null && e.UniqueDestination && e.LayoutSource.Count() == 1)
            {
                p = e.LayoutSource.OfType<ShpLogicalLayer>().FirstOrDefault();
            }

            if (p == null)
                return Task.FromResult(false);

            var sg = p.StyleGenerator;
            var sgS = sg as IXmlSerializable;
            if (sgS == null)
                return Task.FromResult(false);

            // clone by serialization for better type compatibility (esp. serialization format)
            var clonedStyleGenerator = (IStyleGenerator)SerializationBasedClone.CloneBySerialization(sgS, null);

            StyleGenerator = clonedStyleGenerator;
            return Task.FromResult(true);
        }

        object IApplyLayout.CreateApplyLayoutSettings()
        {
            return new object();
        }

        // Element count last reported by EvolvingIndexChanged, so that an unchanged count raises
        // nothing.
        int _lastElementCount;


        // Arguments for the connecting constructor. Empty holds only nulls and gives an
        // unconnected layer.
        public class InitializationData
        {
            public InitializationData(string connectionString,
                                      IServiceProvider serviceProvider)
            {
                ConnectionString = connectionString;
                ServiceProvider = serviceProvider;
            }

            public string ConnectionString { get; private set; }
            public IServiceProvider ServiceProvider { get; private set; }

            public static InitializationData Empty { get; private set; } =
                new InitializationData(null, null);
        }
    }
}
