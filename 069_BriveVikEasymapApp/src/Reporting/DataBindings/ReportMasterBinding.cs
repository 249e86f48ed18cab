/*
 * Keeps a report's Master equal to a WindowlessContainer that is found in the document by the name
 * held in BindTo. The name is copied from the report at construction and again whenever Master
 * changes. Bind assigns the resolved container after the base Bind, and UnBind clears it after the
 * base UnBind.
 */
namespace BriveVik.Easymap.App.Reporting.DataBindings
{
    using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
    using BriveVik.Data.Common.Columns.Editor;
    using BriveVik.Drawing;
    using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
    using BriveVik.Easymap.App.Doc.Attributes;
    using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.normal)]
    internal class ReportMasterBinding : ReportBinding
    {
        //BindFrom enthält das Dokument
        //BindTo den Master

        #region Konstruktion
        public ReportMasterBinding()
        {
        }

        public ReportMasterBinding(EMDocument doc, EMReportComponent report)
            : base(doc, report)
        {
            InitBindTo();
        }
        #endregion

        private void InitBindTo()
        {
            // A null report or master leaves BindTo null.
            BindTo = Report?.Master?.Name;
        }

        /// <summary>
        /// An object of another type under that name resolves to null, so Bind then sets Master to
        /// null.
        /// </summary>
        private WindowlessContainer Master => Document.FindNamedObject(BindTo) as WindowlessContainer;

        protected override void Bind(EMReportComponent r)
        {
            base.Bind(r);
            r.Master = Master;
        }

        protected override void UnBind(EMReportComponent r)
        {
            base.UnBind(r);
            r.Master = null;
        }
        protected override void OnPropertyChanged(string name)
        {
            if (name == nameof(EMReportComponent.Master))
                InitBindTo();
        }
    }

}
