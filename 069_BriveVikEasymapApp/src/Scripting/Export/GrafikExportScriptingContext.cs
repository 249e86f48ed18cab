namespace BriveVik.Easymap.App.Scripting.Export
{
    using System.ComponentModel;
    using Common.PropertyGrid;
    using Common.Strings;
    using BriveVik.Data.Common.Scripting;
    using Easymap.App.Doc;
    using Easymap.App.Export.Grafikexport;

    [DefaultResourceClass("BriveVik.Easymap.App.Export.Grafikexport.Grafikexport_Resources")]
    class GrafikExportScriptingContext : DocumentScriptingContext, IShouldContextNormalizeFilenames
    {
        #region CTOR
        /// <summary>C'tor to set the document and the FileExport-Document.</summary>
        public GrafikExportScriptingContext(EMDocument doc, EMWindowlessComponentGraphicsExportDocument exportDoc)
            : base(doc)
        {
            ExportDocument = exportDoc;
            // Off by default; callers must switch it on for captions to be cleaned for file names.
            NormalizeFilenames = false;
            // Created last because the element context reads Context and ExportDocument lazily.
            Me = new GrafikExportElementScriptingContext(this, exportDoc);
        }
        #endregion

        #region Properties
        /// <summary>Das Dokument welches die zu exportierende Grafik enthält.</summary>
        public EMWindowlessComponentGraphicsExportDocument ExportDocument
        {
            get;
            set;
        }

        /// <summary>Das Objekt kapselt Informationen zum exportierten Element.</summary>
        [Category("")]
        [LTPropertyRes("P_GrafikExport", "P_GrafikExport_Description")]
        public GrafikExportElementScriptingContext Me
        {
            get;
            private set;
        }
        #endregion

        #region Dateinamen normalisierung
        /// <summary>Indiziert, ob der Dateiname normalisiert werden soll (wichtig für Reports).</summary>
        public bool NormalizeFilenames { get; set; }

        /// <summary>Normalizes the specified text for an filename.</summary>
        public string NormalizeFilename(string text)
        {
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
            // Me is always set by the constructor, so it is disposed without a null check.
            Me.Dispose();
            ExportDocument = null;
        }
        #endregion
    }
}
