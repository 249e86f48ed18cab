/*
 * Ties the iteration area of an InseldarstellungIterationController to a GeographicArea in the
 * document by name. Construction copies the controller's current area name into BindTo and throws
 * NotSupportedException for any other controller type, which CanUseFor lets a caller test
 * beforehand. Bind resolves the name, assigns the area and lets the controller collect its data
 * sources from the document. UnBind sets the area to null. Changes to the area or to the report's
 * controller re-read BindTo.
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
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers;

    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.normal)]
    internal class ReportIterationAreaBinding : ReportBinding
    {
        //BindFrom enthält das Dokument
        //BindTo die Iterationsarea

        #region Konstruktion
        public ReportIterationAreaBinding()
        {
        }

        public ReportIterationAreaBinding(EMDocument doc, EMReportComponent report)
            : base(doc, report)
        {
            InitBindTo();
        }
        #endregion

        public static bool CanUseFor(EMReportComponent report)
        {
            // The is-check also accepts subclasses. A null report gives false.
            return report?.IterationController is InseldarstellungIterationController;
        }

        private void InitBindTo()
        {
            InseldarstellungIterationController insitc = Report?.IterationController as InseldarstellungIterationController;
            if (insitc == null)
                throw new NotSupportedException("Klappt nur mit InseldarstellungIterationController");
            // A controller without an area leaves BindTo null.
            BindTo = insitc.IterationArea?.Name;
        }

        /// <summary>
        /// Resolved on each access. An object of another type under that name gives null.
        /// </summary>
        private GeographicArea IterationArea => Document.FindNamedObject(BindTo) as GeographicArea;

        protected override void Bind(EMReportComponent r)
        {
            base.Bind(r);
            // Unlike InitBindTo, Bind and UnBind return quietly for a controller of another type.
            InseldarstellungIterationController insitc = Report.IterationController as InseldarstellungIterationController;
            if (insitc == null)
                return;

            insitc.IterationArea = IterationArea;
            // The tables filtered on the area have no binding of their own: they are found by their names here.
            (insitc as IProvideDataSourcesWithoutBind)?.ProvideDataSources(Document);
        }

        protected override void UnBind(EMReportComponent r)
        {
            InseldarstellungIterationController insitc = Report.IterationController as InseldarstellungIterationController;
            if (insitc != null)
                insitc.IterationArea = null;
        }
        /// <summary>
        /// The type check comes first, so switching to another controller type never reaches
        /// InitBindTo and its exception.
        /// </summary>
        protected override void OnPropertyChanged(string name)
        {
            InseldarstellungIterationController insitc = Report.IterationController as InseldarstellungIterationController;
            if (insitc == null)
                return;

            if (name == nameof(InseldarstellungIterationController.IterationArea) || name == nameof(EMReportComponent.IterationController))
                InitBindTo();
        }
    }

}
