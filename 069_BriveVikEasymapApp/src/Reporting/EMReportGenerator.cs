/*
 * Runs a report page by page for an EMDocument and keeps a report selected with its current page
 * between calls. EMReportGenerator wraps the base iteration controller once per report in an
 * EMGeneralReportController and forwards its progress to the document. Between OnStart and OnEnd
 * it can freeze the document's UI and holds a scripting context on the inner controller. It builds
 * page arguments from a controller-to-report map that is rebuilt lazily on each start.
 * PermanentReportState owns one started generator at a time, holds at most one fetched page, and
 * translates between page indexes and page tags.
 */
namespace BriveVik.Easymap.App.Reporting
{
    using System;
    using System.Collections.Generic;

    using BriveVik.Common.ComponentModel;
    using BriveVik.Common.Logging;
    using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Factories;
    using BriveVik.Easymap.App.Reporting.IterationController;
    using BriveVik.Easymap.App.Scripting.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

    using wc = BriveVik.WindowlessComponents;
    using Paper = BriveVik.WindowlessComponents.Special.Predefined.Paper;

    public class EMReportGenerator : ReportGenerator, IEMDocumentProperty
    {
        #region Fields

        /// <summary>
        /// Must be set before Start when ShouldFreezeUI is true, because OnStart and OnEnd raise
        /// the freeze events on it without a null check.
        /// </summary>
        protected EMDocument m_Document = null;
        /// <summary>
        /// Created in OnStart and handed back to RaiseEndFreezeUI in OnEnd, so the document
        /// receives the same object to begin and to end one freeze.
        /// </summary>
        private FreezeUIContext m_freezeUiContext = null;
        /// <summary>
        /// Wrapper around the base controller, built on the first GetController call and cached
        /// until the report changes.
        /// </summary>
        private EMGeneralReportController m_emControllerWrapper = null;
        #endregion Fields

        #region Constructors

        public EMReportGenerator()
            : base()
        {
        }

        #endregion Constructors

        #region Properties

        public bool ShouldFreezeUI { get; set; } = true;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Subscribers are dropped before base disposal runs, and the document reference is
        /// released last.
        /// </summary>
        public override void Dispose()
        {
            this.ControllerWrapperCreated = null;

            base.Dispose();

            this.Document = null;
        }

        #endregion Methods

        #region Properties

        public EMDocument Document
        {
            get
            {
                return this.m_Document;
            }
            set
            {
                this.m_Document = value;
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Order matters: the UI is frozen first, the page map is marked stale, progress forwarding
        /// is hooked up, and then the scripting context is attached. OnEnd undoes these steps in
        /// reverse order.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            if (this.ShouldFreezeUI)
            {
                this.m_freezeUiContext = new FreezeUIContext();
                this.Document.RaiseBeginFreezeUI(this.m_freezeUiContext);
            }

            // Clearing the map here makes CreatePreparePageArgs read the document's reports afresh
            // on every run.
            this.RefreshControllerReportMapping();

            if (this.m_emControllerWrapper != null && this.Document != null)
            {
                this.m_emControllerWrapper.ProgressChanged += this.Document.SomeProgressChanged;
            }

            this.AttachScriptingContext();
        }

        /// <summary>
        /// Detaching here balances the attach in OnStart and brings the attach count back to zero,
        /// which disposes the context.
        /// </summary>
        protected override void OnEnd()
        {
            this.DetachScriptingContext();

            if (this.m_emControllerWrapper != null && this.Document != null)
            {
                this.m_emControllerWrapper.ProgressChanged -= this.Document.SomeProgressChanged;
            }

            if (this.ShouldFreezeUI)
            {
                this.Document.RaiseEndFreezeUI(this.m_freezeUiContext);
                this.m_freezeUiContext = null;
            }

            base.OnEnd();
        }

        /// <summary>
        /// The attach counter makes this a no-op inside a running report. Called outside a run, the
        /// count goes from 0 to 1, which creates a context, and back to 0, which disposes it.
        /// </summary>
        protected override void BuildPageSelection()
        {
            this.AttachScriptingContext();

            base.BuildPageSelection();

            this.DetachScriptingContext();
        }

        /// <summary>
        /// Dropping the cached wrapper makes the next GetController wrap the new report's
        /// controller instead of returning the old wrapper.
        /// </summary>
        protected override void OnReportChanged()
        {
            base.OnReportChanged();

            this.m_emControllerWrapper = null;
        }

        public event EventHandler<ControllerWrapperCreatedArgs> ControllerWrapperCreated;

        private void RaiseControllerWrapperCreated()
        {
            if (this.ControllerWrapperCreated == null)
            {
                return;
            }

            ControllerWrapperCreatedArgs e = new ControllerWrapperCreatedArgs(this.m_emControllerWrapper);
            this.ControllerWrapperCreated(this, e);
        }

        /// <summary>
        /// Returns null when the base has no controller. Otherwise the wrapper is created once and
        /// reused, and subscribers are told about it only on that first creation, after its
        /// document and progress forwarding are set.
        /// </summary>
        protected override IIterationController GetController()
        {
            IIterationController controller = base.GetController();
            if (controller == null)
            {
                return null;
            }

            if (this.m_emControllerWrapper != null)
            {
                return this.m_emControllerWrapper;
            }

            this.m_emControllerWrapper = new EMGeneralReportController(controller);
            this.m_emControllerWrapper.Document = this.Document;
            TraceHelper.Assert(this.Document != null, "Es wurde noch kein Document gesetzt.");

            if (this.m_emControllerWrapper != null && this.Document != null)
            {
                this.m_emControllerWrapper.ProgressChanged += this.Document.SomeProgressChanged;
            }

            this.RaiseControllerWrapperCreated();

            return this.m_emControllerWrapper;
        }

        /// <summary>
        /// Reads the base controller rather than the wrapper, so the scripting context is set on
        /// the inner controller.
        /// </summary>
        private IIterationControllerScriptingSupport GetControllerScriptingSupport()
        {
            IIterationController controller = base.GetController();
            IIterationControllerScriptingSupport res = controller as IIterationControllerScriptingSupport;
            return res;
        }

        /// <summary>
        /// Nesting depth of attach calls. Only the outermost attach creates a context and only the
        /// matching last detach removes it. Example: OnStart takes it to 1 and creates the context,
        /// BuildPageSelection takes it to 2 and back to 1 without change, and OnEnd takes it to 0
        /// and disposes the context.
        /// </summary>
        private int _attachAttachScriptingContextCnt = 0;

        private void AttachScriptingContext()
        {
            this._attachAttachScriptingContextCnt++;
            if (this._attachAttachScriptingContextCnt > 1)
            {
                return;
            }

            var controllerScriptingSupport = this.GetControllerScriptingSupport();
            if (controllerScriptingSupport != null)
            {
                controllerScriptingSupport.ScriptingContext = new ReportGeneratorScriptingContext(this.Document, this);
            }
        }

        private void DetachScriptingContext()
        {
            this._attachAttachScriptingContextCnt--;
            if (this._attachAttachScriptingContextCnt > 0)
            {
                return;
            }

            var controllerScriptingSupport = this.GetControllerScriptingSupport();
            if (controllerScriptingSupport != null)
            {
                // The context is taken off the controller before it is disposed.
                IDisposable res = controllerScriptingSupport.ScriptingContext as IDisposable;
                controllerScriptingSupport.ScriptingContext = null;
                if (res != null)
                {
                    res.Dispose();
                }
            }
        }

        public class ControllerWrapperCreatedArgs
        {
            public ControllerWrapperCreatedArgs(EMGeneralReportController controllerWrapper)
            {
                this.ControllerWrapper = controllerWrapper;
            }

            #region Properties

            public EMGeneralReportController ControllerWrapper { get; }

            #endregion Properties
        }

        /// <summary>
        /// Null means stale. CreatePreparePageArgs fills it on first use after each start.
        /// </summary>
        private Dictionary<IIterationController, IReport> _controllerReportMapping = null;

        private void RefreshControllerReportMapping()
        {
            this._controllerReportMapping = null; // Lazy Loading
        }

        /// <summary>
        /// Falls back to the base arguments when there is no document to build the map from.
        /// Otherwise every page of the run shares one map.
        /// </summary>
        protected override PreparePageArgs CreatePreparePageArgs(int i)
        {
            if (this._controllerReportMapping == null && this.Document != null)
            {
                this._controllerReportMapping = EMPreparePageArgs.GetReportControllerMapping(this.Document);
            }

            if (this._controllerReportMapping == null)
            {
                return base.CreatePreparePageArgs(i);
            }

            return new EMPreparePageArgs(i, this._controllerReportMapping);
        }

        #endregion Events
    }

    internal class EMPreparePageArgs : PreparePageArgs
    {
        public EMPreparePageArgs(int i, Dictionary<IIterationController, IReport> mapping) : base(i)
        {
            this.Mapping = mapping;
        }

        public Dictionary<IIterationController, IReport> Mapping { get; private set; }

        /// <summary>
        /// A controller missing from the map trips the assertion and yields null.
        /// </summary>
        protected override IReport GetReportForController(IIterationController controller)
        {
            if (!this.Mapping.TryGetValue(controller, out IReport res))
            {
                TraceHelper.Assert(false);
                return null;
            }

            return res;
        }

        /// <summary>
        /// Keys each of the document's reports by its iteration controller. If two reports share a
        /// controller, the one found last wins, because the indexer overwrites.
        /// </summary>
        public static Dictionary<IIterationController, IReport> GetReportControllerMapping(EMDocument doc)
        {
            Dictionary<IIterationController, IReport> res = new Dictionary<IIterationController, IReport>();

            foreach (IReport report in doc.ReportsManager.FindByType<IReport>(false))
            {
                res[report.IterationController] = report;
            }

            return res;
        }
    }

    #region Class: EmptyPaper

    public class EmptyPaper : Paper
    {
        #region Predefines

        /// <summary>
        /// Takes the location and both page settings from the template, so the blank sheet matches
        /// its size and placement.
        /// </summary>
        public static EmptyPaper CreateFor(Paper pVorlage)
        {
            EmptyPaper res = new EmptyPaper();
            res.Location = pVorlage.Location;
            res.PhysicalPageSettings = pVorlage.PhysicalPageSettings;
            res.LogicalPageSettings = pVorlage.LogicalPageSettings;
            return res;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Keeps one report generator started across many page requests. At most one page component is
    /// held at a time and is released before another is fetched or the generator ends.
    /// </summary>
    public class PermanentReportState : IDisposable
    {
        #region Fields

        private EMReportGenerator m_currentGenerator = null;

        private wc.WindowlessComponent m_wc = null;

        /// <summary>
        /// -1 means no page is held.
        /// </summary>
        private int m_nCurrentPage = -1;

        #endregion Fields

        #region Constructors

        internal PermanentReportState(BriveVik.Easymap.App.Doc.EMDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException();
            }
            this.Document = document;
        }

        #endregion Constructors

        #region Properties

        public BriveVik.Easymap.App.Doc.EMDocument Document { get; private set; } = null;

        public IReport ActiveReport
        {
            get
            {
                return this.m_currentGenerator?.Report;
            }
            // Setting the same report does nothing. Otherwise the old generator is ended and
            // disposed. A non-null report gets a generator that leaves the UI unfrozen, with its
            // wrapper handler attached before Report and Start, and the page index starts again at
            // -1.
            set
            {
                if (value == this.ActiveReport)
                {
                    return;
                }

                if (this.m_currentGenerator != null)
                {
                    this.Reset();
                }

                if (value != null)
                {
                    this.m_currentGenerator = new EMReportGenerator();
                    this.m_currentGenerator.Document = this.Document;
                    this.m_currentGenerator.ShouldFreezeUI = false;
                    this.m_currentGenerator.ControllerWrapperCreated += this.M_currentGenerator_ControllerWrapperCreated;
                    this.m_currentGenerator.Report = value;
                    this.m_currentGenerator.Start();
                }

                // Eigentlich happn NIE unresetted Tiles hier, aber man kann ja nie wissen
                TraceHelper.Assert(this.m_wc == null);
                this.m_nCurrentPage = -1;
            }
        }

        /// <summary>
        /// Every wrapper this state creates gets ResetAnalysefilter set to false.
        /// </summary>
        private void M_currentGenerator_ControllerWrapperCreated(object sender, EMReportGenerator.ControllerWrapperCreatedArgs e)
        {
            e.ControllerWrapper.ResetAnalysefilter = false;
        }

        public int PageCount
        {
            get
            {
                return this.m_currentGenerator?.PageCount ?? 0;
            }
        }

        /// <summary>
        /// Values at or above PageCount throw. With no report PageCount is 0, so only -1 is
        /// accepted. The old page is released before the new one is fetched, and -1 only releases.
        /// Example: with 3 pages, setting 1 fetches page 1, and setting 3 throws.
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return this.m_nCurrentPage;
            }
            set
            {
                if (value >= this.PageCount)
                {
                    throw new IndexOutOfRangeException();
                }

                if (value == this.CurrentPage)
                {
                    return;
                }

                this.m_nCurrentPage = value;

                this.m_currentGenerator.ReleasePage(this.m_wc);
                this.m_wc = null;

                if (this.m_nCurrentPage > -1)
                {
                    this.m_wc = this.m_currentGenerator.GetPage(this.m_nCurrentPage);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Releases the held page before End and Dispose, so the generator never ends while a page
        /// is still out.
        /// </summary>
        public void Reset()
        {
            if (this.m_currentGenerator == null)
            {
                return;
            }

            this.m_currentGenerator.ReleasePage(this.m_wc);
            this.m_wc = null;

            this.m_currentGenerator.End();
            this.m_currentGenerator.ControllerWrapperCreated -= this.M_currentGenerator_ControllerWrapperCreated;
            this.m_currentGenerator.Dispose();
            this.m_currentGenerator = null;
        }

        /// <summary>
        /// Goes from the tag to the controller's output index and then to the generator's page
        /// index. Returns -1 when no report is active or the tag is not found.
        /// </summary>
        public int GetPageIndexFromTag(string tag)
        {
            if (this.m_currentGenerator == null)
            {
                return -1;
            }

            int reportControllerPageIndex = this.m_currentGenerator.Report.IterationController.GetPageIndexFromTag(tag);
            if (reportControllerPageIndex < 0)
            {
                return -1;
            }

            int res = this.m_currentGenerator.ControllerOutputPageIndexToPageIndex(reportControllerPageIndex);
            return res;
        }

        /// <summary>
        /// The reverse of GetPageIndexFromTag. Returns null for a negative index, no active report,
        /// or a page with no controller index.
        /// </summary>
        public string GetTagFromPageIndex(int pageIndex)
        {
            if (this.m_currentGenerator == null || pageIndex < 0)
            {
                return null;
            }

            int reportControllerPageIndex = this.m_currentGenerator.PageIndexToControllerOutputPageIndex(pageIndex);
            if (reportControllerPageIndex < 0)
            {
                return null;
            }

            return this.m_currentGenerator.Report.IterationController.GetPageTag(reportControllerPageIndex);
        }

        public void Dispose()
        {
            this.Reset();
            this.Document = null;
        }

        #endregion Methods
    }
}
