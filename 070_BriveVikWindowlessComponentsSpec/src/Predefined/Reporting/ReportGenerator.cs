/*
 * Turns a report into a sequence of pages by driving its iteration controller. Setting Report
 * subscribes to its Changed event and rebuilds a list of the controller iteration indices whose
 * pages are displayable; PageCount and both index mappings come from that list. GetPage maps a
 * page number to an iteration, lets the controller prepare the page and keeps the returned output
 * state. ReleasePage hands that state back to the controller, so each GetPage must be followed by
 * ReleasePage before the next one.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class ReportGenerator : IReportGenerator
	{
		private IReport m_report;
		private List<int> m_pageSelection;
		/// <summary>
		/// Output state of the page that is currently prepared; the single field allows only one
		/// page out at a time.
		/// </summary>
		private IOuputState m_os;

		public ReportGenerator()
		{
		}
		public  IReport Report
        {
            get
            {
                return m_report;
            }
            set
            {
                if (m_report == value)
                    return;
                if (m_report != value)
                {
                    if (m_report != null)
                    {
                        m_report.Changed -= Report_Changed;
                    }
					m_report = value;
                    if (m_report != null)
                    {
                        m_report.Changed += Report_Changed;
                    }
                }
                BuildPageSelection();
                OnReportChanged();
            }
        }

        private void Report_Changed(object sender, LTComponentChangedEventArgs e)
        {
            // Only property changes rebuild the selection; other change categories are ignored.
            if ((e.Category & ChangeCategory.PropertyChanged) != 0)
            {
                BuildPageSelection();
                OnReportChanged();
            }
        }
        protected virtual void OnReportChanged()
		{
		}
		protected virtual IIterationController GetController()
		{
			return Report?.IterationController;
		}
		public int PageCount
        {
            get
            {
                if (m_pageSelection == null)
                    return 0;
                return m_pageSelection.Count;
            }
        }
        protected virtual void OnBeforeCreateCopy(int nPage)
		{
		}
		protected virtual void OnAfterCreateCopy(int nPage, WindowlessContainer wc, Dictionary<string, string> renamings)
		{
		}
		protected virtual void BuildPageSelection()
        {
            // The selection stays null, and PageCount stays 0, when there is no report or
            // controller or when the report is invalid.
            m_pageSelection = null;
			var controller = GetController();
			if (Report == null || controller == null || !Report.IsValid())
                return;

			// Example: a controller with Count 5 whose iterations 0, 2 and 3 are displayable gives
			// [0, 2, 3] and PageCount 3, so page 1 maps to iteration 2.
			m_pageSelection = new List<int>(controller.Count);
			for (int i = 0; i<controller.Count;i++)
			{
				if (controller.IsPageDisplayable(i))
					m_pageSelection.Add(i);
			}
            
        }
		public int PageIndexToControllerOutputPageIndex(int pageIndex)
        {
            // Without a selection the index is passed through unchanged.
            if (m_pageSelection == null)
                return pageIndex;
			return m_pageSelection[pageIndex];
        }
        public int ControllerOutputPageIndexToPageIndex(int controllerOutputPageIndex)
        {
            if (m_pageSelection == null)
                return controllerOutputPageIndex;
            // With the selection [0, 2, 3], iteration 3 maps to page 2, and iteration 1, which is
            // not displayable, maps to -1.
            int nPage = m_pageSelection.IndexOf(controllerOutputPageIndex);
            return nPage;
        }

        protected virtual void OnStart()
		{
		}
		public void Start()
        {
			OnStart();
		}
		protected virtual void OnEnd()
		{
		}
		public void End()
        {
			OnEnd();
		}

		protected virtual PreparePageArgs CreatePreparePageArgs(int i)
		{
			return new SimplePreparePageArgs(Report, i);
		}
		public WindowlessComponent GetPage(int i)
		{
			// With a null selection PageCount is 0, so every index throws here.
			if (i < 0 || i >= PageCount)
				throw new IndexOutOfRangeException("i muss kleiner als PageCount sein.");
			if (m_report==null)
				throw new InvalidOperationException("m_report == null");
			if (m_report.Master==null)
				throw new InvalidOperationException("m_report.Master == null");
			var controller = GetController();
			if (controller == null)
				throw new InvalidOperationException("m_report.IterationController == null");

			if (i < 0 || i >= PageCount)
				throw new IndexOutOfRangeException("i");
			// Die Anzahl der Iterationen, die der Controller ausgibt, kann größer sein als die Anzahl
			// der Seiten, die nachher ausgedruckt werden. Einige Seiten werden von einem Controller eben nicht gedruckt, sondern passen
			// nur zu dem Layout als nachbarseite hinzu.
			// Hier muss man also den Index der Seite durch den Index der Iteration ersetzen.
			i = PageIndexToControllerOutputPageIndex(i);

			// The hook receives the iteration index, not the page number.
			OnBeforeCreateCopy(i);
			// Any earlier output state is overwritten here.
			m_os = controller.PreparePage(CreatePreparePageArgs(i));

			// The same master container is returned for every page index.
			return m_report.Master;
		}
		protected virtual void OnBeforeReleasePage(WindowlessComponent wc)
		{
		}
		protected virtual void OnAfterReleasePage()
		{
		}
		public void ReleasePage(WindowlessComponent wc)
        {
			var controller = GetController();
			if (controller == null)
				throw new InvalidOperationException("m_report.IterationController == null");
			OnBeforeReleasePage(wc);
			try
            {
                // If RestorePage throws, m_os is kept and OnAfterReleasePage still runs.
                controller.RestorePage(new RestorePageArgs(m_os));
                m_os = null;
            }
            finally
            {
                OnAfterReleasePage();
            }
        }

        public virtual void Dispose()
        {
			// Clearing Report unsubscribes from Changed and resets the selection to null.
			this.Report = null;
		}
    }
}
