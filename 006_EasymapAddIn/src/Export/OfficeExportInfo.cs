using System.Runtime.InteropServices;

using Easymap.AddIn.Common;
using Easymap.AddIn.Elements;

using BriveVik.Easymap.App.Export.DocumentExport;
using BriveVik.Easymap.MSOfficeInterop.DocumentFormats;
using BriveVik.Easymap.App.Reporting;
using BriveVik.ImportExport.Export.DocumentFormat;

namespace Easymap.AddIn.Export
{
   /// <summary>
   /// Exports a document or report to an Office file in the format given at construction.
   /// </summary>
   [ComVisible(true)]
   [ComDefaultInterface(typeof(AddIn.COM.IOfficeExportInfo))]
   [ClassInterface(ClassInterfaceType.None)]
   public class OfficeExportInfo : BaseObject, AddIn.COM.IOfficeExportInfo
   {
      internal BasePaperBasedDocumentFormat _DocumentFormat;
      internal Document _Document;

      internal OfficeExportInfo(Document doc, BasePaperBasedDocumentFormat documentFormat)
      {
         _Document = doc;
         _DocumentFormat = documentFormat;
      }

      /// <summary>
      /// Dateiname des export-Files.
      /// </summary>
      public string Filename
      {
         get;
         set;
      }

      /// <summary>
      /// Export-Root (Document [komplettes Document] oder Report [alle Seiten, Präsentationsfolien])
      /// </summary>
      public OfficeExportRoot ExportRoot
      {
         get;
         set;
      }

      /// <summary>
      /// Gibt an, welcher Report exportiert wird. Wird nur beim exportieren in eine Powerpoint-Datei verwendet
      /// </summary>
      public ReportElement ReportElement
      {
         get;
         set;
      }

      /// <summary>
      /// Gibt an ob die Elemente in einzelne Shapes (PowerPoint) exportiert werden sollen.
      /// </summary>
      public bool ExportElements
      {
         get;
         set;
      }

      internal void DoExport()
      {
         // The ungrouped-shapes option applies only to the PowerPoint format and is ignored for
         // the others.
         if (_DocumentFormat is PowerPointExportDocument)
         {
            ((PowerPointExportDocument)_DocumentFormat).ExportUngrouped = ExportElements;
         }
         // With no ReportElement, a null report is passed, so the export uses ExportRoot alone.
         DocumentExportProzess.DoExport(_Document.EMDocument, Filename, _DocumentFormat, (DocumentExportRange)ExportRoot,
            ReportElement == null ? null : ReportElement.EMReport.Report, false);
      }
   }
}
