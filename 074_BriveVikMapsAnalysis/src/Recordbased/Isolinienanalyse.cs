/*
 * Runs a record-based analysis whose shapes come from an isoline implementation object. The
 * implementation is built in CreateImplementation and is given this analysis as its service
 * provider. The analysis listens to its invalidation, worker-creation and property-change events,
 * and Dispose detaches those handlers. Each time the implementation creates an isoline worker, the
 * analysis moves its progress, run-start, error and result handlers onto that worker. Worker
 * errors become one stored message that InternalGetErrors reports as fatal. A stored cancellation
 * error is dropped once a cancel can no longer apply: the worker reports it is not cancelled, or
 * the calculation mode is Luftlinie.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.Maps.Analysis.Common.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Services;
using BriveVik.Services.Web;
using BriveVik.Maps.Analysis.Recordbased.Datenschnittstellen;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Recordbased.Editors;
using AsynchronInvalidationArgs = BriveVik.Maps.Analysis.Common.AsynchronInvalidationArgs;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Maps.Analysis.Layers;

namespace BriveVik.Maps.Analysis.Recordbased
{
    public class Isolinienanalyse : BaseRecordbasedShapeOutputAnalysis, IsolinienanalyseRoutingSupport
    {
        static Isolinienanalyse()
        {
            // Registers the type once with the property-spec description provider, before any
            // instance's properties are described.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Isolinienanalyse));
        }

        public Isolinienanalyse()
        {
        }

        /// <summary>
        /// The worker whose events this analysis currently handles. It is null until the
        /// implementation first raises IsolineProviderWorkerCreated, and is replaced on each later
        /// raise.
        /// </summary>
        private BasicWorker<IsolineRequest> _attachedIsolineProviderWorker;
        public override void Dispose()
        {
            if (_attachedIsolineProviderWorker != null)
            {
                _attachedIsolineProviderWorker.ProgressChanged -= Impl_IsolineProviderWorkerProgressChanged;
            }

            // Unhooks the handlers added in CreateImplementation and clears the implementation's
            // service provider, so it no longer resolves services through this analysis after
            // disposal.
            if (IsolinienanalyseImplementation != null)
            {
                IsolinienanalyseImplementation.AsynchronInvalidationRequired -= Impl_AsynchronInvalidationRequired;
                IsolinienanalyseImplementation.IsolineProviderWorkerCreated -= Impl_IsolineProviderWorkerCreated;
                IsolinienanalyseImplementation.PropertyChanged -= IsolinienanalyseImplementation_PropertyChanged;
                IsolinienanalyseImplementation.SetServiceProvider(null);
            }

            base.Dispose();
        }

        protected override ShapeOutputAnalysisImplementation CreateImplementation()
        {
            // Keeps the instance in a typed property as well as returning it, so the event
            // handlers and overrides below can reach isoline-specific members.
            IsolinienanalyseImplementation = new IsolinienanalyseImplementation();
            IsolinienanalyseImplementation.AsynchronInvalidationRequired += Impl_AsynchronInvalidationRequired;
            IsolinienanalyseImplementation.IsolineProviderWorkerCreated += Impl_IsolineProviderWorkerCreated;
            IsolinienanalyseImplementation.PropertyChanged += IsolinienanalyseImplementation_PropertyChanged;
            // With this analysis as service provider, the implementation resolves services through
            // InternalGetService, including IsolinienanalyseRoutingSupport.
            IsolinienanalyseImplementation.SetServiceProvider(this);
            return IsolinienanalyseImplementation;
        }

        private IsolinienanalyseImplementation IsolinienanalyseImplementation { get; set; }

        public override string TypeDescription => RecordbasedAnalysis_Resources.Erreichbarkeit;

        protected override string GetXamlImageContent()
        {
            return Analysenicons_Resources.ErreichbarkeitszonenXaml;
        }
        protected override AnalysisEditor InternalGetEditor()
        {
            return new IsolinienanalyseEditor(this);
        }

        protected override void OnFinalTableChanged()
        {
            base.OnFinalTableChanged();
            if (_attachedIsolineProviderWorker != null)
            {
                // New table data can change whether retrieval should run, so the worker's Enabled
                // flag is evaluated again.
                _attachedIsolineProviderWorker.Enabled = EnableRetrieveIsolines();
            }

            // Pending isoline requests belong to the old table, so they are cancelled; the stored
            // error is cleared for the same reason. The null check covers the case where no
            // implementation has been created yet.
            IsolinienanalyseImplementation?.CancelAllPendingIsolines(false);
            ResetCurrentImplementationError();
        }

        /// <inheritdoc />
        protected override object InternalGetService(Type serviceType)
        {
            // Requests for the routing-support service are answered with this analysis, whose
            // EnableRoutingSupport forwards to EnableRetrieveIsolines; every other type goes to
            // the base lookup.
            if (serviceType == typeof(IsolinienanalyseRoutingSupport))
            {
                return this;
            }

            return base.InternalGetService(serviceType);
        }

        public override RectangleF DrawObject(PointAnalysisPaintArgs papa)
        {
            TraceHelper.Assert(false, "Wird DrawObject in diesem Szenario verwendet ?", false);

            IShapeOutputAnalysis sh = this;
            // Gets the element for the object index in the map's projection and returns an empty
            // rectangle when there is none. With null Graphics, only the bounds are measured and
            // nothing is drawn.
            IShapeOutputElement el = sh.GetShapeOutputElement(papa.ObjectIndex, Map?.ProjectionSettings);
            if (el == null)
                return RectangleF.Empty;

            RectangleF bounds = el.GetBounds();
            if (papa.Graphics == null)
                return bounds;

            IShapeOutputDisplaySettings sets =
                sh.GetDisplaySettings(new VirtualGeoElementPaintArgs(papa.ObjectIndex, papa.Graphics, papa.DrawAspects));
            if (sets == null)
                return RectangleF.Empty;
            el.Draw(papa.Graphics, sets);

            return bounds;
        }

        /// <summary>
        /// Defaults to true. It is read when a worker is attached, at every run start, after a
        /// final-table change, and through routing support.
        /// </summary>
        protected virtual bool EnableRetrieveIsolines()
        {
            return true;
        }

        bool IsolinienanalyseRoutingSupport.EnableRoutingSupport()
        {
            return EnableRetrieveIsolines();
        }

        private void Impl_IsolineProviderWorkerCreated(object settings,
            WorkerCreatedArgs<IsolineRequest> e)
        {
            // Moves all four handlers off the previous worker so that only one worker reports into
            // this analysis. Replacing a worker also clears the stored error.
            if (_attachedIsolineProviderWorker != null)
            {
                _attachedIsolineProviderWorker.ProgressChanged -= Impl_IsolineProviderWorkerProgressChanged;
                _attachedIsolineProviderWorker.RunStarted -= Impl_RunStarted;
                _attachedIsolineProviderWorker.ErrorOccured -= Impl_ErrorOccured;
                _attachedIsolineProviderWorker.ResultsAvailable -= Impl_ResultsAvailable;
                ResetCurrentImplementationError();
            }
            _attachedIsolineProviderWorker = e.WorkerInstance;
            _attachedIsolineProviderWorker.ProgressChanged += Impl_IsolineProviderWorkerProgressChanged;
            _attachedIsolineProviderWorker.RunStarted += Impl_RunStarted;
            _attachedIsolineProviderWorker.ErrorOccured += Impl_ErrorOccured;
            _attachedIsolineProviderWorker.ResultsAvailable += Impl_ResultsAvailable;
            _attachedIsolineProviderWorker.Enabled = EnableRetrieveIsolines();
            // The stored error is checked against the new worker's Cancelled state. If the worker
            // was just replaced, the error was already cleared and the check returns at once.
            CheckExistingCancellationError();
        }

        private void Impl_RunStarted(object sender, EventArgs e)
        {
            if (_attachedIsolineProviderWorker != null)
            {
                // Enabled is evaluated again at each run start, so an override of
                // EnableRetrieveIsolines takes effect without a new worker.
                _attachedIsolineProviderWorker.Enabled = EnableRetrieveIsolines();
            }
        }

        protected virtual void OnNewResultsAvailable()
        {
            // nur von Hilfeseiten benötigt.
        }

        private void Impl_ResultsAvailable(object sender, WorkerResultsAvailableArgs<IsolineRequest> e)
        {
            // Empty result batches and batches arriving after disposal are ignored; only non-empty
            // batches reach OnNewResultsAvailable.
            if (e.AvailableItems.Count == 0)
                return;
            if (IsDisposed)
                return;
            OnNewResultsAvailable();
        }

        private void IsolinienanalyseImplementation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a CalculationMode change can affect the stored cancellation error. Switching to
            // Luftlinie makes a cancel impossible, so the check clears the error.
            if (e.PropertyName == nameof(IsolinienanalyseImplementation.CalculationMode))
            {
                CheckExistingCancellationError();
            }
        }

        protected virtual void RaiseProgressChanged(ProgressEventArgs args, bool isBackgroundProgress)
        {
            // The isBackgroundProgress flag is not used here. Progress is forwarded to the
            // IProgressReporterEx found through GetService and is dropped when no reporter is
            // available.
            IProgressReporterEx reporter = GetService(typeof(IProgressReporterEx)) as IProgressReporterEx;
            reporter?.RaiseProgressChanged(args);
        }

        public void Impl_IsolineProviderWorkerProgressChanged(object sender, ProgressEventArgs args)
        {
            RaiseProgressChanged(args, true);
        }

        private void Impl_AsynchronInvalidationRequired(object settings,
            AsynchronInvalidationArgs e)
        {
            // Without a layer, or a GeographicArea above it, there are no projection settings for
            // turning the zones into rectangles, so nothing is invalidated and no change is
            // raised.
            if (AnalyseLayer == null)
                return;

            GeographicArea ga = AnalyseLayer.FindTypedParent<GeographicArea>();
            if (ga == null)
                return;
            foreach (IGeoBounds bounds in e.InvalidationZones)
            {
                // Invalidates each zone separately; one visual DataChanged notification follows
                // for the whole batch.
                AnalyseLayer.Invalidate(bounds.ToRectangle(ga.ProjectionSettings));
            }

            RaiseChanged(AnalysisChangeType.DataChanged, ChangeCategory.Visual);
        }

        protected override IShapeOutputElement InternalCreateShape(int n, SpatialReference spatialReference)
        {
            // The record's position and a data provider bound to record n and the Univariat
            // setting are handed to the implementation, which builds the element.
            IGeoCoordinate gPosition = ObjectPosition(n);
            DrawObjectDataProvider provider = new DrawObjectDataProvider(this, n, IsolinienanalyseImplementation.Univariat);
            return IsolinienanalyseImplementation.CreateElement(spatialReference, gPosition, provider);
        }

        protected override Brush GetFill()
        {
            return IsolinienanalyseImplementation.UniformFill;
        }

        protected override float GetBorderWidth(IGraphics g)
        {
            return IsolinienanalyseImplementation.GetWorldLineWidth(g);
        }

        /// <inheritdoc />
        protected override IEnumerable<ErrorStateItem> InternalGetErrors(bool ready)
        {
            // The stored worker error comes first, as a Fatal item under the analysis caption,
            // followed by the base errors. The iterator is lazy, so it reports _currentError as it
            // stands at enumeration time.
            if (_currentError != null)
            {
                yield return new ErrorStateItem(this, ErrorSeverity.Fatal, this.Caption, _currentError);
            }
            foreach (ErrorStateItem errorStateItem in base.InternalGetErrors(ready))
            {
                yield return errorStateItem;
            }
        }

        /// <summary>
        /// Message from the last worker error, or null if there is none.
        /// </summary>
        private string _currentError;
        /// <summary>
        /// True when the stored error came from an OperationCanceledException.
        /// </summary>
        private bool _isCancellationError;

        /// <remarks>
        /// Wenn in der editsession die Einstellungen im Reiter Einstellungen so verändert wurden, dass ein Abbruch mit Exception nicht mehr gelten kann, dann wird dieser Fehler hier geleert.
        /// </remarks>
        private void ResetCurrentImplementationError()
        {
            _currentError = null;
            _isCancellationError = false;
        }

        /// <remarks>
        /// Der Error wird in der editsession rausgeschrieben, weshalb es logisch wäre, das hier auszufiltern.
        /// </remarks>
        private void CheckExistingCancellationError()
        {
            // Only a stored, non-empty cancellation error is considered. It is cleared once the
            // attached worker reports that it is not cancelled or the mode is Luftlinie.
            if (!_isCancellationError)
                return;
            if (string.IsNullOrEmpty(_currentError))
                return;

            // Cancelled != false is true when the worker reports cancelled or when no worker is
            // attached. Example: worker attached with Cancelled false gives false, so the error is
            // cleared. A missing implementation counts as Luftlinie, which also clears it.
            bool cancelErrorIsPossible = _attachedIsolineProviderWorker?.Cancelled != false;
            cancelErrorIsPossible &= (IsolinienanalyseImplementation?.CalculationMode ?? CalculationModes.Luftlinie) !=
                                     CalculationModes.Luftlinie;
            if (!cancelErrorIsPossible)
            {
                ResetCurrentImplementationError();
            }
        }

        protected virtual string GetDetailIsolineErrorMessage(Exception ex, string defaultMessage)
        {
            // For an HttpClientResponseException, the message is built with the response body. For
            // any other exception, the worker's message is kept, even if it is null.
            HttpClientResponseException specificError = ex as HttpClientResponseException;
            if (specificError != null)
            {
                return specificError.GetWithErrorInBody();
            }

            return defaultMessage;
        }

        /// <remarks>
        /// Muss beim Thread vom Analysis Aufrufer geprüft werden.
        /// </remarks>
        private void Impl_ErrorOccured(object sender, ErrorEventArgs e)
        {
            // Cleared first, so an error event without an exception just removes the previous
            // message.
            _currentError = null;
            if (e.Exception != null)
            {
                var aworker = sender as BasicWorker<IsolineRequest>;
                TraceHelper.Assert(aworker != null, false);
                string msgWorker = aworker?.GetDetailErrorMessage(e);
                string msg = GetDetailIsolineErrorMessage(e.Exception, msgWorker);
                if (msg != null)
                {
                    // The detail goes in parentheses after the resource text. If there is no
                    // detail, _currentError stays null: InternalGetErrors reports nothing, but the
                    // exception is still traced.
                    _currentError = RecordbasedAnalysis_Resources.Err_Isoline_Worker + " (" + msg + ")";
                }

                _isCancellationError = e.Exception is OperationCanceledException;
                // Once recorded, the event is marked handled so the worker's own error processing
                // treats it as having no further effect.
                e.ErrorProcessing = ErrorProcessingOptions.Handled_KeineAuswirkungen;
                if (msg != null)
                {
                    TraceHelper.TraceError(msg, e.Exception, true);
                }
                else
                {
                    TraceHelper.TraceError(e.Exception, true);
                }
            }
        }
    }
}
