/*
 * Exposes the caption of the component being exported as a graphic to macros as a title, run
 * through the owning context's filename normalization. GrafikExportScriptingContext creates it as
 * its Me property, passing itself and the same export document. Title reads the component's
 * Caption on every access, so a caption change shows up in later evaluations. Bezeichnung returns
 * the same value as Title.
 */
namespace BriveVik.Easymap.App.Scripting.Export
{
    using System;
    using System.ComponentModel;
    using Common.PropertyGrid;
    using BriveVik.Data.Common.Scripting;
    using BriveVik.Data.Providers.Export;
    using Easymap.App.Export.Grafikexport;

    [DefaultResourceClass("BriveVik.Easymap.App.Export.Grafikexport.Grafikexport_Resources")]
    class GrafikExportElementScriptingContext : IDisposable
    {
        /// <summary>C'tor to set the export filepath and the component which contains the updated component position.</summary>
        public GrafikExportElementScriptingContext(GrafikExportScriptingContext context, EMWindowlessComponentGraphicsExportDocument exportDoc)
        {
            ExportDocument = exportDoc;
            Context = context;
        }

        #region Properties
        /// <summary>The context used to access properties.</summary>
        protected GrafikExportScriptingContext Context
        {
            get;
            private set;
        }

        /// <summary>The component to export.</summary>
        public EMWindowlessComponentGraphicsExportDocument ExportDocument
        {
            get;
            private set;
        }
        #endregion

        #region Title
        /// <summary>The title of the PrintPage.</summary>
        [Category("")]
        [LTPropertyRes("P_Title", "P_Title_Description")]
        [Syntax("Bezeichnung")]
        [SyntaxEn("Title")]
        public String Title
        {
            get
            {
                // Characters are replaced only when Context.NormalizeFilenames is true. The owning
                // context sets it to false when it is constructed, so by default the raw caption
                // is returned. This must not be read after Dispose, because Dispose nulls both
                // references.
                return Context.NormalizeFilename(ExportDocument.Component.Caption);
            }
        }

        /// <summary>The title of the PrintPage.</summary>
        public String Bezeichnung
        {
            get
            {
                return Title;
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Clears the references without disposing either object, because both are owned
            // elsewhere. The owning GrafikExportScriptingContext calls this from its own Dispose.
            Context = null;
            ExportDocument = null;
        }
        #endregion
    }
}
