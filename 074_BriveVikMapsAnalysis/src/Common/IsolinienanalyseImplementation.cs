/*
 * Produces isoline (reachability) polygons around given centres and caches them for the map layer,
 * either as spherical circles for straight-line mode or as asynchronous requests to an external
 * isoline provider worker for routing mode. GetShape is the central entry point: it builds an
 * IsolineRequest key from the centre, range, range type and transport mode, looks it up in
 * _polygons, starts a calculation on a cache miss, and returns an outline only once that entry is
 * finished. Worker events feed back into the class; finished results are announced through
 * AsynchronInvalidationRequired so listeners can redraw. Changing CalculationMode, RangeType,
 * TransportMode or the range classification cancels pending work and clears the cache. WriteXml
 * and ReadXml persist the settings and, depending on ResultPersistance, the computed outlines,
 * which are reloaded either as final results or as replacements shown until fresh results arrive.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using System.Collections;
using BriveVik.Common.Xml.Special;
using BriveVik.Classify;
using BriveVik.Common.Serialization;
using BriveVik.Drawing;
using BriveVik.GeocoderService.Models.Common;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.Common.Internal;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.Projection;
using BriveVik.Services.GeoJson;
using IsolineSettings = BriveVik.Maps.Analysis.Common.Services.IsolineSettings;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Eine Isolinien-Analyse.
	/// </summary>
    public class IsolinienanalyseImplementation : ShapeOutputAnalysisImplementation, IExternalResourceDependent
    {
        /// <summary>
        /// Modi, wie berechnete Isolinien gespeichert und geladen werden.
        /// </summary>
        public enum ResultPersistanceModes
        {
            /// <summary>
            /// In diesem Modus werden die Ergebnisse gespeichert und beim Laden direkt als berechnete Isolinien übernommen.
            /// </summary>
            Save,
            /// <summary>
            /// In diesem Modus werden die Ergebnisse nicht persistiert.
            /// </summary>
            NoSave,
            /// <summary>
            /// In diesem Modus werden die Ergebnisse gespeichert, beim Laden jedoch nur als Ersatz verwendet,
            /// solange keine neu berechnete Isolinie vorliegt.
            /// </summary>
            SaveAndRenew
        }

        /// <summary>
        /// Bekommt nach Berechnung gefüllt
        /// </summary>
        private Dictionary<IsolineRequest, IsolineSettings> _polygons = null;
        /// <summary>
        /// Dictionary, von dem Werte abhängig von gewissen Bedingungen übernommen werden sollen.
        /// </summary>
        private Dictionary<IsolineRequest, IsolineSettings> _polygonReplacements = null;
        /// <summary>
        /// Projection of the last outline returned by GetShape; WriteXml saves only when it is set,
        /// and reprojects every saved outline into it so a single reference describes all stored
        /// coordinates.
        /// </summary>
        private SpatialReference _lastSpatialReference = null;
        /// <summary>
        /// Used as the request's transport mode in straight-line mode so those cache keys never
        /// match routing keys.
        /// </summary>
        static string TransportModeLuftlinieDummy = "";

	    /// <summary>
	    /// double.MaxValue marks a range classification that is not constant (or not yet known),
	    /// matching the sentinel returned by GetConstantSize.
	    /// </summary>
	    private double _lastConstantSize = double.MaxValue;
		private string _transportModes = "Car";
        /// <summary>
        /// Created on first use by GetHeuristicMaximumSize and then reused for every later size
        /// estimate.
        /// </summary>
        private Lazy<CoordinatePerMeterCached> _cpmCached = new Lazy<CoordinatePerMeterCached>(() => new CoordinatePerMeterCached());
	    CalculationModes _calculationMode;
	    private RangeTypes _rangeType;


        #region ###################################  KONSTRUKTOR  ###################################
        /// <summary>
		/// Initialisiert eine neue Version der IsolinienanalyseImplementation-Klasse.
		/// </summary>
        static IsolinienanalyseImplementation()
        {
            // Runs once per type so the property grid sees the LtPropertySpec attributes declared
            // on this class's properties.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(IsolinienanalyseImplementation));
        }

        /// <summary>
        /// Initialisiert eine neue Version der IsolinienanalyseImplementation-Klasse.
        /// </summary>
        public IsolinienanalyseImplementation()
        {
            // Straight-line mode only makes sense with a distance range, so the default range type
            // is ignored there and Distance is forced.
            if (IsolinienanalyseDefaults.Current.InitialCalculationMode == CalculationModes.Luftlinie)
            {
                CalculationMode = CalculationModes.Luftlinie;
                RangeType = RangeTypes.Distance;
            }
            else
            {
                CalculationMode = CalculationModes.Routen;
                RangeType = IsolinienanalyseDefaults.Current.InitialRangeType;
            }

            // Set last; the property setters cancel pending isolines, which is harmless here
            // because no worker or cache exists yet.
            TransportMode = IsolinienanalyseDefaults.Current.InitialTransportMode;
        }
        #endregion


        /// <summary>
        /// Wraps one isoline as a shape element; the element calls back into this analysis for its
        /// geometry.
        /// </summary>
        public IShapeOutputElement CreateElement(SpatialReference sr, IGeoCoordinate startPoint, double range)
        {
            return new IsolineShape(this, sr, startPoint, range);
        }

        /// <summary>
        /// Resolves the range for one data item from the current classification via GetSize, then
        /// delegates to the overload taking a fixed range.
        /// </summary>
        public IShapeOutputElement CreateElement(SpatialReference sr, IGeoCoordinate startPoint, IDrawObjectDataProvider drawObjectDataProvider)
        {
            var shapeSize = this.GetSize(drawObjectDataProvider);

            return CreateElement(sr, startPoint, shapeSize);
        }

        protected override AnalysisEditor InternalGetEditor()
        {
            var editor = new Editors.IsolinienanalyseImplementationEditor(this);

            return editor;
        }

        /// <summary>
        /// Only the range feature gets an analysis-specific caption; all other features keep the
        /// base caption.
        /// </summary>
        protected override string InternalGetCaption(EditedFeature ef)
		{
            if (ef == EditedFeature.Reichweite)
                return IsolinienanalyseImplementation_Resources.Reichweite;

            return base.InternalGetCaption(ef);
		}

        /// <summary>
        /// Wandelt eine Klassifikation in ihr konstantes Size um, falls sie konstant ist.
        /// </summary>
        /// <param name="k"></param>
        /// <returns></returns>
        public static double GetConstantSize(Klassifizierung k)
        {
            // A classification without data binding always yields its rest class size, so the
            // range is the same for every element.
            if (!k.IsDataBound())
                return k.Restklasse.Symbolsize;

            // A data-bound classification with exactly one class whose size equals the rest class
            // size also behaves as constant; e.g. class size 500 and rest size 500 returns 500,
            // while class size 400 returns double.MaxValue.
            if (k.Klassen.Count == 1 && k.Klassen[0].Symbolsize == k.Restklasse.Symbolsize)
                return k.Restklasse.Symbolsize;

            return double.MaxValue;
        }

        /// <summary>
        /// Re-reads the constant size after loading so that the next classification change compares
        /// against the loaded value instead of the initial sentinel.
        /// </summary>
        private void FetchLastConstantSize()
        {
            var k = GetKlassifizierungByEditedFeature(EditedFeature.Reichweite, EditedFeatureMatchMode.Contained);

            if (k != null)
            {
                _lastConstantSize = GetConstantSize(k);
            }
        }

        /// <summary>
        /// Nach Ändern der Klassifikation anpassen, ob Isolinien neu berechnet werden müssen.
        /// Ggf. noch laufende Berechnungen füher diesen Shape werden dabei storniert.
        /// </summary>
        /// <param name="sender">Die Klassifikation, die geändert wurde.</param>
        protected override void OnSomeKlassifizierungChanged(Klassifizierung sender)
        {
            base.OnSomeKlassifizierungChanged(sender);

            var k = GetKlassifizierungByEditedFeature(EditedFeature.Reichweite, EditedFeatureMatchMode.Contained);

            // Only changes to the range classification affect isolines; fill or other
            // classifications leave the cache untouched.
            if (sender == k)
            {
                var newSize = GetConstantSize(sender);

                // Two non-constant sizes never count as unchanged, because each element's range
                // may have changed; e.g. 1000 to 1000 keeps the cache, MaxValue to MaxValue or
                // 1000 to 1500 clears it.
                var noChangeInConstantSize = (newSize == _lastConstantSize) && newSize != double.MaxValue;

                if (!noChangeInConstantSize)
                {
                    // Cancel all pending requests, because we cant effectivly handle the event in between
                    CancelAllPendingIsolines(true);
                }

                // Stored after the comparison so the next change is measured against this
                // classification state.
                _lastConstantSize = newSize;
            }
        }

        /// <summary>
        /// Default-Farben für die Klassen anwenden.
        /// </summary>
        /// <param name="ef">Klassifizierungstyp.</param>
        /// <param name="k">Die neue Klassifizierung.</param>
        protected override void OnCreatedNewKlassifizierung(EditedFeature ef, Klassifizierung k)
        {
            base.OnCreatedNewKlassifizierung(ef, k);

            // Flags are tested by mask, so one call with a combined feature value can apply both
            // colours and sizes.
            if ((ef & EditedFeature.Fill) == EditedFeature.Fill)
            {
                k.ApplyColors(Color.Black, Color.Black);
            }

            if ((ef & EditedFeature.Reichweite) == EditedFeature.Reichweite)
            {
                var routingMode = this.GetRoutingMode();

                // Defaults depend on the routing mode, so straight-line, fastest and shortest
                // ranges each start with their own value and spread.
                var initialValue = IsolinienanalyseDefaults.Current.GetInitialValue(routingMode);
                var variance = IsolinienanalyseDefaults.Current.GetInitialVariance(routingMode);

                // The smallest class size must stay positive; e.g. value 1000 and variance 400
                // gives sizes 600 to 1400, while variance 1000 reaches 0 and throws.
                if (initialValue - variance <= 0)
                {
                    throw new Exception("Ungültige Defaults für DefaultRadius und VarianzRadiusverlauf");
                }

                k.ApplySizes(initialValue - variance, initialValue + variance);
            }
        }

	    /// <summary>
	    /// Asks the isoline service for the quota text of a provider; any failure is traced and
	    /// reported, and null is returned instead of throwing.
	    /// </summary>
	    internal async Task<string> RetrieveInformalQuotaInfos(string providerName)
	    {
            TraceHelper.Assert(IsolineCalculation.Instance.GetLicenseInfo().LicenseId != null, false);

            try
            {
                var quotaInfo = await IsolineCalculation.Instance.GetQuotaInfo(providerName);

                return quotaInfo;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);

                return null;
            }
        }

        /// <summary>
        /// Every cache key is built through here, in GetShape and when filling from saved data, so
        /// both produce comparable requests.
        /// </summary>
        private IsolineRequest CreateRequest()
        {
            return new IsolineRequest();
        }

        /// <summary>
        /// Gibt die Geometrie für die angegebenen Parameter zurück.
        /// Darf nur innerhalb eines PrepareClosure/FinishClosure-Wrappers aufgerufen werden.
        /// </summary>
        /// <param name="spatialReference">Gibt die Abbildungsvorschrift der gewünschten Projektion an.</param>
        /// <param name="center">Mittelpunkt der Isolinie.</param>
        /// <param name="range">Radius (Metrik entsprechend dieser.RangeType).</param>
        /// <returns>Geometrie der Reichweite oder <c>Null</c>, wenn die Parameter nicht gültig waren oder
        /// die Berechnung noch nicht abgeschlossen ist.</returns>
        internal PolyPolygonF GetShape(SpatialReference spatialReference, IGeoCoordinate center, double range)
        {
            // The cache is created on demand because CancelAllPendingIsolines with clearCache sets
            // it to null.
            if (this._polygons == null)
            {
                this._polygons = new Dictionary<IsolineRequest, IsolineSettings>(new IsolineRequestEqualityComparer());
            }

            if (spatialReference == null)
                return null;

            // Routing ranges outside the configured valid interval for the range type are rejected
            // without a request; straight-line ranges skip this check.
            if (CalculationMode == CalculationModes.Routen)
            {
                if (!IsolinienanalyseDefaults.Current.IsRangeValid(RangeType, range))
                    return null;
            }

            // Fails early when no projection to WGS84 exists for the requested reference, since
            // the request key is built from geographic coordinates.
            var projection = ProjectionCache.Instance.Get(spatialReference, SpatialReference.LatLonWGS84);

            if (projection == null)
                return null;

            if (center == null || !center.IsValid())
                return null;

            var geographicCenter = center.ToPoint(SpatialReference.LatLonWGS84);

            if (geographicCenter.IsEmpty)
                return null;

            var request = this.CreateRequest();

            // Latitude comes from Y and longitude from X of the WGS84 point.
            request.CenterLat = (double)geographicCenter.Y;
            request.CenterLon = (double)geographicCenter.X;

            request.Range = range;
            request.RangeType = RangeType;

            // TransportMode ist für die Luftlinie irrelevant; der Dummy-Wert stellt sicher, dass
            // der Cache für beide Berechnungsarten verschiedene Schlüssel erhält.
            request.TransportMode = TransportMode;

            if (CalculationMode == CalculationModes.Luftlinie)
            {
                request.TransportMode = TransportModeLuftlinieDummy;
            }

            IsolineSettings settings = null;

            // Uses IsolineRequestEqualityComparer, so equal centre, range, range type and
            // transport mode find the same entry and no second request is issued.
            if (!_polygons.TryGetValue(request, out settings))
            {
                // No isoline exists on cache.
                settings = new IsolineSettings();
                // The entry is stored as Calculating before the request is sent, so repeated calls
                // for the same key while waiting neither duplicate the request nor see a result.
                settings.State = CalculationState.Calculating;
                settings.Settings = request;
                _polygons[request] = settings;

                if (CalculationMode == CalculationModes.Luftlinie)
                {
                    // Isolilnie ist in diesem Fall sofort verfügbar, d.h. sie wird sofort hinzugefügt.
                    var points = DistanceCalculation.GetSphericCirclePoints(center.ToPoint(spatialReference), spatialReference, range, 360).ToArray();

                    // The circle is built directly in the requested projection, so
                    // EnsureProjection has nothing to transform for it later.
                    settings.Outline = new PolygonF(points);
                    settings.SpatialReference = spatialReference;
                    settings.State = CalculationState.Finished;
                }
                else
                {
                    // Request isoline calculation from provider.
                    IsolineProviderWorker isoPrv = this.CreateIsolineProvider();

                    if (isoPrv != null)
                    {
                        // The worker receives the same settings object that is stored in the
                        // cache, so the cached entry stays the one tied to the pending request.
                        isoPrv.AddRequest(settings);
                    }
                }

                // While a fresh routing result is pending, a loaded replacement for the same key,
                // if any, takes its place for this call only; the cache still holds the
                // calculating entry.
                if (_polygonReplacements != null && settings.State != CalculationState.Finished)
                {
                    _polygonReplacements.TryGetValue(request, out settings);
                }
            }

            // Covers both a cache miss that found no replacement and a cache hit whose calculation
            // is still running or has failed.
            if (settings == null || (settings.State != CalculationState.Finished && _polygonReplacements != null))
            {
                _polygonReplacements.TryGetValue(request, out settings);
            }

            // Only Finished entries produce geometry; Calculating and Error entries, and missing
            // replacements, return null.
            if (settings != null && settings.State == CalculationState.Finished)
            {
                // Reprojects the cached outline in place when the map projection differs from the
                // one it was stored in, so later calls with the same reference skip the
                // transformation.
                this.EnsureProjection(settings, spatialReference);

                _lastSpatialReference = spatialReference;

                return settings.Outline;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Berechnungsart.
        /// </summary>
        [BriveVik.Common.PropertyGrid.LtPropertySpec(sortOrder: 2), System.ComponentModel.Browsable(false)]
        [LocalizedDisplayName(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.BerechnungsArt))]
        [LocalizedDescription(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.BerechnungsArt_Help))]
        public CalculationModes CalculationMode
        {
            get => this._calculationMode;
            // Changing the mode cancels all pending work and clears the cache before the change is
            // announced, so no result computed under the old mode is returned afterwards.
            set
            {
                if (this._calculationMode == value)
                    return;

                this.CancelAllPendingIsolines(true);

                RaisePropertyChanging("CalculationMode");

                this._calculationMode = value;

                RaisePropertyChanged("CalculationMode");
            }
        }

        /// <summary>
        /// Art der zu klassifizierenden Reichweite.
        /// </summary>
        [BriveVik.Common.PropertyGrid.LtPropertySpec(sortOrder: 11), System.ComponentModel.Browsable(false)]
        [LocalizedDisplayName(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.ReichweitenTyp))]
        [LocalizedDescription(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.ReichweitenTyp_Help))]
        [System.ComponentModel.TypeConverter(typeof(Converters.Transportation.RangeTypeConverter))]
        public RangeTypes RangeType
        {
            get => this._rangeType;
            // The range type is part of the request key; clearing the cache still drops every
            // outline computed for the previous type.
            set
            {
                if (this._rangeType == value)
                    return;

                this.CancelAllPendingIsolines(true);

                RaisePropertyChanging("RangeType");

                this._rangeType = value;

                RaisePropertyChanged("RangeType");
            }
        }

        /// <summary>
        /// Ermittelt anhand der aktulle konfigurierten Parameter den Routingmodus.
        /// </summary>
        /// <returns></returns>
        public RoutingModes GetRoutingMode()
        {
            // Maps settings to a routing mode: straight line gives Linear, routing with a time
            // range gives Fastest, and routing with any other range type gives Shortest.
            if (this.CalculationMode == CalculationModes.Luftlinie)
            {
                return RoutingModes.Linear;
            }
            else
            {
                if (this.RangeType == RangeTypes.Time)
                {
                    return RoutingModes.Fastest;
                }

                return RoutingModes.Shortest;
            }
        }

        /// <summary>
        /// Transportmittel.
        /// </summary>
        [BriveVik.Common.PropertyGrid.LtPropertySpec(sortOrder: 12), System.ComponentModel.Browsable(false)]
        [LocalizedDisplayName(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.TransportmittelTyp))]
        [LocalizedDescription(typeof(IsolinienanalyseImplementation_Resources), nameof(IsolinienanalyseImplementation_Resources.TransportmittelTyp_Help))]
        [System.ComponentModel.TypeConverter(typeof(Converters.Transportation.TransportModeConverter))]
        public string TransportMode
        {
            get => this._transportModes;
            // Same cancel-and-clear sequence as the other calculation properties, since outlines
            // for another transport mode are not reused.
            set
            {
                if (this._transportModes == value)
                    return;

                this.CancelAllPendingIsolines(true);

                RaisePropertyChanging("TransportMode");

                this._transportModes = value;

                RaisePropertyChanged("TransportMode");
            }
        }

        /// <summary>
        /// Stellt sicher, dass die Projektion der Koordinaten noch stimmt.
        /// Ggf. wird diese neu angepasst.
        /// </summary>
        /// <param name="settings"></param>
        private void EnsureProjection(IsolineSettings settings, SpatialReference spatialReference)
        {
            // Does nothing when the entry has no outline or reference yet, or already matches the
            // requested reference.
            if (settings.SpatialReference != null && settings.Outline != null && !object.Equals(settings.SpatialReference, spatialReference))
            {
                var projection = ProjectionCache.Instance.Get(settings.SpatialReference, spatialReference);

                settings.Outline = settings.Outline.Transform(projection);
                settings.SpatialReference = spatialReference;
            }
        }

        /// <summary>
        /// Wird einmalig ausgelöst, wenn ein neuer Isolinien-Worker erzeugt wurde.
        /// </summary>
        internal event WorkerCreatedHandler<IsolineRequest> IsolineProviderWorkerCreated;

        /// <summary>
        /// Modus wie Isolinien gespeichert werden sollen.
        /// </summary>
        public ResultPersistanceModes ResultPersistance { get; set; }

        /// <summary>
        /// Returns the current worker if one exists; otherwise creates and wires up a new one, so
        /// at most one worker is in use at a time.
        /// </summary>
        private IsolineProviderWorker CreateIsolineProvider()
        {
            if (_isoPrv != null)
            {
                return _isoPrv;
            }

            _isoPrv = new IsolineProviderWorker();

            _isoPrv.RunStarted += _isoPrv_RunStarted;
            _isoPrv.ResultsAvailable += _isoPrv_ResultsAvailable;
            _isoPrv.RunFinished += _isoPrv_RunFinished;

            _isoPrv.ActionText = IsolinienanalyseImplementation_Resources.BerechnungDerIsolinien;
            _isoPrv.AllowCancellation = true;

            // Presumably makes a cancelled run report an error event instead of finishing
            // silently.
            _isoPrv.RaiseErrorEventIfCancelled = true;
            

            // The creation event fires only when someone listens, and Initialized ensures it fires
            // at most once for a given worker.
            if (!_isoPrv.Initialized && this.IsolineProviderWorkerCreated != null)
            {
                _isoPrv.Initialized = true;
                var args = new WorkerCreatedArgs<IsolineRequest>(_isoPrv);
                this.IsolineProviderWorkerCreated(this, args);
            }

            return _isoPrv;
        }

        private IsolineProviderWorker _isoPrv = null;

        /// <summary>
        /// Detaches the handlers and drops the reference so the released worker can no longer call
        /// back; the next routing request creates a new worker.
        /// </summary>
        private void UnuseIsolineProvider()
        {
            if (_isoPrv == null)
            {
                // Just to be sure.
                this.AssertNoCalculationsRunning();

                return;
            }

            _isoPrv.RunStarted -= _isoPrv_RunStarted;
            _isoPrv.ResultsAvailable -= _isoPrv_ResultsAvailable;
            _isoPrv.RunFinished -= _isoPrv_RunFinished;

            _isoPrv = null;

            this.AssertNoCalculationsRunning();
        }

        /// <summary>
        /// Stoppt alle noch ausstehenden Berechnungen für Isolinien.
        /// </summary>
        /// <param name="clearCache">Gibt an, ob der eingangsseitige Cache geleert werden soll oder nicht.</param>
        public void CancelAllPendingIsolines(bool clearCache)
        {
            // Cancel all pending requests.
            _isoPrv?.RemoveAllRequests();

            // Resets the worker's cancelled flag after a full clear so later requests are
            // processed again.
            if (clearCache && _isoPrv != null)
            {
                _isoPrv.Cancelled = false;
            }

            if (_polygons != null)
            {
                if (clearCache)
                {
                    // Clear cache.
                    _polygons = null;
                }
                else
                {
                    // Keep polygons that are already available
                    foreach (var pathKey in _polygons.Keys.ToArray())
                    {
                        var calcState = _polygons[pathKey].State;

                        if (calcState != CalculationState.Finished && calcState != CalculationState.Error)
                        {
                            _polygons.Remove(pathKey);
                        }
                    }
                }
            }

            this.AssertNoCalculationsRunning();
        }

        /// <summary>
        /// After cancelling or releasing the worker, no cache entry may still be Calculating;
        /// violations are only traced, not thrown.
        /// </summary>
        private void AssertNoCalculationsRunning()
        {
            if (_polygons == null)
                return;

            var anyRunning = _polygons.Where(_p => _p.Value.State == CalculationState.Calculating).Any();

            TraceHelper.Assert(!anyRunning, false);
        }

        void _isoPrv_RunFinished(object sender, WorkerRunFinishedArgs e)
        {
            // A run that ends with nothing left is complete, so the worker is released; leftover
            // items mean the run stopped early, and only the unfinished entries are dropped.
            if (!e.HasRemainingItems)
            {
                UnuseIsolineProvider();
            }
            else
            {
                // Surely, something went wrong.
                this.CancelAllPendingIsolines(false);
            }
        }

        public event AsynchronInvalidationHandler AsynchronInvalidationRequired;

        void _isoPrv_ResultsAvailable(object sender, WorkerResultsAvailableArgs<IsolineRequest> e)
        {
            // Without subscribers there is nobody to redraw, so the bounds are not even collected.
            if (this.AsynchronInvalidationRequired == null)
                return;

            var changedBounds = new List<IGeoBounds>();

            foreach (var kvp in e.AvailableItems)
            {
                var settings = kvp.Value as IsolineSettings;

                // Entries without an outline have no area to invalidate and are skipped.
                if (settings != null && settings.Outline != null)
                    changedBounds.Add(new GeoBounds(settings.Outline.BoundingBox, settings.SpatialReference));
            }

            // Listeners receive the bounds of all new outlines in one call, each in the spatial
            // reference stored with the outline.
            this.AsynchronInvalidationRequired(this, new AsynchronInvalidationArgs(changedBounds));
        }

        void _isoPrv_RunStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the calculation settings as attributes before the base class content, as ReadXml
        /// reads them in the same order.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            var xmlWriter = new LTXmlWriterHelper(writer);

            xmlWriter.WriteEnumValue<CalculationModes>("CalculationMode", CalculationMode);
            xmlWriter.WriteEnumValue<RangeTypes>("RangeType", RangeType);
            xmlWriter.WriteAttributeString("TransportMode", TransportMode);

            xmlWriter.WriteEnumValue<ResultPersistanceModes>("ResultPersistance", ResultPersistance);

            if (_lastSpatialReference != null)
            {
                xmlWriter.WriteSpatialReference("LastSpatialReference", _lastSpatialReference);
            }

            xmlWriter.WriteBaseClass(base.WriteXml);

            // Results are written only if at least one outline was returned through GetShape,
            // because only then is _lastSpatialReference set. Without it the saved coordinates
            // could not be interpreted on load. Loaded replacements count as results too.
            if (((_polygons != null && !_polygons.IsEmpty()) || (_polygonReplacements != null && !_polygonReplacements.IsEmpty())) && _lastSpatialReference != null && this.ResultPersistance != ResultPersistanceModes.NoSave)
            {
                var serializedPolygons = new SerializableList<SerializedItem>();

                // Only entries with an outline are saved; Calculating and Error entries without
                // geometry are left out.
                foreach (var vals in (_polygons?.Where(_e => _e.Value.Outline != null) ?? Enumerable.Empty<KeyValuePair<IsolineRequest, IsolineSettings>>()).ToArray())
                {
                    // Moves each outline into _lastSpatialReference, so all items match the
                    // reference written as LastSpatialReference above.
                    EnsureProjection(vals.Value, _lastSpatialReference);

                    var item = new SerializedItem(vals.Key, vals.Value);

                    serializedPolygons.Add(item);
                }

                // A loaded outline whose fresh result is not there yet is written as well, so a
                // save before the recalculation keeps it.
                if (_polygonReplacements != null)
                {
                    // Takes a replacement only when no cached entry with an outline exists for its
                    // key, so a fresh result always wins over the loaded one.
                    foreach (var vals in _polygonReplacements.Where(_e => _e.Value.Outline != null && (_polygons == null || !_polygons.ContainsKey(_e.Key) || _polygons[_e.Key].Outline == null)).ToArray())
                    {
                        EnsureProjection(vals.Value, _lastSpatialReference);
                        serializedPolygons.Add(new SerializedItem(vals.Key, vals.Value));
                    }
                }

                var serializer = new XmlSerializableSerializer<SerializableList<SerializedItem>>();
                serializer.FolderType = FolderType.Geometries();
                // A new Guid per save gives the geometry file a distinct name hint.
                serializer.FilenameHint = string.Format("geometries_{0}.xml", Guid.NewGuid());
                serializer.Object = serializedPolygons;


                // The outlines go into a separate geometries file referenced by the PolygonData
                // element, not inline in the analysis XML.
                xmlWriter.Write("PolygonData", serializer, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true});
            }
        }

        /// <summary>
        /// Füllt die übergebene Liste der <see cref="SerializedItem"/>s in ein passendes Dictionary.
        /// </summary>
        /// <param name="fillInto"></param>
        /// <param name="fillFrom"></param>
        /// <param name="spatialReference"></param>
        private void FillPolygonsFromSerializableList(Dictionary<IsolineRequest, IsolineSettings> fillInto, SerializableList<SerializedItem> fillFrom, SpatialReference spatialReference)
        {
            // Keys use the current RangeType and TransportMode rather than per-item values, so
            // ReadXml must set those properties before calling this.
            foreach (var item in fillFrom)
            {
                var request = this.CreateRequest();

                request.CenterLat = item.CenterLat;
                request.CenterLon = item.CenterLon;

                request.Range = item.Range;
                request.RangeType = RangeType;
                request.TransportMode = TransportMode;

                var settings = new IsolineSettings();

                settings.Outline = item.Outline;
                settings.Settings = request;
                settings.SpatialReference = spatialReference;
                // Loaded outlines are treated as finished and assumed to be in the given spatial
                // reference.
                settings.State = CalculationState.Finished;

                fillInto[request] = settings;
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            var xmlReader = new LTXmlReaderHelper(reader);

            // Setting these properties runs their setters, which cancel pending work and clear the
            // cache before any saved outlines are loaded.
            this.CalculationMode = xmlReader.GetEnumValue("CalculationMode", CalculationModes.Routen);
            this.RangeType = xmlReader.GetEnumValue("RangeType", RangeType);
            this.TransportMode = xmlReader.GetAttribute("TransportMode", TransportMode);

            this.ResultPersistance = xmlReader.GetEnumValue("ResultPersistance", ResultPersistance);

            var spatialReference = xmlReader.ReadSpatialReference("LastSpatialReference");

            var serializer = new XmlSerializableSerializer<SerializableList<SerializedItem>>();

            // Registered before the elements are read so the PolygonData element is handed to this
            // serializer during ReadElements.
            xmlReader.AddCustomHandler("PolygonData", serializer);

            xmlReader.ReadElements(base.ReadXml);

            // Data under a Polygons element takes precedence; otherwise the outlines loaded
            // through the PolygonData handler are used.
            var polygons = (SerializableList<SerializedItem>)xmlReader.Read("Polygons");

            if (polygons == null && serializer.Object != null)
            {
                polygons = serializer.Object;
            }

            // Outlines are restored only in routing mode and only with a saved reference;
            // straight-line circles are cheap to rebuild in GetShape.
            if (polygons != null && spatialReference != null && CalculationMode == CalculationModes.Routen)
            {
                switch (ResultPersistance)
                {
                    // In Save mode loaded outlines become regular cache entries and are returned
                    // without any new calculation.
                    case ResultPersistanceModes.Save:
                        {
                            if (this._polygons == null)
                            {
                                this._polygons = new Dictionary<IsolineRequest, IsolineSettings>(new IsolineRequestEqualityComparer());
                            }

                            FillPolygonsFromSerializableList(_polygons, polygons, spatialReference);
                            break;
                        }

                    // NoSave and SaveAndRenew both load into the replacement dictionary, which
                    // GetShape uses only until a fresh routing result is finished.
                    default:
                        {
                            if (this._polygonReplacements == null)
                            {
                                this._polygonReplacements = new Dictionary<IsolineRequest, IsolineSettings>(new IsolineRequestEqualityComparer());
                            }

                            FillPolygonsFromSerializableList(_polygonReplacements, polygons, spatialReference);
                            break;
                        }
                }
            }

            // Runs after the base class has restored the classifications, so the stored size
            // reflects the loaded range classification.
            this.FetchLastConstantSize();
        }

        /// <summary>
        /// Liefert die geschätzte, maximale Geschwindigkeit eines Transportmittels.
        /// </summary>
        /// <param name="transportMode">Das Transportmittel, für das eine Geschwindigkeit gesucht wird.</param>
        /// <returns>Geschwindigkeit in km/h</returns>
        private static float GetEstimatedVelocityKmH(string transportMode)
        {
            // Rough top speeds in km/h: 5 for walking, 20 for cycling, and 150 for any other mode,
            // including unknown names.
            switch (transportMode)
            {
                case "Pedestrian":
                {
                    return 5.0f;
                }

                case "Bicycle":
                {
                    return 20.0f;
                }

                default:
                {
                    return 150.0f;   
                }
            }
        }

        /// <summary>
        /// Schätzt anhand des aktuellen Werts für den Reichweitenparameter, des Routing-Transportationsparameters, des Routing-Reichweitenparameters
        /// sowie der Zielkoordinate die Dimensionen der Reichweite als Fläche ab.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="spatialReference"></param>
        /// <param name="ptRef"></param>
        /// <returns></returns>
        internal SizeF GetHeuristicMaximumSize(double range, SpatialReference spatialReference, PointF ptRef)
        {
            // Converts metres into map units at the reference point, since a metre covers a
            // different number of coordinate units depending on location and projection.
            var cpm = _cpmCached.Value.GetCoordinatePerMeter(spatialReference, ptRef);

            // For distance ranges the range is already in metres; the result is the diameter,
            // twice the range, in map units.
            if (GetRoutingMode() != RoutingModes.Fastest)
            {
                var r = (float)(range * cpm * 2);

                return new SizeF(r, r);
            }
            else
            {
                // Dividing by 3.6 turns km/h into metres per second, so multiplying by the range
                // treats it as seconds; e.g. pedestrian with range 600 gives about 1.39 m/s times
                // 600, roughly 833 m radius.
                var velocity = GetEstimatedVelocityKmH(TransportMode) / 3.6f;

                var r = (float)(range * velocity * cpm * 2);

                return new SizeF(r, r);
            }
        }


        #region Legendensymbol
        protected override IEnumerable<PointF> InternalGetIconSampleOutline(RectangleF bounds)
        {
            if (this.CalculationMode == CalculationModes.Luftlinie)
            {
                // Straight-line mode draws a circle filling 45 percent of the smaller side of the
                // bounds.
                using (var pf = new PolygonF(bounds.Center, (float)(Math.Min(bounds.Width, bounds.Height) * 0.45f), 90))
                {
                    return pf.Points;
                }
            }
            else
            {
                var trackpoints = new List<PointF>();

                var center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
                var osize = Math.Min(bounds.Width / 2, bounds.Height / 2);

                // Nine radius factors give an irregular outline; first and last are both 1, so the
                // ninth point lands back on the first and closes the shape.
                double[] variance = new double[] { 1, 0.6, 1, 0.4, 0.9, 0.4, 0.9, 0.5, 1 };

                for (int i = 0; i <= 8; i++)
                {
                    // Steps of pi/4 give angles from 0 to 2 pi across the nine points; sine for x
                    // and cosine for y place the first point straight along +y from the centre.
                    var angle = ((i * 3.141592653589793238) / 4);
                    double x = center.X + osize * variance[i] * Math.Sin(angle);
                    double y = center.Y + osize * variance[i] * Math.Cos(angle);

                    trackpoints.Add(new PointF((float)x, (float)y));
                }
                return trackpoints;
            }
        }
        #endregion


        #region IExternalResourceDependent Members

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Only routing mode depends on the external isoline REST API; straight-line circles
            // are computed locally and declare no resource.
            if (this.CalculationMode != CalculationModes.Luftlinie)
            {
                yield return new ExternalRestApiResource("Isoline-API");
            }
        }

        #endregion
    }
}
