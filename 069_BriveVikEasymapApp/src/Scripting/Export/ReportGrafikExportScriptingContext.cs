/*
 * Extends the graphics-export scripting context with a Report property for exports whose component
 * is a report window. The constructor takes the EMReportComponent from the export document's
 * component and wraps it in a ReportElementScriptingContext. The ShowReport condition hides or
 * shows that property according to ExportDocument.CreatesNewFilenamesForReport. Dispose first runs
 * the base cleanup, which disposes Me and clears ExportDocument, and then disposes the report
 * context.
 */
namespace BriveVik.Easymap.App.Scripting.Export
{
    using System.ComponentModel;
    using Common.PropertyGrid;
    using BriveVik.Data.Common.Scripting;
    using Doc;
    using Easymap.App.Export.Grafikexport;
    using Reporting.WindowlessComponents;
    using BriveVik.Easymap.App.Reporting;
    using WindowlessComponents;

    [DefaultResourceClass("BriveVik.Easymap.App.Export.Grafikexport.Grafikexport_Resources")]
    class ReportGrafikExportScriptingContext : GrafikExportScriptingContext
    {
        #region CTOR
        /// <summary>C'tor to set the document and the FileExport-Document.</summary>
        public ReportGrafikExportScriptingContext(EMDocument doc, EMWindowlessComponentGraphicsExportDocument exportDoc)
            : base(doc, exportDoc)
        {
            // If the component is not an EMReportWindowlessComponent, rep is null. The wrapper is
            // still created with that null, so Report itself is never null.
            EMReportComponent rep =
              (exportDoc.Component as EMReportWindowlessComponent)?.Report;
            Report = new ReportElementScriptingContext(this, rep);
        }
        #endregion

        #region Properties

        /// <summary>The report which is used for this scripting context.</summary>
        [Category("")]
        [LTPropertyRes("P_Report", "P_Report_Description", Condition = "ShowReport")]
        public ReportElementScriptingContext Report
        {
            get;
            private set;
        }

        /// <summary>The report which is used for this scripting context.</summary>
        public ReportElementScriptingContext ReportElement
        {
            get
            {
                return Report;
            }
        }

        private bool ShowReport
        {
            get
            {
                // The Condition string on Report names this property, so the two must be renamed
                // together. After Dispose, ExportDocument is null and this getter would throw.
                return ExportDocument.CreatesNewFilenamesForReport;
            }
        }
        #endregion

        #region Overriden
        /// <summary>Disposes the scripting context.</summary>
        public override void Dispose()
        {
            base.Dispose();
            // No null check is needed, since the constructor always assigns a new wrapper to
            // Report.
            ReportElement.Dispose();
        }
        #endregion
    }
}
