namespace BriveVik.Easymap.App.Reporting
{
    using Common.Collections;
    using Common;
    using Common.ComponentModel;
    using BriveVik.Common.Graphics;
    using Common.Help;
    using Common.Hierarchy;
    using Common.PropertyGrid;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using Easymap.App.Doc;
    using Easymap.App.Reporting.IterationController;
    using Easymap.App.Reporting.UI.Editors;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using WindowlessComponents;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
    using BriveVik.Common.Winforms.ComponentModel;
    using System.Xml;


    /// <summary>
    /// This component creates a report based on the availble map or table data.
    /// </summary>
    [HideNode]
    [Editor(typeof(EMReportComponentEditor), typeof(WinformsPropertyPageEditor))]
    [BriveVik.Common.Help.LTHelp("Report")]
    public class EMReportComponent : ReportComponent, BriveVik.Common.Graphics.IIconProvider
    {
        static EMReportComponent()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMReportComponent));
        }

        #region CTOR
        /// <summary>Creates a new instance of the class.</summary>
        public EMReportComponent()
            : base()
        {
            // Set the default caption.
            this.Caption = String.Format("{0} 1", Report_Resources.Report1);
        }
        #endregion

        /// <summary>
        /// Ereignis wird gefeuert sobald der Designer die Daten geändert hat und die Simulation aktualisiert werden sollte.
        /// </summary>
        public EventHandler DoEdit
        {
            get;
            set;
        }

        /// <summary>
        /// The enumerator used for the master selection.
        /// </summary>
        public IEnumerable MasterEnumerator
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the geographic areas contained in the master.
        /// </summary>
        public IEnumerable GeographicAreaEnumerator
        {
            get
            {
                if (this.Master == null)
                    return new List<ILTComponent>();
                else
                    return LTComponentHelper.FindByType<GeographicArea>(this.Master, false);
            }
        }

        /// <summary>
        /// Returns the <see cref="EMReportWindowlessComponent"/> for this report component.
        /// </summary>
        public EMReportWindowlessComponent WindowlessComponent
        {
            get;
            set;
        }

        #region Properties

        /// <summary>Simuliert die seitenweise Ansicht des Reports.</summary>
        public int? SimulateCurrentPage
        {
            get
            {
                return m_nSimulateCurrentPage;
            }
            set
            {
                m_nSimulateCurrentPage = value;
                // The setter also pushes the page down to both sub-reports of a combined
                // controller, so they render the matching sub-pages.
                SimulateCurrentCombinedPage(IterationController as EMCombinedIterationController);
            }
        }

        /// <summary>Fills the current combined page offset to inner controller.</summary>
        private void SimulateCurrentCombinedPage(EMCombinedIterationController cic)
        {
            if (cic == null)
                return;
            if (cic.OuterReport == null)
                return;
            if (cic.InnerReport == null)
                return;

            // Maps the combined page index to the outer and inner controllers' own page indices;
            // clearing the page (null) clears both.
            cic.OuterReport.SimulateCurrentPage = SimulateCurrentPage == null ? null : new int?(cic.GetOuterControllerPageIndex(SimulateCurrentPage.Value));
            cic.InnerReport.SimulateCurrentPage = SimulateCurrentPage == null ? null : new int?(cic.GetInnerControllerPageIndex(SimulateCurrentPage.Value));
        }
        /// <summary>If simulation set, filling the current page.</summary>
        private int? m_nSimulateCurrentPage;
        #endregion

        #region Event Handlers
        /// <summary>Called after the iteration controller changed.</summary>
        protected override void OnIterationControllerChanged()
        {
            // Unhooks the old controller before the base changes it, so a replaced controller no
            // longer raises events through this report.
            if (m_currentIic != null)
                m_currentIic.HierarchyRequested -= HandleHierarchyRequested;

            base.OnIterationControllerChanged();
            m_currentIic = IterationController as EMInseldarstellungIterationController;

            if (m_currentIic != null)
                m_currentIic.HierarchyRequested += HandleHierarchyRequested;
        }

        /// <summary>Shares when caption is changing.</summary>
        protected override void OnCaptionChanging()
        {
            // Captured before the change so the column controller receives both the old and the
            // new caption.
            m_oldCaption = Caption;
            base.OnCaptionChanging();
        }

        /// <summary>Shares when caption has changed.</summary>
        protected override void OnCaptionChanged()
        {
            base.OnCaptionChanged();
            var col = IterationController as BriveVik.Easymap.App.Reporting.IterationController.EMColumnIterationController;
            if (col != null)
                col.OnCaptionChanged(m_oldCaption, Caption);
        }

        /// <summary>
        /// Returns the Daten-Seiten icon.
        /// </summary>
        public BriveVik.Drawing.IImage GetIcon(IconProviderArgs args)
        {
            // A controller that provides its own icon takes precedence over the static icon.
            var iconprov = IterationController as IIconProvider;
            if (iconprov != null)
                return iconprov.GetIcon(args);
            return GetStaticIcon(args);
        }
        #endregion

        #region Properties
        /// <summary>Die Kurzbeschreibung der Komponente.</summary>
        [BriveVik.Common.PropertyGrid.LTPropertyRes("Kurzbeschreibung", "")]
        [Browsable(false)]
        public string ShortDescription
        {
            get
            {
                // Builds a throwaway generator on every read to count pages. Any failure falls
                // back to the bare caption, and the generator is always disposed.
                var rg = new ReportGenerator();
                try
                {
                    rg.Report = this;
                    var pc = rg.PageCount;
                    return string.Format("{0} ({1} {2})", Caption, pc, Report_Resources.Blaetter);
                }
                catch
                {
                    return Caption;
                }
                finally
                {
                    rg.Dispose();
                    rg = null;
                }
            }
        }
        #endregion

        #region IO
        /// <summary>Writes the object-specific data to the specified XmlWriter.</summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>Reads the object-specific data from the specified XmlReader.</summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(base.ReadXml);
        }
        #endregion

        #region Members
        /// <summary>Is set if page refresh is requested from sub controller.</summary>
        public event EventHandler<HierarchyRequestedArgs> HierarchyRequested;
        /// <summary>Sets the hierarchy has changed event.</summary>
        private void HandleHierarchyRequested(object sender, HierarchyRequestedArgs e)
        {
            if (HierarchyRequested != null)
                HierarchyRequested(this, e);
        }

        /// <summary>Saves the old caption on caption changing.</summary>
        private string m_oldCaption;
        /// <summary>References the current iteration controller if <see cref="EMInseldarstellungIterationController"/>.</summary>
        private EMInseldarstellungIterationController m_currentIic;
        #endregion

    }

    public static class EMReportComponentExtensions
    {
        /// <summary>
        /// Returns the component which controlls the report
        /// </summary>
        public static WindowlessComponent GetControllingLayer(this EMReportComponent report)
        {
            if (report == null)
                return null;

            var inseldarstellung = report.IterationController as InseldarstellungIterationController;
            if (inseldarstellung != null)
            {
                return inseldarstellung.IteratedLayer as WindowlessComponent;
            }
            return null;
        }

        /// <summary>
        /// Returns the component which controlls the specified iteration controller
        /// </summary>
        public static WindowlessComponent GetControllingLayer(this IIterationController controller)
        {
            var inseldarstellung = controller as InseldarstellungIterationController;
            if (inseldarstellung != null)
            {
                return inseldarstellung.IteratedLayer as WindowlessComponent;
            }
            return null;
        }

        /// <summary>
        /// Returns all <see cref="EMReportHeader"/> objects in the specified <see cref="EMReportComponent"/> object.
        /// </summary>
        public static IEnumerable<EMReportHeader> GetReportHeaders(this EMReportComponent report)
        {
            if (report == null || report.WindowlessComponent == null)
            {
                yield break;
            }

            foreach (var rh in LTComponentHelper.FindByType<EMReportHeader>(report.WindowlessComponent, false))
            {
                yield return rh;
            }
        }

        /// <summary>
        /// Returns all <see cref="EMReportHeader"/> objects which are visible in the specified <see cref="EMReportComponent"/> object.
        /// </summary>
        public static IEnumerable<EMReportHeader> GetVisibleReportHeaders(this EMReportComponent report)
        {
            return GetReportHeaders(report).Where(_rh => _rh.Visible);
        }

        /// <summary>
        /// Returns the active <see cref="EMReportHeader"/> object of the current page.
        /// </summary>
        public static string GetReportHeaderText(this EMReportComponent report, int page)
        {
            var wc = report.WindowlessComponent;
            if (wc == null)
            {
                // Without a windowless component there are no header elements, so the controller's
                // caption is used.
                return report.IterationController.GetPageCaption(page);
            }

            // Combined controllers supply their own captions, which are never taken from header
            // elements.
            if (report.IterationController is CombinedIterationController)
            {
                return report.IterationController.GetPageCaption(page);
            }

            // Only the first visible header is used. Its text is computed with the simulated page
            // temporarily set to the requested page, and the previous value is always restored,
            // even when the call throws.
            foreach (var rh in GetReportHeaders(report))
            {
                if (rh.Visible)
                {
                    var p = report.SimulateCurrentPage;
                    report.SimulateCurrentPage = page;
                    try
                    {
                        return rh.GetDisplayText();
                    }
                    finally
                    {
                        report.SimulateCurrentPage = p;
                    }
                }
            }
            // Also reached when no header is visible.
            return report.IterationController.GetPageCaption(page);
        }

        /// <summary>
        /// Returns the reason why no report is active for the report component.
        /// </summary>
        public static string GetTextForNoReport(this EMReportComponent report)
        {
            var ic = report?.IterationController;
            var inseldarstellung = ic as InseldarstellungIterationController;

            if (inseldarstellung != null)
            {
                return Report_Resources.KeinInseldarstellungsreportAktiv;
            }

            var datenreport = ic as ColumnIterationController;
            // For a column report with a linked column, the page found from that column's tag is
            // named in the message. A negative index means no page matched and is ignored.
            var columTag = datenreport?.GetCurrentLinkedColumnTag();
            if (!string.IsNullOrEmpty(columTag))
            {
                int pageIndex = datenreport.GetPageIndexFromTag(columTag);

                if (pageIndex >= 0)
                {
                    return Report_Resources.KeinReportAktiv + " (" + report.GetReportHeaderText(pageIndex) + ")";
                }
            }

            return Report_Resources.KeinReportAktiv;
        }

        /// <summary>
        /// Gets an indication if a page represents the gesamtansicht element.
        /// </summary>
        public static bool PageDisplaysGesamtansicht(this EMReportComponent report, int page)
        {
            var ic = report?.IterationController;
            bool result = false;

            var inseldarstellung = ic as InseldarstellungIterationController;
            // The whole-map page exists only in the AtFront mode, where it comes first. The
            // data-filter controller's whole-map page is its unfiltered first page.
            if (inseldarstellung != null && inseldarstellung.IncludeWholeMap == IncludeWholeMapModes.AtFront)
                result = object.Equals(inseldarstellung.GetPageTag(page), InseldarstellungIterationController.ElementKeyWholeMap);

            var datafilter = ic as DataFilterIterationController;
            if (datafilter != null && datafilter.IncludeWholeMap == IncludeWholeMapModes.AtFront)
                result = page == 0;

            return result;
        }
    }
}
