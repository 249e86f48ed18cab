/*
 * Binds one of the two sub-reports of an EMCombinedIterationController to a report in the document
 * by name, with SubReportType choosing the outer or inner one. Construction stores the type and
 * then reads the chosen sub-report's name into BindTo, throwing NotSupportedException for any
 * other controller. Bind resolves BindTo to an EMReportComponent and sets the chosen side, and
 * UnBind sets it to null. Changes to the controller or to the matching sub-report re-read BindTo.
 * SubReportType is written to and read from XML ahead of the base class's data, since BindTo alone
 * does not record it.
 */
namespace BriveVik.Easymap.App.Reporting.DataBindings
{
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
    using BriveVik.Data.Common.Columns.Editor;
    using BriveVik.Drawing;
    using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Doc.Attributes;
    using BriveVik.Easymap.App.Reporting;
    using BriveVik.Easymap.App.Reporting.IterationController;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;
using BriveVik.Common.Xml;
using System.Xml;


    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.normal)]
    internal class ReportUnterreportBinding : ReportBinding
    {
        #region Konstruktion

        /// <summary>
        /// Outer selects OuterReport on the controller, and Inner selects InnerReport.
        /// </summary>
        public enum SubReportTypes{Inner,Outer};

        public ReportUnterreportBinding()
        {
        }

        public ReportUnterreportBinding(EMDocument doc, EMReportComponent report, SubReportTypes t)
            : base(doc, report)
        {
            // Must be set before InitBindTo, which picks the sub-report by it.
            SubReportType = t;
            InitBindTo();
        }

        #endregion

        public static bool CanUseFor(EMReportComponent report)
        {
            // A null report or any other controller gives false. InitBindTo would throw for these.
            return report?.IterationController is EMCombinedIterationController;
        }

        private void InitBindTo()
        {
            EMCombinedIterationController combinedIterationController = Report?.IterationController as EMCombinedIterationController;
            if (combinedIterationController == null)
                throw new NotSupportedException("Klappt nur mit EMCombinedIterationController");
            // Any value other than Outer, Inner included, takes the inner report.
            if (SubReportType == SubReportTypes.Outer)
                BindTo = combinedIterationController.OuterReport?.Name;
            else
                BindTo = combinedIterationController.InnerReport?.Name;
        }

        /// <summary>
        /// Defaults to Inner, the enum's first member, until a constructor or ReadXml sets it.
        /// </summary>
        public SubReportTypes SubReportType { get; set; }

        /// <summary>
        /// Null when BindTo names nothing or names something that is not an EMReportComponent.
        /// </summary>
        private EMReportComponent Subreport => Document.FindNamedObject(BindTo) as EMReportComponent;

        protected override void Bind(EMReportComponent r)
        {
            base.Bind(r);
            EMCombinedIterationController combinedIterationController = Report.IterationController as EMCombinedIterationController;
            if (combinedIterationController == null)
                return;

            if (SubReportType == SubReportTypes.Outer)
                combinedIterationController.OuterReport = Subreport;
            else
                combinedIterationController.InnerReport = Subreport;
        }

        protected override void UnBind(EMReportComponent r)
        {
            // Only the side chosen by SubReportType is cleared; the other sub-report stays as it
            // is.
            EMCombinedIterationController combinedIterationController = Report.IterationController as EMCombinedIterationController;
            if (combinedIterationController == null)
                return;

            if (SubReportType == SubReportTypes.Outer)
                combinedIterationController.OuterReport = null;
            else
                combinedIterationController.InnerReport = null;


        }
        protected override void OnPropertyChanged(string name)
        {
            EMCombinedIterationController combinedIterationController = Report.IterationController as EMCombinedIterationController;
            if (combinedIterationController == null)
                return;

            if (name == nameof(EMReportComponent.IterationController))
                InitBindTo();

            // A change to the other side's sub-report is ignored. For example, an Inner binding is
            // not refreshed when OuterReport changes.
            if (SubReportType == SubReportTypes.Outer && name == nameof(EMCombinedIterationController.OuterReport))
                InitBindTo();

            if (SubReportType == SubReportTypes.Inner && name == nameof(EMCombinedIterationController.InnerReport))
                InitBindTo();

        }

        #region XML
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // The enum value is written before the base content, and ReadXml reads it in the same
            // order.
            helper.WriteEnumValue<SubReportTypes>("SubReportType", SubReportType);
            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Must mirror WriteXml: first the enum value, then the base class's elements.
            SubReportType = helper.GetEnumValue<SubReportTypes>("SubReportType");
            helper.ReadElements(base.ReadXml);
        }
        #endregion
    }
}
