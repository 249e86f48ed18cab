namespace BriveVik.Easymap.App.Scripting.Export
{
    using Common.PropertyGrid;
    using Common.Strings;
    using BriveVik.Data.Common.Scripting;
    using BriveVik.Data.Providers.Export;
    using Doc;
    using Scripting;
    using System;
    using System.ComponentModel;
    using WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
    using BriveVik.Easymap.App.Reporting;

    /// <summary>Scripting context for Datenexporter</summary>
    [DefaultResourceClass("BriveVik.Easymap.App.Scripting.Resources")]
    public class DataExportScriptingContext : DocumentScriptingContext, IDataExportScriptingContext, IShouldContextNormalizeFilenames
    {
        #region CTOR
        /// <summary>C'tor to set the document and the Datenexportschnittstelle.</summary>
        public DataExportScriptingContext(EMDocument doc, IDataExportProvider provider, ReportComponent report)
            : base(doc)
        {
            Provider = provider;
            // A report that is not an EMReportComponent, including null, is passed on as null, but
            // a wrapper context is always created, so Report is never null.
            Report = new ReportElementScriptingContext(this, report as EMReportComponent);
        }
        #endregion

        #region Properties

        /// <summary>The provider used to export the data.</summary>
        public IDataExportProvider Provider
        {
            get;
            private set;
        }
        #endregion

        #region Tablename

        /// <summary>Returns an indicator if the tablename is used inside the makro.</summary>
        public bool IsTablenameUsed
        {
            get;
            set;
        }

        /// <summary>Das Format für den Tabellennamen.</summary>
        [CategoryRes("Cat_Tablename")]
        [LTPropertyRes("P_Tablename", "P_Tablename_Description", Condition = "ShowTablename")]
        [Syntax("Tabellenbezeichnung")]
        [SyntaxEn("Tablename")]
        public String Tablename
        {
            get
            {
                // Reading the name marks it as used, so after a macro is expanded the flag tells
                // whether the macro referenced the table name. Setting the name clears the flag;
                // set the name before expanding.
                IsTablenameUsed = true;
                return _Tablename;
            }
            set
            {
                IsTablenameUsed = false;
                _Tablename = value;
            }
        }
        private string _Tablename;

        /// <summary>Das Format für den Tabellennamen.</summary>
        public string Tabellenbezeichnung
        {
            get
            {
                return Tablename;
            }
        }

        private bool ShowTablename
        {
            get
            {
                // The table name only applies when everything goes into one file, so it is hidden
                // for other filename modes.
                return Provider.FilenameType == DataExportProviderFilenameType.OneFilename;
            }
        }
        #endregion

        #region Report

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
                // Always true, because the constructor always assigns Report.
                return ReportElement != null;
            }
        }
        #endregion

        #region Dateinamen normalisierung

        /// <summary>Indiziert, ob der Dateiname normalisiert werden soll (wichtig für Reports).</summary>
        public bool NormalizeFilenames { get; set; }

        /// <summary>Normalizes the specified text for an filename.</summary>
        public string NormalizeFilename(string text)
        {
            // When off, the text passes through unchanged; when on, characters not allowed in a
            // file name become "_".
            if (!NormalizeFilenames)
                return text;
            return FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(text, "_", true);
        }
        #endregion

        #region Overriden
        /// <summary>Disposes the scripting context.</summary>
        public override void Dispose()
        {
            base.Dispose();
            // Only the reference is dropped; the provider itself is not disposed here.
            Provider = null;
        }
        #endregion
    }
}
