using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

namespace BriveVik.Easymap.App.Reporting.IterationController
{
    /// <summary>
    /// Combined report: runs the pages of the inner report once for every page of the outer report.
    /// The two reports are held as EMReportComponents (set through ReportUnterreportBinding, which
    /// restores them after loading); their iteration controllers are the outer and inner
    /// controllers. An optional page filter (a scripting expression that must yield a bool) leaves
    /// out combined pages for which it is false.
    /// </summary>
    public class EMCombinedIterationController : CombinedIterationController, IXmlSerializable, INotifyPropertyChanging, INotifyPropertyChanged, BriveVik.Common.Interfaces.IEditingMetaDescription
    {
        private EMReportComponent m_OuterReport;
        private EMReportComponent m_InnerReport;
        private string m_PageFilterExpression;
        private Internal.FileOutputOptions m_FileOutputOption;

        public EMCombinedIterationController()
        {
        }

        public string ObjectDescription => IterationController_Resources.Kombireport;

        public string EditHints => IterationController_Resources.KombireportDesc;

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        /// <summary>
        /// The report whose pages form the outer loop.
        /// </summary>
        public EMReportComponent OuterReport
        {
            get { return m_OuterReport; }
            set
            {
                if (m_OuterReport == value)
                {
                    return;
                }
                RaisePropertyChanging(nameof(OuterReport));
                m_OuterReport = value;
                OuterController = value?.IterationController;
                RaisePropertyChanged(nameof(OuterReport));
            }
        }

        /// <summary>
        /// The report whose pages are repeated for every outer page.
        /// </summary>
        public EMReportComponent InnerReport
        {
            get { return m_InnerReport; }
            set
            {
                if (m_InnerReport == value)
                {
                    return;
                }
                RaisePropertyChanging(nameof(InnerReport));
                m_InnerReport = value;
                InnerController = value?.IterationController;
                RaisePropertyChanged(nameof(InnerReport));
            }
        }

        /// <summary>
        /// Filter over the combined pages; empty means all pages.
        /// </summary>
        public string PageFilterExpression
        {
            get { return m_PageFilterExpression; }
            set
            {
                if (m_PageFilterExpression == value)
                {
                    return;
                }
                RaisePropertyChanging(nameof(PageFilterExpression));
                m_PageFilterExpression = value;
                RaisePropertyChanged(nameof(PageFilterExpression));
            }
        }

        /// <summary>
        /// How the exported pages are put into folders.
        /// </summary>
        public Internal.FileOutputOptions FileOutputOption
        {
            get { return m_FileOutputOption; }
            set
            {
                if (m_FileOutputOption == value)
                {
                    return;
                }
                RaisePropertyChanging(nameof(FileOutputOption));
                m_FileOutputOption = value;
                RaisePropertyChanged(nameof(FileOutputOption));
            }
        }

        /// <summary>
        /// Context in which the page filter is evaluated; without one the filter is not applied.
        /// </summary>
        public IScriptingContext ScriptingContext { get; set; }
        #endregion

        /// <summary>
        /// The controllers are taken from the reports again, in case a report changed its
        /// controller since it was set.
        /// </summary>
        private void SyncControllers()
        {
            if (m_OuterReport != null && !ReferenceEquals(OuterController, m_OuterReport.IterationController))
            {
                OuterController = m_OuterReport.IterationController;
            }
            if (m_InnerReport != null && !ReferenceEquals(InnerController, m_InnerReport.IterationController))
            {
                InnerController = m_InnerReport.IterationController;
            }
        }

        public override bool IsValid
        {
            get
            {
                SyncControllers();
                return m_OuterReport != null && m_InnerReport != null && !ReferenceEquals(m_OuterReport, m_InnerReport) && base.IsValid;
            }
        }

        /// <summary>
        /// A page must be displayable for both controllers and pass the page filter, which is
        /// evaluated with the page prepared.
        /// </summary>
        public override bool IsPageDisplayable(int n)
        {
            if (!base.IsPageDisplayable(n))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(m_PageFilterExpression) || ScriptingContext == null)
            {
                return true;
            }
            IOuputState state = PreparePage(new ReportsPreparePageArgs(this, n));
            try
            {
                using (ScriptingTag tag = new ScriptingTag())
                {
                    tag.Expression = m_PageFilterExpression;
                    object result = tag.Eval(ScriptingContext);
                    return !(result is bool) || (bool)result;
                }
            }
            finally
            {
                RestorePage(new RestorePageArgs(state));
            }
        }

        /// <summary>
        /// Page arguments that name the outer and inner report for their controllers.
        /// </summary>
        private class ReportsPreparePageArgs : PreparePageArgs
        {
            private readonly EMCombinedIterationController m_Owner;

            public ReportsPreparePageArgs(EMCombinedIterationController owner, int pageIndex)
                : base(pageIndex)
            {
                m_Owner = owner;
            }

            protected override IReport GetReportForController(IIterationController controller)
            {
                if (ReferenceEquals(controller, m_Owner.OuterController))
                {
                    return m_Owner.OuterReport;
                }
                if (ReferenceEquals(controller, m_Owner.InnerController))
                {
                    return m_Owner.InnerReport;
                }
                return null;
            }
        }

        private void RaisePropertyChanging(string name)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(name));
        }

        private void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region IXmlSerializable
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reports themselves are not stored here; the sub-report bindings set them again.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            m_PageFilterExpression = helper.GetAttribute(nameof(PageFilterExpression), null);
            m_FileOutputOption = helper.GetEnumValue(nameof(FileOutputOption), Internal.FileOutputOptions.FlatFolder);
            helper.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString(nameof(PageFilterExpression), m_PageFilterExpression);
            helper.WriteEnumValue(nameof(FileOutputOption), m_FileOutputOption);
        }
        #endregion
    }
}
