/*
 * Connects a report's iteration controller to a data source in the document by name. BindTo holds
 * the data source's name, and DataSource looks that name up again on each access. Construction
 * copies the controller's current unique data source name into BindTo. Bind pushes the resolved
 * object back into the controller, and UnBind sets it to null. For an
 * EMInseldarstellungIterationController that still carries a legacy column name in its extended
 * properties, Bind moves that name into the filtered-tables collection and marks this binding
 * deleted, so no unique data source is set. Deleting the binding under a column iteration
 * controller also removes the calculated editor of the iteration column.
 */
namespace BriveVik.Easymap.App.Reporting.DataBindings
{
using System;
using System.Collections.Generic;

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

    [BoundProperty("BindFrom", BindingType.forceDeletion)]
    [BoundProperty("BindTo", BindingType.normal)]
    internal class ReportDataSourceBinding : ReportBinding
    {
        //BindFrom enthält das Dokument
        //BindTo das DS mit den Daten

        #region Konstruktion
        public ReportDataSourceBinding()
        {
        }

        /// <summary>
        /// The base constructor has already stored the report. With no report or no unique data
        /// source, BindTo becomes null.
        /// </summary>
        public ReportDataSourceBinding(EMDocument doc, EMReportComponent report)
            : base(doc, report)
        {
            InitBindTo();
        }
        #endregion
        private void InitBindTo()
        {
            ILTComponent dataSource = Report?.IterationController.GetUniqueDataSource();
            BindTo = dataSource?.Name;
        }

        /// <summary>
        /// A null report or controller gives false, as does any controller other than these two
        /// types.
        /// </summary>
        public static bool CanUseFor(EMReportComponent report)
        {
            return report?.IterationController is EMDataFilterIterationController || report?.IterationController is EMColumnIterationController;
        }

        /// <summary>
        /// liefert das eigentliche Rohdatenquellenobjekt
        /// </summary>
        private ILTComponent DataSource => Document.FindNamedObject(BindTo);

        /// <summary>
        /// The legacy migration runs first because it may set Deleted. In that case the unique data
        /// source of the controller is left untouched.
        /// </summary>
        protected override void Bind(EMReportComponent report)
        {
            HandleInseldarstellungControllerBinding(report);
            if (Deleted)
                return;
            // DataSource resolves BindTo at this moment and is not cached.
            report.IterationController.SetUniqueDataSource(DataSource);
        }

        protected override void UnBind(EMReportComponent report)
        {
            report.IterationController.SetUniqueDataSource(null);
        }
        /// <summary>
        /// Beim löschen der Datenquelle wird auch die Filterspalte gelöscht
        /// </summary>
        public override bool Deleted
        {
            get => base.Deleted;
            // OnDeleted runs each time the setter gets true, even if the binding was already
            // deleted.
            set
            {
                base.Deleted = value;
                if (Deleted)
                    OnDeleted();
            }
        }

        /// <summary>
        /// Only a change named "DataSource" re-reads BindTo from the controller. All other names
        /// are ignored.
        /// </summary>
        protected override void OnPropertyChanged(string name)
        {
            if (name == nameof(DataSource))
                InitBindTo();
        }

        private void HandleInseldarstellungControllerBinding(EMReportComponent report)
        {
            if (Deleted)
                return;

            var iterationController = report.IterationController as EMInseldarstellungIterationController;
            if (iterationController == null)
                return;

            // The default is null, so a controller without that entry makes Bind continue
            // normally.
            string oldstyleDataFilterColumnName = iterationController.ExtendedProperties["OldStyleUniqueFilteredDataSourceColumnName", (string)null];
            if (oldstyleDataFilterColumnName == null)
                return;

            // Clearing first leaves the legacy column, paired with this binding's data source, as
            // the only entry.
            iterationController.FilteredTablesCollection.Clear();

            if (oldstyleDataFilterColumnName != null)
                iterationController.FilteredTablesCollection.Add(DataSource, oldstyleDataFilterColumnName);
            // Both the property and the extended entry are cleared, so the null check above stops
            // the migration on a later Bind.
            iterationController.OldStyleUniqueFilteredDataSourceColumnName = null;
            iterationController.ExtendedProperties.Remove("OldStyleUniqueFilteredDataSourceColumnName");
            // Bind then returns before SetUniqueDataSource, and the Deleted setter triggers
            // OnDeleted.
            Deleted = true;
        }

        private void OnDeleted()
        {
            if (Report?.IterationController is EMColumnIterationController iterationController)
            {
                // The iteration column must be an ExpressionColumn whose editor is a
                // CalculatedColumnEditorBase. Otherwise nothing is removed.
                if (DataSource.ToDataSource()?.Columns[iterationController?.IterationColumnName] is ExpressionColumn iterationColumn && iterationColumn.GetCalculatedColumnEditor() is CalculatedColumnEditorBase editor)
                {
                    // The editor is deleted first and disposed afterwards.
                    editor.Delete();
                    editor.Dispose();
                }

            }

        }
    }


}
