/*
 * Caches routing results (route line, distance, duration) per start/end/profile request and
 * answers lookups from that cache. A lookup that misses stores a Calculating entry and queues it
 * on a RoutingWorker that is created on demand. Only Finished entries are returned; until then
 * callers get null or NaN. When the worker has results, the host is asked to invalidate their
 * bounds. Changing RouteDetails or LineDisplayMode drops the cache and the queued work. WriteXml
 * and ReadXml persist results: Save mode loads them into the main cache, while other modes load
 * them as fallbacks that are shown while fresh calculations run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Common.Internal.Routing.Services;
using BriveVik.Geometry;
using BriveVik.Common.Serialization;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.Classify;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Services.GeoJson;
using BriveVik.Maps.Services;
using BriveVik.Common.Interfaces;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing
{
    internal class GraphanalyseRoutingSupport : IDisposable, IXmlSerializable, INotifyPropertyChanging, INotifyPropertyChanged, IExternalResourceDependent
    {
        /// <summary>
        /// Main result cache, keyed with RoutingRequestEqualityComparer. It is null until the first
        /// lookup or a Save-mode read, and is set back to null whenever the cache is cleared.
        /// </summary>
        private Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings> _polygons;
        private RouteDetails _routeDetails = RouteDetails.Geometry;
        private SpatialReference _lastSpatialReference;
        /// <summary>
        /// Starts at double.MaxValue and changes only when FetchLastConstantSize finds a matching
        /// classification.
        /// </summary>
        private double _lastConstantSize = double.MaxValue;
        /// <summary>
        /// The single worker for this instance. It is created by CreateRoutingProvider and released
        /// by Unuse.
        /// </summary>
        private RoutingWorker _isoPrv;
        /// <summary>
        /// Results loaded by ReadXml in modes other than Save. CancelAllPendingIsolines never
        /// clears them, so they stay available as fallbacks after cache resets.
        /// </summary>
        private Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings> _polygonReplacements;

        public GraphanalyseRoutingSupport(GraphanalyseImplementation graphanalyseImplementation)
        {
            GraphanalyseImplementation = graphanalyseImplementation;

            // If the implementation or its properties are null, nothing is subscribed and every
            // lookup returns null.
            if (Properties != null)
                Properties.PropertyChanged += GraphanalyseImplementation_PropertyChanged;
        }

        public void Dispose()
        {
            if (Properties != null)
                Properties.PropertyChanged -= GraphanalyseImplementation_PropertyChanged;
            // Clearing the cache first and then detaching the worker means a late worker callback
            // finds no handler and no cache entries.
            CancelAllPendingIsolines(clearCache: true);
            Unuse();
        }

        public GraphanalyseImplementation GraphanalyseImplementation { get; private set; }
        GraphanalyseImplementationProperties Properties => GraphanalyseImplementation?.Properties;

        private BriveVik.GeocoderService.Models.Routing.RouteRequest CreateRequest()
        {
            var routeRequest = new BriveVik.GeocoderService.Models.Routing.RouteRequest();
            return routeRequest;
        }

        public PolyPolylineF GetLine(SpatialReference spatialReference, IGeoCoordinate from, IGeoCoordinate to)
        {
            // Null until the route for this pair is finished, and also for any invalid input.
            return GetRouteSettings(spatialReference, from, to)?.Route;
        }
        public double GetDistance(SpatialReference spatialReference, IGeoCoordinate from, IGeoCoordinate to)
        {
            // NaN stands for "no finished result yet" as well as for invalid input; the same
            // applies to GetDuration.
            double distance = GetRouteSettings(spatialReference, from, to)?.Distance ?? double.NaN;
            return distance;
        }

        public double GetDuration(SpatialReference spatialReference, IGeoCoordinate from, IGeoCoordinate to)
        {
            double duration = GetRouteSettings(spatialReference, from, to)?.Duration ?? double.NaN;
            return duration;
        }

        private RouteSettings GetRouteSettings(SpatialReference spatialReference, IGeoCoordinate from, IGeoCoordinate to)
        {
            if (Properties == null)
                return null;

            // The dictionary is created before the input checks, so a call that fails a check
            // still leaves an empty cache behind.
            if (_polygons == null)
                _polygons = new Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings>(new RoutingRequestEqualityComparer());
            if (spatialReference == null)
                return null;

            var projection = ProjectionCache.Instance.Get(spatialReference, BriveVik.Projection.SpatialReference.LatLonWGS84);

            if (projection == null)
                return null;
            if (from == null || to == null)
                return null;

            // Both endpoints are converted to WGS84, so each request carries longitude in X and
            // latitude in Y, matching how FillPolygonsFromSerializableList rebuilds keys.
            var ptFrom = from.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);
            var ptTo = to.ToPoint(BriveVik.Projection.SpatialReference.LatLonWGS84);

            if (ptFrom.IsEmpty || ptTo.IsEmpty)
                return null;

            var request = CreateRequest();

            request.Start = new Coordinate { Y = ptFrom.Y, X = ptFrom.X };
            request.End = new Coordinate { Y = ptTo.Y, X = ptTo.X };
            // Range type, transport mode and details are all part of the cache key, so changing
            // any of them makes lookups miss and queue new calculations.
            request.Profile = new Profile { RangeType = Properties.RangeType, TransportMode = Properties.TransportMode };
            request.Details = RouteDetails;

            RouteSettings routeSettings = null;
            // On a miss, the entry is stored as Calculating before it is queued, so repeated
            // lookups for the same key hit this entry instead of queuing the request again.
            if (!_polygons.TryGetValue(request, out routeSettings))
            {
                routeSettings = new RouteSettings();
                routeSettings.State = CalculationState.Calculating;
                routeSettings.Settings = request;
                _polygons[request] = routeSettings;
                var rltiworker = CreateRoutingProvider();
                if (rltiworker != null)
                    rltiworker.AddRequest(routeSettings);

                // If replacements exist, routeSettings becomes the replacement for this key, or
                // null when there is none; the new Calculating entry stays in the cache either
                // way.
                if (_polygonReplacements != null)
                    _polygonReplacements.TryGetValue(request, out routeSettings);
            }

            // When a cached entry is not yet Finished, a loaded replacement is used instead. For
            // example, after a SaveAndRenew load, the first lookup queues a fresh calculation and
            // still returns the stored route.
            if (routeSettings == null || (routeSettings.State != CalculationState.Finished && _polygonReplacements != null))
                _polygonReplacements.TryGetValue(request, out routeSettings);

            if (routeSettings != null && routeSettings.State == CalculationState.Finished)
            {
                // The route is reprojected in place into the caller's reference. That reference is
                // remembered so WriteXml can write every result in it.
                EnsureProjection(routeSettings, spatialReference);
                _lastSpatialReference = spatialReference;
                return routeSettings;
            }
            return null;
        }

        private void GraphanalyseImplementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A LineDisplayMode change drops every cached result and every queued request.
            if (e.PropertyName == nameof(GraphanalyseImplementationProperties.LineDisplayMode) || e.PropertyName == nameof(GraphanalyseImplementationProperties.LineDisplayMode) || e.PropertyName == nameof(GraphanalyseImplementationProperties.LineDisplayMode))
            {
                CancelAllPendingIsolines(clearCache: true);
            }
        }

        /// <summary>
		/// The <see cref="RouteDetails"/> enumeration defines whether the route consists of points or a linestring.
		/// </summary>
		public RouteDetails RouteDetails
        {
            get
            {
                return _routeDetails;
            }
            set
            {
                if (_routeDetails == value)
                    return;

                // Details is part of each cache key, so old entries could never match again; the
                // cache is cleared before PropertyChanging is raised.
                CancelAllPendingIsolines(clearCache: true);
                RaisePropertyChanging(nameof(RouteDetails));
                _routeDetails = value;
                RaisePropertyChanged(nameof(RouteDetails));
            }
        }

        private void EnsureProjection(RouteSettings settings, SpatialReference spatialReference)
        {
            // Reprojection happens only when the entry has both a reference and a route, and that
            // reference differs from the target. Afterwards the entry's reference is updated, so a
            // repeat call with the same target does nothing.
            if (settings.SpatialReference != null && settings.Route != null && !Object.Equals(settings.SpatialReference, spatialReference))
            {
                var proj = ProjectionCache.Instance.Get(settings.SpatialReference, spatialReference);
                settings.Route = settings.Route.Transform(proj);
                settings.SpatialReference = spatialReference;
            }
        }

        /// <summary>
        /// Defaults to Save, the enum's first value.
        /// </summary>
        public ResultPersistanceModes ResultPersistance { get; set; }

        private RoutingWorker CreateRoutingProvider()
        {
            // One worker is reused until Unuse sets the field back to null.
            if (_isoPrv != null)
                return _isoPrv;

            _isoPrv = new RoutingWorker();
            _isoPrv.RunStarted += _isoPrv_RunStarted;
            _isoPrv.ResultsAvailable += _isoPrv_ResultsAvailable;
            _isoPrv.RunFinished += _isoPrv_RunFinished;

            _isoPrv.ActionText = GraphanalyseImplementation_Resources.Routenberechnung;
            _isoPrv.AllowCancellation = true;
            _isoPrv.RaiseErrorEventIfCancelled = true;

            // The host's worker-created notification is raised only while the worker's Initialized
            // flag is still false, and that flag is set before raising it.
            if (!_isoPrv.Initialized)
            {
                _isoPrv.Initialized = true;
                GraphanalyseImplementation?.RaiseRoutingWorkerCreated(_isoPrv);
            }

            return _isoPrv;
        }

        private void Unuse()
        {
            // With no worker there are no handlers to detach, so only the consistency check runs.
            if (_isoPrv == null)
            {
                AssertNoCalculationsRunning();
                return;
            }

            _isoPrv.RunStarted -= _isoPrv_RunStarted;
            _isoPrv.ResultsAvailable -= _isoPrv_ResultsAvailable;
            _isoPrv.RunFinished -= _isoPrv_RunFinished;
            // Dropping the reference makes the next cache miss build a new worker and attach fresh
            // handlers.
            _isoPrv = null;

            AssertNoCalculationsRunning();
        }

        /// <summary>
        /// With clearCache, every result is dropped. Without it, Finished and Error entries are
        /// kept, so failed requests are not queued again on the next lookup. If no worker exists,
        /// only the cache is handled.
        /// </summary>
        public void CancelAllPendingIsolines(bool clearCache)
        {
            if (_isoPrv != null)
            {
                // Queued requests are removed from the worker. With clearCache, the worker's
                // Cancelled flag is also reset.
                _isoPrv.RemoveAllRequests();
                if (clearCache)
                    _isoPrv.Cancelled = false;
            }

            if (_polygons != null)
            {
                if (clearCache)
                {
                    _polygons = null;
                }
                else
                {
                    // Keys are copied to an array so that entries can be removed while looping.
                    foreach (var keyval in _polygons.Keys.ToArray())
                    {
                        var state = _polygons[keyval].State;
                        // Every entry that is neither Finished nor Error is removed, so the next
                        // lookup for that key queues it again. Error entries stay, so failed
                        // requests are not retried.
                        if (state != CalculationState.Finished && state != BriveVik.Maps.Analysis.Common.Services.CalculationState.Error)
                            _polygons.Remove(keyval);
                    }
                }
            }

            AssertNoCalculationsRunning();
        }

        private void AssertNoCalculationsRunning()
        {
            if (_polygons == null)
                return;

            bool hasCalculatingItems = _polygons.Where(_p => _p.Value.State == CalculationState.Calculating).Any();
            // After a cancel or release, no entry may still be in the Calculating state.
            TraceHelper.Assert(!hasCalculatingItems, false);
        }

        private void _isoPrv_RunFinished(object sender, WorkerRunFinishedArgs e)
        {

            // When nothing remains, the worker is released. Otherwise, the remaining requests and
            // all unfinished entries are dropped, while Finished and Error entries are kept.
            if (!e.HasRemainingItems)
            {
                Unuse();
            }
            else
            {
                CancelAllPendingIsolines(clearCache: false);
            }

        }

        private void _isoPrv_ResultsAvailable(object sender, WorkerResultsAvailableArgs<BriveVik.GeocoderService.Models.Routing.RouteRequest> e)
        {
            // Each item that carries a route adds its bounding box in that route's own reference.
            // Items without a route add nothing, so the list passed on may be empty.
            var bounds = new List<IGeoBounds>();
            foreach (var itm in e.AvailableItems)
            {
                RouteSettings settings = itm.Value as RouteSettings;

                if (settings != null && settings.Route != null)
                    bounds.Add(new GeoBounds(settings.Route.BoundingBox, settings.SpatialReference));
            }
            GraphanalyseImplementation?.RaiseAsynchronInvalidationRequired(bounds);
        }

        private void _isoPrv_RunStarted(object sender, EventArgs e)
        {
        }


        private void FetchLastConstantSize()
        {
            // Takes the constant size from the isogram classification, if there is one. If not,
            // the previous value stays.
            var klass = GraphanalyseImplementation?.GetKlassifizierungByEditedFeature(EditedFeature.Isogram, EditedFeatureMatchMode.Contained);
            if (klass != null)
                _lastConstantSize = IsolinienanalyseImplementation.GetConstantSize(klass);
        }

        public XmlSchema GetSchema()
        {
            // Returning null is the usual IXmlSerializable convention.
            return null;
        }

        /// <summary>
        /// PolygonData is written only when the cache or the loaded replacements are non-empty, a
        /// last reference is known and the mode is not NoSave.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            // Elements are written in this order: persistence mode, RouteDetails, optional last
            // reference, base class, then optional PolygonData.
            var w = new LTXmlWriterHelper(writer);
            w.WriteEnumValue("ResultPersistance", ResultPersistance);
            w.WriteEnumValue("RouteDetails", RouteDetails);

            if (_lastSpatialReference != null)
                w.WriteSpatialReference("LastSpatialReference", _lastSpatialReference);

            w.WriteBaseClass();

            if (((_polygons != null && !_polygons.IsEmpty()) || (_polygonReplacements != null && !_polygonReplacements.IsEmpty())) && _lastSpatialReference != null && ResultPersistance != ResultPersistanceModes.NoSave)
            {
                var pieces = new SerializableList<SerializedItem>();

                // Entries without a route are skipped. Each written entry is first reprojected in
                // place into _lastSpatialReference, because ReadXml assigns that single reference
                // to every item it loads.
                foreach (var kv in (_polygons?.Where(_e => _e.Value.Route != null) ?? Enumerable.Empty<KeyValuePair<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings>>()).ToArray())
                {
                    // Just to make sure we're saving the correct reference.
                    EnsureProjection(kv.Value, _lastSpatialReference);
                    var serializedItem = new SerializedItem(kv.Key, kv.Value);
                    pieces.Add(serializedItem);
                }

                if (_polygonReplacements != null)
                {
                    // A replacement is written only when the main cache has no routed entry for
                    // the same key, so each key is saved at most once.
                    foreach (var kv in _polygonReplacements.Where(_e => _e.Value.Route != null && (_polygons == null || !_polygons.ContainsKey(_e.Key) || _polygons[_e.Key].Route == null)).ToArray())
                    {
                        EnsureProjection(kv.Value, _lastSpatialReference);
                        pieces.Add(new SerializedItem(kv.Key, kv.Value));
                    }
                }

                var serializer = new XmlSerializableSerializer<SerializableList<SerializedItem>>();
                serializer.FolderType = FolderType.Geometries();
                // A fresh Guid makes the file name hint unique on every write.
                serializer.FilenameHint = string.Format("geometries_{0}.xml", Guid.NewGuid());
                serializer.Object = pieces;

                w.Write("PolygonData", serializer, new LTXmlWriterHelper.WriteOptions { IgnoreTypeError = true, OmitTypeAttribute = true });
            }
        }


        private void FillPolygonsFromSerializableList(Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, BriveVik.Maps.Analysis.Common.Internal.Routing.Services.RouteSettings> fillInto, SerializableList<SerializedItem> fillFrom, SpatialReference spatialReference)
        {
            foreach (var piece in fillFrom)
            {
                // The request is rebuilt through CreateRequest, so its Provider is whatever the
                // new request holds, just as in lookups. Details comes from the current
                // RouteDetails, not from the stored piece.
                var request = CreateRequest();
                request.Start = new Coordinate { Y = piece.FromLat, X = piece.FromLon };
                request.End = new Coordinate { Y = piece.ToLat, X = piece.ToLon };
                request.Profile = new Profile { RangeType = piece.RangeType, TransportMode = piece.TransportMode };
                request.Details = RouteDetails;

                var routeSettings = new RouteSettings();
                routeSettings.Route = piece.Route;
                routeSettings.Duration = piece.Duration;
                routeSettings.Distance = piece.Distance;
                routeSettings.Settings = request;
                routeSettings.SpatialReference = spatialReference;
                // Loaded entries count as Finished at once. A later piece with the same rounded
                // key overwrites an earlier one.
                routeSettings.State = CalculationState.Finished;
                fillInto[request] = routeSettings;
            }
        }


        public void ReadXml(XmlReader reader)
        {

            var r = new LTXmlReaderHelper(reader);
            ResultPersistance = r.GetEnumValue("ResultPersistance", ResultPersistance);
            // RouteDetails is set before any items are filled. A changed value clears the cache,
            // so loaded items survive, and their keys get the new Details.
            RouteDetails = r.GetEnumValue("RouteDetails", RouteDetails);
            var lastSpatialReference = r.ReadSpatialReference("LastSpatialReference");

            var xsr = new XmlSerializableSerializer<SerializableList<SerializedItem>>();
            r.AddCustomHandler("PolygonData", xsr);

            r.ReadElements();
            // An item list under the "Polygons" key is preferred. Only if it is absent is the list
            // from the PolygonData handler used.
            var items = (SerializableList<SerializedItem>)r.Read("Polygons");
            if (items == null && xsr.Object != null)
                items = xsr.Object;

            // Nothing is loaded unless both the item list and the last reference exist.
            if (items != null && lastSpatialReference != null)
            {
                // Save puts loaded results into the main cache, where they are returned directly.
                // Other modes put them into replacements, which are used only while a fresh result
                // is not yet Finished.
                if (ResultPersistance == ResultPersistanceModes.Save)
                {
                    if (_polygons == null)
                        _polygons = new Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings>(new RoutingRequestEqualityComparer());
                    FillPolygonsFromSerializableList(_polygons, items, lastSpatialReference);
                }
                else
                {
                    if (_polygonReplacements == null)
                        _polygonReplacements = new Dictionary<BriveVik.GeocoderService.Models.Routing.RouteRequest, RouteSettings>(new RoutingRequestEqualityComparer());
                    FillPolygonsFromSerializableList(_polygonReplacements, items, lastSpatialReference);
                }
                _lastSpatialReference = lastSpatialReference;
            }

            // Am Ende feststellen, ob wir eine Isolinien- und Kreislinienklassifikation haben, 
            //      aus welcher wir die Constant-Size für spätere Berechnungen fischen können.
            FetchLastConstantSize();
        }

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Reports one dependency: a REST API resource named "Routing-API".
            yield return new BriveVik.Common.Interfaces.ExternalResources.ExternalRestApiResource("Routing-API");
        }


        /// <summary>
        /// <see cref="ResultPersistanceModes.Save"/> means that the application records previous runs and is able to re-use them after a project switch
        /// <see cref="ResultPersistanceModes.NoSave"/> means that the application re-calculates every reference after a project switch
        /// <see cref="ResultPersistanceModes.SaveAndRenew"/> means that the application initially re-uses the cached item but renews the calculation after a recalculation request
        /// </summary>
        public enum ResultPersistanceModes
        {
            Save,
            NoSave,
            SaveAndRenew
        }
    }
}
