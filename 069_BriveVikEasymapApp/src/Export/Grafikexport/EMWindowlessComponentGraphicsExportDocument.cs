/*
 * Exports a windowless component to image files, with extra handling when the component is a
 * report. For a report, a generator is started when the export begins, and it supplies one page
 * component per exported graphic. Before each graphic that page is swapped in as the exported
 * component, and afterwards the report component is popped back, so the before and after handlers
 * must run in pairs. Per-page file names are built from page hierarchies, scripts and page
 * captions and made unique. Extra copies are queued and written when the export ends, and image
 * metadata is taken from the document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using BriveVik.Export.ImageFormats;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Strings;

using static BriveVik.WinApi.Win32;

using static BriveVik.ImportExport.Export.GraphicsExportDocument;

using BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel;

using BriveVik.Easymap.Controls.MapViewHelper.ExportFormats;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;

using BriveVik.Maps.Providers.Properties;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting.Helper;

using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Export.Grafikexport
{
  internal class EMWindowlessComponentGraphicsExportDocument : WindowlessComponentGraphicsExportDocument
  {
    /// <summary>
    /// Wires the five export events to this class's handlers, so every export run by an instance
    /// goes through them.
    /// </summary>
    public EMWindowlessComponentGraphicsExportDocument()
    {
      this.BeginExport += this.EMWindowlessComponentGraphicsExportDocument_BeginExport;
      this.EndExport += this.EMWindowlessComponentGraphicsExportDocument_EndExport;

      this.QueryExportSettings += this.EMWindowlessComponentGraphicsExportDocument_QueryExportSettings;

      this.BeforeExportGraphics += this.EMWindowlessComponentGraphicsExportDocument_BeforeExportGraphics;
      this.AfterExportGraphics += this.EMWindowlessComponentGraphicsExportDocument_AfterExportGraphics;
    }

    #region Document absichern

    private EMDocument m_doc;

    public EMDocument Document
    {
      get { return this.m_doc; }
      set { this.m_doc = value; }
    }

    /// <summary>
    /// The document also serves as the service provider for the base export, so with no document
    /// set this yields null.
    /// </summary>
    protected override IServiceProvider ServiceProvider
    {
      get
      {
        return this.m_doc;
      }
    }

    #endregion

    #region Reporting

    /// <summary>
    /// The generator is non-null only while a report export runs, and its presence is what switches
    /// the per-page handlers into report mode.
    /// </summary>
    private EMReportGenerator m_gen;
    /// <summary>
    /// Holds every file name handed out during the current report export, so names can be made
    /// unique; it is created on the first page and dropped when the export ends.
    /// </summary>
    private List<string> m_reportGeneratedFiles;

    /// <summary>
    /// For a report, the generator must be started before PageCount is read, since the count comes
    /// from it; the copy creator for additional subdirectories is created only on this path. Any
    /// other component exports as a single graphic.
    /// </summary>
    private void EMWindowlessComponentGraphicsExportDocument_BeginExport(object sender, BeginExportEventArgs e)
    {
      if (this.Component is EMReportWindowlessComponent)
      {
        EMReportWindowlessComponent emReportComponent = (EMReportWindowlessComponent)this.Component;

        this.m_gen = new EMReportGenerator();
        this.m_gen.Document = this.Document;
        this.m_gen.Report = (IReport)emReportComponent.Report;

        this.m_gen.Start();

        e.GraphicsCount = this.m_gen.PageCount;

        this.ReportFileCopyCreator = new FileCopyCreator();
      }
      else
      {
        e.GraphicsCount = 1;
      }
    }

    /// <summary>
    /// Queued copies are written before the generator is ended and disposed, and all report state
    /// is cleared, so a later export runs in plain mode unless BeginExport sets it up again.
    /// </summary>
    private void EMWindowlessComponentGraphicsExportDocument_EndExport(object sender, EndExportEventArgs e)
    {
      if (this.m_gen != null)
      {
        if (this.ReportFileCopyCreator != null)
        {
          this.ReportFileCopyCreator.Execute();
        }

        this.ReportFileCopyCreator = null;

        this.m_gen.End();
        this.m_gen.Dispose();
        this.m_gen = null;
        this.m_reportGeneratedFiles = null;
      }
    }

    #endregion // Reporting

    /// <summary>
    /// True when each report page needs its own file name: the component is a report and the image
    /// format cannot append pages to one file.
    /// </summary>
    public bool CreatesNewFilenamesForReport
    {
      get
      {
        return
          this.Component is EMReportWindowlessComponent &&
          !this.SupportsAppend;
      }
    }

    private FileCopyCreator ReportFileCopyCreator { get; set; }

    /// <summary>
    /// Returns an empty collection when the controller offers no page hierarchies, so callers can
    /// read FirstSubDir and AdditionalSubDirs without a null check.
    /// </summary>
    private static PageHierarchyDescriptionCollection GetSubdirectories(IIterationController ic, int pageIndex)
    {
      var x = ic as IHierarchicalPageOutput;
      if (x == null)
      {
        return new PageHierarchyDescriptionCollection();
      }

      PageHierarchyDescriptionCollection col = x.GetPageHierarchies(pageIndex);
      return col;
    }

    private void EMWindowlessComponentGraphicsExportDocument_QueryExportSettings(object sender, QueryExportSettingsEventArgs e)
    {
      if (this.m_gen != null)
      {
        // The export page index is translated to the controller's output page index, which every
        // hierarchy, caption and script lookup below uses.
        int iControllerOutputPageIndex = this.m_gen.PageIndexToControllerOutputPageIndex(e.CurrentPageIndex);

        EMReportComponent activeReportComponent = this.m_gen.Report as EMReportComponent;
        PageHierarchyDescriptionCollection col = GetSubdirectories(this.m_gen.Report.IterationController, iControllerOutputPageIndex);

        string firstSubDir = col.FirstSubDir;

        e.Filename = FilenameHelper.InsertSubdirectoryBeforeFilename(e.Filename, firstSubDir);
        FilenameHelper.ThrowIfPathTooLong(e.Filename);

        string title = this.m_gen.Report.IterationController.GetPageCaption(iControllerOutputPageIndex);
        // The caption becomes part of the file name, so characters invalid in a file name are
        // removed from it first.
        title = FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(title, "");

        // When the format appends pages to one file, the name stays as built so far and the
        // renaming, uniqueness and copy steps are skipped.
        e.AppendToPreviousFile = this.SupportsAppend;

        if (!e.AppendToPreviousFile)
        {
          bool bShouldBeRenamed = false;

          //Wenn ein Mask-Script gesetzt ist, nimm den Dateinamen daraus.
          if (base.ScriptingContext != null && activeReportComponent != null)
          {
            string tmp = e.Filename;

            // The report simulates the page being evaluated so that page-dependent script values
            // resolve for it; the finally clears this even when Eval throws.
            activeReportComponent.SimulateCurrentPage = iControllerOutputPageIndex;
            try
            {
              _ScriptingManager.Expression = e.Filename;
              tmp = _ScriptingManager.Eval(base.ScriptingContext);
            }
            finally
            {
              activeReportComponent.SimulateCurrentPage = null;
            }

            // A script that returns the name unchanged counts as no renaming, so the page caption
            // is still added below.
            bShouldBeRenamed = (tmp != e.Filename);
            e.Filename = tmp;
          }

          if (!bShouldBeRenamed)
          {
            // For example, Export.png with caption Page 1 gets " - Page 1" inserted before the
            // extension; if the name has no base part, as in a bare ".png", the caption alone
            // becomes the base name.
            string sAdd = " - " + title;

            if (string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(e.Filename)))
            {
              sAdd = title;
            }

            e.Filename = FilenameHelper.InsertTextBeforeExtension(e.Filename, sAdd);
          }

          // Characters invalid in a path are replaced with underscores only after all text is
          // inserted, then the length is checked again.
          e.Filename = FilenameHelper.ReplaceInvalidCharactersFullPathMustIncludeFilename(e.Filename, "_");
          FilenameHelper.ThrowIfPathTooLong(e.Filename);

          if (this.m_reportGeneratedFiles != null && this.m_reportGeneratedFiles.Contains(e.Filename))
          {
            // The counter starts at the number of names already issued; with three names issued
            // and a clash, " (3)" is inserted before the extension, and the counter rises until
            // the name is unused.
            int i = this.m_reportGeneratedFiles.Count;
            string n = Path.GetFileNameWithoutExtension(e.Filename);

            for (; ; )
            {
              e.Filename = FilenameHelper.InsertTextBeforeExtension(e.Filename, " (" + i + ")");
              if (!this.m_reportGeneratedFiles.Contains(e.Filename))
                break;
              i++;
            }

            FilenameHelper.ThrowIfPathTooLong(e.Filename);
          }

          if (this.m_reportGeneratedFiles == null)
          {
            this.m_reportGeneratedFiles = new List<string>();
          }

          // The first page is recorded too, so a later page with the same name is detected as a
          // clash.
          this.m_reportGeneratedFiles.Add(e.Filename);

          if (this.ReportFileCopyCreator != null)
          {
            // Each additional hierarchy gets a copy whose path swaps the first subdirectory for
            // that hierarchy's one; copies are only queued here and are written in EndExport.
            foreach (string s in col.AdditionalSubDirs)
            {
              string destination = e.Filename;
              destination = destination.Replace(col.FirstSubDir, s);

              this.ReportFileCopyCreator.AddFile(e.Filename, destination);
            }
          }
          else
          {
            TraceHelper.Assert(false, "Kein ReportFileCopyCreator gesetzt.", false);
          }
        }
      }
      else if (this.ScriptingContext != null)
      {
        this._ScriptingManager.Expression = e.Filename;
        e.Filename = this._ScriptingManager.Eval(this.ScriptingContext);
        FilenameHelper.ThrowIfPathTooLong(e.Filename);
      }

      // This runs in every mode: the exported area is the clip when one is set, otherwise the
      // component's location.
      base.ImageFormat.Viewport = base.Clip != null ? base.Clip : base.Component.Location;
    }

    private void EMWindowlessComponentGraphicsExportDocument_AfterExportGraphics(object sender, GraphicsExportEventArgs e)
    {
      // Closes the timing action opened in BeforeExportGraphics and labels it with the image
      // extension and drawing quality.
      if (this.Document != null && this.Document.PerformanceMonitor != null)
      {
        this.Document.PerformanceMonitor.EndAction("Grafikexport", string.Format("Grafikexport (Format {0}, Technologie {1})", base.ImageFormat.DefaultExtension, AssemblyGlobalProperties.DefaultDrawingQuality));
      }

      if (this.m_gen != null)
      {
        // The page is released and the report component is restored from the stack, undoing the
        // swap made in BeforeExportGraphics.
        this.m_gen.ReleasePage(base.Component);

        base.Component = this.m_replacedComponents.Pop();
      }
    }

    /// <summary>
    /// Keeps the component displaced by each page swap; the push in BeforeExportGraphics and the
    /// pop in AfterExportGraphics must stay balanced.
    /// </summary>
    Stack<WindowlessComponent> m_replacedComponents = new Stack<WindowlessComponent>();
    Stack<GeographicArea> m_replacedGeotiffMaps = new Stack<GeographicArea>();
    Stack<WindowlessComponent> m_replacedExportRoots = new Stack<WindowlessComponent>();

    /// <summary>
    /// In report mode the current graphic's page replaces Component. For GeoTIFF output the page
    /// must hold, looked up by name, the very map and export root objects the format refers to,
    /// otherwise an exception stops the export. Timing starts only after the swap.
    /// </summary>
    private void EMWindowlessComponentGraphicsExportDocument_BeforeExportGraphics(object sender, GraphicsExportEventArgs e)
    {
      if (this.m_gen != null)
      {
        this.m_replacedComponents.Push(this.Component);

        this.Component = this.m_gen.GetPage(e.CurrentGraphics);

        if (this.ImageFormat is GEOTIFFImageFormat)
        {
          GEOTIFFImageFormat format = this.ImageFormat as GEOTIFFImageFormat;

          GeographicArea mnewmap = LTComponentHelper.FindComponentByName((ILTContainer)this.Component, format.GeographicArea.Name) as GeographicArea;

          if (mnewmap == null || mnewmap != format.GeographicArea)
          {
            throw new InvalidOperationException("1032195428: Beim Erzeugen einer georeferenzierten Reportseite wurde die Karte nicht gefunden.");
          }

          WindowlessComponent mnewcomponent = LTComponentHelper.FindComponentByName((ILTContainer)this.Component, format.ExportRoot.Name) as WindowlessComponent;

          if (mnewcomponent == null || mnewcomponent != format.ExportRoot)
          {
            throw new InvalidOperationException("1032195429: Beim Erzeugen einer georeferenzierten Reportseite wurde das exportierte Objekt nicht gefunden.");
          }
        }
      }

      if (this.Document != null && this.Document.PerformanceMonitor != null)
      {
        this.Document.PerformanceMonitor.BeginAction("Grafikexport");
      }
    }

    protected override void InternalBeforeExportGraphics(GraphicsExportEventArgs e)
    {
      base.InternalBeforeExportGraphics(e);
    }

    protected override void InternalAfterExportGraphics(GraphicsExportEventArgs e)
    {
      base.InternalAfterExportGraphics(e);
    }

    /// <summary>
    /// Description comes from the component's caption. Author prefers the document subject over its
    /// caption, Keywords are the document's, and Creator prefers CreatedBy over the current user's
    /// display name. Any other type, or a missing document, falls back to the base.
    /// </summary>
    protected override object GetImageMetaInformation(ImageMetaInformationEventArgs.ImageMetaInformationTypes type)
    {
      if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Description && this.Component != null)
      {
        return this.Component.Caption;
      }
      else if (this.Document != null)
      {
        if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Author)
        {
          if (!string.IsNullOrEmpty(this.Document.DocSubject))
            return this.Document.DocSubject;

          return this.Document.Caption;
        }
        else if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Keywords)
        {
          return this.Document.DocKeywords;
        }
        else if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Creator)
        {
          if (!string.IsNullOrEmpty(this.Document.CreatedBy))
          {
            return this.Document.CreatedBy;
          }

          return Secur32.GetUserDisplayNameSafe();
        }
      }

      return base.GetImageMetaInformation(type);
    }
  }
}
