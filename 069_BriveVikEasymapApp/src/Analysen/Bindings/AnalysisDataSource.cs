/*
 * Feeds a data source into an analysis, linked by name through BindFrom (data source) and BindTo
 * (analysis). Bind resolves both names, caches the objects and sets the analysis's DataSource.
 * When the source can supply a filtered view and reports filter changes, the binding subscribes
 * and recomputes the DataSource on each change; otherwise it assigns the raw source and clears
 * inactive classes. Bind also forwards the analysis's progress to the document and logs how many
 * inactive classes remain, and UnBind reverses the subscriptions and clears the DataSource.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Analysis;
using BriveVik.Common.Xml;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Bindings;
using BriveVik.Common.Strings;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Services;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Easymap.App.Analysen.Bindings
{
    /// <summary>
    /// Behaves exactly like AnalysisDataSourceBinding; only BindTo is declared with
    /// BindingType.normal instead of forceDeletion.
    /// </summary>
    [BoundPropertyAttribute("BindFrom", BindingType.normal)]
    [BoundPropertyAttribute("BindTo", BindingType.normal)]
    public class AnalysisDataSourceWeakBinding : AnalysisDataSourceBinding
    {
        public AnalysisDataSourceWeakBinding() { }
        public AnalysisDataSourceWeakBinding(EMDocument doc, ILTComponent dataSource, ILTComponent analysis)
            : base(doc, dataSource, analysis)
        {

        }

        public AnalysisDataSourceWeakBinding(EMDocument doc, string dataSourceName, string analysisName)
            : base(doc, dataSourceName, analysisName)
        { }
    }

    [BoundPropertyAttribute("BindFrom", BindingType.normal)]
    [BoundPropertyAttribute("BindTo", BindingType.forceDeletion)]
    public class AnalysisDataSourceBinding : BaseDataBinder
    {
        private ILTComponent _DataSource;
        private Maps.Analysis.Analysis _Analysis;
        /// <summary>
        /// Whether this binding may pass the filtered view; the data source's own UseFilteredView
        /// must be true as well. Stored as the UseFilter XML attribute.
        /// </summary>
        private bool _UseFilteredView = true;

        #region Constructors
        public AnalysisDataSourceBinding()
        {
        }

        public AnalysisDataSourceBinding(EMDocument doc, ILTComponent dataSource, ILTComponent analysis)
            : base(doc)
        {
            if (dataSource == null || analysis == null)
                throw new ArgumentNullException("070620131715: dataSource == null || analysis == null");
            this.BindFrom = dataSource.Name;
            this.BindTo = analysis.Name;
        }

        public AnalysisDataSourceBinding(EMDocument doc, string dataSourceName, string analysisName)
            : base(doc)
        {
            if (string.IsNullOrEmpty(dataSourceName) || string.IsNullOrEmpty(analysisName))
                throw new ArgumentNullException("100620131034: dataSourceName == null || analysisName == null");

            this.BindFrom = dataSourceName;
            this.BindTo = analysisName;
        }
        #endregion //Constructors

        /// <summary>
        /// Unlike the layer bindings, a name that cannot be resolved marks the binding deleted
        /// before throwing, so every later Bind returns at once without retrying.
        /// </summary>
        public override void Bind()
        {
            if (Deleted)
                return;

            if (Document == null)
                throw new InvalidOperationException("070620131716: Document == null");

            if (_DataSource == null)
            {
                ILTComponent ds = Document.FindNamedObject(this.BindFrom);
                if (ds == null)
                {
                    m_deleted = true;
                    throw new ObjectBindingException(this.BindFrom, "AnalysisDataSourceBinding: DataSource");
                }
                _DataSource = ds;
            }

            if (_Analysis == null)
            {
                ILTComponent l = LTComponentHelper.FindComponentByName(Document.AnalysisManager, this.BindTo);
                if (l == null)
                {
                    m_deleted = true;
                    throw new ObjectBindingException(this.BindTo, "AnalysisDataSourceBinding: Analysis");
                }
                _Analysis = (Maps.Analysis.Analysis)l;
            }

            // Both interfaces are required: IFilteredViewSource supplies the view,
            // IFilteredViewSourceChanged the change event and the source's own flag. The direct
            // handler call sets the initial DataSource, which the event alone would only do once
            // the filter first changes.
            if (_DataSource is IFilteredViewSource &&
                _DataSource is IFilteredViewSourceChanged)
            {
                IFilteredViewSourceChanged flv = (IFilteredViewSourceChanged)_DataSource;
                flv.FilteredViewChanged += new EventHandler(flv_FilteredViewChanged);
                flv_FilteredViewChanged(_DataSource, EventArgs.Empty); // Setzt den _Analysis->DataSource
            }
            else
            {
                _Analysis.DataSource = _DataSource;
                ClearInaktiveKlassen();    // ab hier keine Filterbeachtung, da hier IFilteredViewSource oder IFilteredViewSourceChanged nicht implementiert werden
            }

            ConnectProgress();
            InaktiveKlassenTelemetry();
        }

        /// <summary>
        /// Uses the filtered view only when both the source's and this binding's UseFilteredView
        /// are true, otherwise the unfiltered source. Returns without change when no source is
        /// cached or it does not report filter changes, e.g. before Bind or after UnBind.
        /// </summary>
        private void flv_FilteredViewChanged(object sender, EventArgs e)
        {
            IFilteredViewSourceChanged flv = _DataSource as IFilteredViewSourceChanged;
            if (flv == null)
                return;

            _Analysis.DataSource = flv.UseFilteredView && this.UseFilteredView ?
                ((IFilteredViewSource)_DataSource).GetFilteredView() : _DataSource;
        }

        /// <summary>
        /// Progress is disconnected first because DisconnectProgress reaches the analysis through
        /// _Analysis, which is cleared below. The handler removal matches the one added in Bind,
        /// since delegates for the same method and instance compare equal.
        /// </summary>
        public override void UnBind()
        {
            this.DisconnectProgress();

            if (_DataSource is IFilteredViewSource &&
                _DataSource is IFilteredViewSourceChanged)
            {
                IFilteredViewSourceChanged flv = (IFilteredViewSourceChanged)_DataSource;
                flv.FilteredViewChanged -= new EventHandler(flv_FilteredViewChanged);
            }

            if (_Analysis != null)
                _Analysis.DataSource = null;

            _Analysis = null;
            _DataSource = null;
        }

        public bool UseFilteredView
        {
            get { return _UseFilteredView; }
            // A changed value re-evaluates the DataSource at once while bound; before Bind the
            // handler returns because _DataSource is null.
            set
            {
                if (_UseFilteredView == value)
                    return;

                _UseFilteredView = value;
                flv_FilteredViewChanged(_DataSource, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Assigns the field directly rather than through the property, so loading never touches an
        /// analysis; the current value is the default when the attribute is absent. Child elements
        /// are then read by the base class.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper reader2 = new LTXmlReaderHelper(reader);

            _UseFilteredView = reader2.GetAttribute("UseFilter", UseFilteredView);
            reader2.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper writer2 = new LTXmlWriterHelper(writer);
            writer2.WriteAttributeString("UseFilter", UseFilteredView);
            writer2.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Resolved by name on every read rather than taken from the cached field. Setting it only
        /// changes BindFrom; an already cached object stays in use until UnBind.
        /// </summary>
        public ILTComponent DataSource
        {
            get
            {
                return Document.FindNamedObject(this.BindFrom);
            }
            set
            {
                if (value == null)
                    BindFrom = null;
                else
                    BindFrom = value.Name;
            }
        }

        /// <summary>
        /// Same pattern as DataSource for BindTo; the getter searches the document's named objects
        /// and yields null when the object found is not an Analysis.
        /// </summary>
        public Maps.Analysis.Analysis Analyse
        {
            get
            {
                return Document.FindNamedObject(this.BindTo) as Maps.Analysis.Analysis;
            }
            set
            {
                if (value == null)
                    BindTo = null;
                else
                    BindTo = value.Name;
            }
        }

        /// <summary>
        /// Routes the analysis's progress events to the document; analyses that do not report
        /// progress are skipped.
        /// </summary>
        void ConnectProgress()
        {
            var ipr = _Analysis as Common.Interfaces.IProgressReporter;
            if (ipr != null && Document != null)
                ipr.ProgressChanged += new Common.Interfaces.ProgressEventHandler(Document.SomeProgressChanged);
        }

        void DisconnectProgress()
        {
            var ipr = _Analysis as Common.Interfaces.IProgressReporter;
            if (ipr != null && Document != null)
                ipr.ProgressChanged -= new Common.Interfaces.ProgressEventHandler(Document.SomeProgressChanged);
        }

        void ClearInaktiveKlassen()
        {
            if (_Analysis != null)
                KlassifizierteAnalyseImplementationHelper.ClearInaktiveKlassen(_Analysis);
        }

        /// <summary>
        /// Logs a telemetry action only when at least one inactive class exists; any exception from
        /// counting or logging is swallowed so it cannot make Bind fail.
        /// </summary>
        void InaktiveKlassenTelemetry()
        {
            if (_Analysis != null)
            {
                try
                {
                    int cnt = KlassifizierteAnalyseImplementationHelper.InaktiveKlassenCount(_Analysis);
                    if (cnt > 0)
                        Services.Telemetry.LogAction("InaktiveKlassen", null, new Dictionary<string, double>
                        {
                            { "InaktiveKlassen", cnt }
                        });
                }
                catch { /* come what may */}
            }
        }

        public override void Dispose()
        {
            _DataSource = null;
            _Analysis = null;

            base.Dispose();
        }
    }
}
