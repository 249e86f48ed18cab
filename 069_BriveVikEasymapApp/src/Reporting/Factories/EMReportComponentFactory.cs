/*
 * Creates reports and the report element placed on paper. EMReportComponentFactory builds a report
 * component and registers it with the document's report, control UI and binding managers, and
 * later adds the optional bindings that fit it. EMReportWindowlessComponentFactory inserts the
 * visible element: Finish creates the report, links it to the element and adds a centred header,
 * then runs the edit wizard. Only when the wizard succeeds does it add bindings, place the header
 * and open the property view. A cancelled wizard sets Canceled, which CreateAndInsert with an
 * origin turns into an undo of the insertion.
 */
using System;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting.ControlUI;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Scripting.WindowlessComponents;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Easymap.App.Reporting.DataBindings;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using System.Threading.Tasks;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Reporting.Factories
{
    public class EMReportComponentFactory : IEMDocumentProperty
	{
		protected EMDocument m_Document;
		public EMDocument Document
		{
			get { return this.m_Document; }
			set { m_Document = value; }
		}

        /// <summary>
        /// Requires Document to be set. The first Paper found in the node manager becomes the
        /// report's master, and all Papers found form its master enumerator. The report's name is
        /// handed to the control UI after the report is added to ReportsManager.
        /// </summary>
        public virtual EMReportComponent Create()
        {
            if (this.Document == null)
                throw new Exception("Kein Document gesetzt.");

            EMReportComponent r = new EMReportComponent();

            r.MasterEnumerator = LTComponentHelper.FindByType<Paper>(Document.NodeManager, false);
			// The cast throws InvalidCastException if the Paper found is not a
			// WindowlessContainer; a null result passes through as null.
			r.Master = (WindowlessContainer)LTComponentHelper.FindFirstByType<Paper>(Document.NodeManager, false);

			Document.ReportsManager.Items.Add(r);

            EMReportComponentControlUI cUI = new EMReportComponentControlUI();
            cUI.Document = m_Document;
            cUI.ControlName = r.Name;
            Document.ControlUIManager.ControlUIs.Add(cUI);

            cUI.Bind(r);
			
			// The master binding is added to the binding manager before Bind is called, the same
			// add-then-bind order used for every binding in this file.
			ReportMasterBinding mb = new ReportMasterBinding(Document, r);
            Document.DataBindingManager.DataBindings.Add(mb);
            mb.Bind();

			return r;
        }

		/// <summary>
		/// Adds each binding type whose CanUseFor accepts the report, so it must run once the
		/// report settings these checks inspect are final. The sub-report binding is added twice,
		/// once with the Outer type and once with the Inner type.
		/// </summary>
		public void InsertBindings(EMReportComponent r)
		{
            if (ReportIterationAreaBinding.CanUseFor(r))
            {
                ReportIterationAreaBinding ripab = new ReportIterationAreaBinding(Document, r);
                Document.DataBindingManager.DataBindings.Add(ripab);
                ripab.Bind();
            }
			
			if (ReportControllingLayerBinding.CanUseFor(r))
			{
				ReportControllingLayerBinding rclb = new ReportControllingLayerBinding(Document, r);
				Document.DataBindingManager.DataBindings.Add(rclb);
				rclb.Bind();
			}

            if (ReportDataSourceBinding.CanUseFor(r))
            {
                ReportDataSourceBinding rdsb = new ReportDataSourceBinding(Document, r);
                Document.DataBindingManager.DataBindings.Add(rdsb);
                rdsb.Bind();
            }

			if (ReportUnterreportBinding.CanUseFor(r))
			{
				ReportUnterreportBinding rub = new ReportUnterreportBinding(Document, r, ReportUnterreportBinding.SubReportTypes.Outer);
				Document.DataBindingManager.DataBindings.Add(rub);
				rub.Bind();

				rub = new ReportUnterreportBinding(Document, r, ReportUnterreportBinding.SubReportTypes.Inner);
				Document.DataBindingManager.DataBindings.Add(rub);
				rub.Bind();
			}
		}
	}

	public class EMReportHeaderFactory : BriveVik.Easymap.App.Factories.WindowlessComponents.TextFactory
	{
		public EMReportHeaderFactory()
		{
			// Reuses the text factory's creation logic, with m_typeCreate switching the created
			// type to EMReportHeader.
			m_typeCreate = typeof(EMReportHeader);
		}

        protected override void InitWithAppDefaults(WindowlessComponent wc)
        {
            base.InitWithAppDefaults(wc);
        }
	}

    internal class EMReportWindowlessComponentFactory : EMElementFactory<EMReportWindowlessComponent, EMReportWindowlessComponentControlUI>
    {
        /// <summary>
        /// Set when the wizard in Finish is declined, and read by CreateAndInsert with an origin to
        /// roll the insertion back.
        /// </summary>
        private bool Canceled { get; set; }

        /// <summary>
        /// Allowed only on a Paper that has a GeographicArea found by FindFirstByType, or when the
        /// document has at least one data source. After that, the base rules decide.
        /// </summary>
        public override bool CanInsertInto(WindowlessContainer ce)
        {
            var p = ce as Paper;
            if (p == null)
                return false;

            bool georef = LTComponentHelper.FindFirstByType<GeographicArea>(ce, false) != null;
            bool datasrc = Document.DataManager.DataSources.Count > 0;
            if (!georef && !datasrc)
                return false;
            
            return base.CanInsertInto(ce);
        }

		/// <summary>
		/// This is an async void override, so exceptions after the await are not passed back to the
		/// caller. The wizard is modal: it has finished, and the header with it, when CreateAndInsert
		/// checks Canceled, all within the insertion's undo step.
		/// </summary>
		override public async void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);
			if (Document == null)
				throw new InvalidOperationException("Document == null");

			// With exactly one created object, that object becomes the element; otherwise the
			// field keeps its earlier value.
			if (createdObjects.Length == 1)
			    m_wc = createdObjects[0] as EMReportWindowlessComponent;

			// The element is sized to fill its parent's viewport.
			m_wc.Location = m_wc.Parent.Viewport;

			CreateReport();
			CreateReportToWcBinding();
			CreateTextHeader();

			PaperBasedContainerCtrl host = m_wc.Control as PaperBasedContainerCtrl;
			// Requires the element's control to be a PaperBasedContainerCtrl. Its drawing area
			// replaces the Paper that Create chose as master.
			m_report.Master = host.Zeichenflaeche;

			EMReportWindowlessComponentControlUI ui = (EMReportWindowlessComponentControlUI)m_ControlUI;
			
			var reea = new EMReportComponentControlUI.ReportEditEventArgs();
			reea.UseWizard = true;
            Canceled = false;
			// The wizard edits the report; a false Result means the user cancelled it.
			await ui.DoEditAsync(this, reea);
			if (!reea.Result)
			{
			    Canceled = true;
			    return;
			}

			// Bindings are added after the wizard because CanUseFor depends on the iteration
			// controller chosen there.
			InsertBindings();
			FinishInitTextHeader();
			ShowNewReportEigenschaften();
		}

        /// <summary>
        /// Shared factory instance. CreateReport sets its Document before Create, and
        /// InsertBindings relies on that later.
        /// </summary>
        EMReportComponentFactory repFak = new EMReportComponentFactory();
        private EMReportWindowlessComponent m_wc;
        private EMReportComponent m_report;

        private void CreateReport()
        {
            repFak.Document = Document;
            m_report = repFak.Create();
        }

        private void InsertBindings()
        {
            repFak.InsertBindings(m_report);
        }

        EMReportHeaderFactory hdrFak = new EMReportHeaderFactory();

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce)
        {
            return base.Insert(wc, ce);
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par)
        {
            try
            {
                return base.Insert(wc, ce, par);
            }
            finally
            {
                // Invalidates the element even when the base insertion throws, so it is repainted
                // either way.
                wc?.Invalidate();
            }
        }

        public override bool Insert(WindowlessComponent wc, WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
        {
            return base.Insert(wc, ce, Origin);
        }

        public override bool CreateAndInsert(WindowlessContainer ce)
        {
            return base.CreateAndInsert(ce);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par)
        {
            return base.CreateAndInsert(ce, par);
        }

        public override bool CreateAndInsert(WindowlessContainer ce, BriveVik.Drawing.PointF Origin)
        {
            bool inserted = base.CreateAndInsert(ce, Origin);

            // Undo(true) rolls back the insertion, and false is returned so callers treat the
            // element as not created.
            if (inserted && Canceled)
            {
                inserted = false;
                Document.UndoManager.Undo(true);
            }

            return inserted;
        }

        private void CreateReportToWcBinding()
        {
            ReportToReportWCBinding rb = new ReportToReportWCBinding(Document, m_report, m_wc);
            Document.DataBindingManager.Items.Add(rb);
            rb.Bind();
        }

        private void CreateTextHeader()
        {
			hdrFak.Document = Document;
			// Centre of the viewport parallelogram: the origin plus half of each span. For origin
			// (0,0) and spans (10,0) and (0,6), the header lands at (5,3).
			BriveVik.Drawing.PointF loc = m_wc.Viewport.Origin + 0.5f * m_wc.Viewport.SpanClockwise + 0.5f * m_wc.Viewport.SpanAntiClockwise;
			hdrFak.CreateAndInsert(m_wc, loc);
        }

		private void FinishInitTextHeader()
		{
			WindowlessContainer parent = m_wc;
			// Only the first child is checked; if it is not an EMReportHeader, nothing happens.
			EMReportHeader el = parent.Childs[0] as EMReportHeader;
			if (el != null)
				FinishInitTextHeader(el, m_wc);
		}

		/// <summary>
		/// Sets the default header text from the report and hides the header for an
		/// EMCombinedIterationController. It then moves the pivot to the horizontal centre of the
		/// grandparent's usable area, half a header height below its top. For example, usable
		/// bounds with left 0, top 20 and width 100 and a header height of 8 give a pivot of
		/// (50,24). Without a grandparent the pivot stays where it is.
		/// </summary>
		public static void FinishInitTextHeader(EMReportHeader el, EMReportWindowlessComponent parent)
		{
			if (el == null)
				throw new ArgumentNullException("el");
			TraceHelper.Assert(el.Parent == parent, "Kommen Stellen vor, wo das nicht der Fall ist?");
			el.Invalidate();

			var report = parent?.Report;
			if (report != null)
			{
				el.Text = ReportElementScriptingContext.GetDefaultReportHeaderContent(report);
				if (report.IterationController is EMCombinedIterationController)
					el.Visible = false;
			}

			BriveVik.Drawing.Drawing2D.ParallelogramF r = el.Location;
			BriveVik.Drawing.PointF p = r.Pivot;
			if (parent.Parent != null)
			{
				p.Y = parent.Parent.UsableArea.Bounds.Top + el.Location.Height / 2;
                p.X = parent.Parent.UsableArea.Bounds.Left + parent.Parent.UsableArea.Bounds.Width / 2;
			}
			r.Pivot = p;
			el.Location = r;

            el.Caption = LTComponentHelper.GetNextCaption(parent, el.Caption, true);
		}

		private void ShowNewReportEigenschaften()
		{
            // Opens the property view only when that setting is on, and queues it through the
            // Deferrer instead of running it here.
            bool useProps = EMCommandEditProperties.UsePropertyView;
            if (!useProps)
                return;

            Deferrer.EnqueueDeferredAction(new Func<Task>(ShowPropertyWindowAsync), default(Deferrer.Priority));
		}

        private async Task ShowPropertyWindowAsync()
        {
            // The property command edits the new report element, not the report component.
            EMCommandEditProperties eep = new EMCommandEditProperties(new object[] { (object)m_wc });
            eep.Document = Document;
            eep.PreserveOpenedPages = false;
            eep.Update(Document.Form);
            await eep.ExecuteAsync(Document.Form);
        }

        protected override BriveVik.Drawing.IImage InternalGetIcon(BriveVik.Common.Graphics.IconProviderArgs args)
        {
            return ReportComponent.GetStaticIcon(args);
        }
    }
}
