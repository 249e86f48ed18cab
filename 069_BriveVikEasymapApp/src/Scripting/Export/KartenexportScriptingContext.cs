using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Strings;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Reporting;
using BriveVik.Easymap.App.Scripting.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using System.ComponentModel;

namespace BriveVik.Easymap.App.Scripting.Export
{
  /// <summary>
  /// Normalization is off until a caller sets NormalizeFilenames.
  /// </summary>
  internal class KartenexportScriptingContext : DocumentScriptingContext, IShouldContextNormalizeFilenames
  {
    #region CTOR

    /// <summary>C'tor to set the document and the FileExport-Document.</summary>
    public KartenexportScriptingContext(EMDocument doc) : base(doc)
    {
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
  }

  internal class ReportKartenexportScriptingContext : KartenexportScriptingContext
  {
    #region CTOR

    /// <summary>C'tor to set the document and the FileExport-Document.</summary>
    public ReportKartenexportScriptingContext(EMDocument doc, ReportComponent report)
        : base(doc)
    {
      EMReportComponent emReport = report as EMReportComponent;
      // Report stays null for a report that is not an EMReportComponent, so macros that read
      // Report get null.
      if (emReport != null)
        this.Report = new ReportElementScriptingContext(this, emReport);
    }
    #endregion

    #region Properties

    /// <summary>The report which is used for this scripting context.</summary>
    [Category("")]
    [LTPropertyRes("P_Report", "P_Report_Description")]
    public ReportElementScriptingContext Report { get; private set; }
    #endregion

    #region Overriden

    /// <summary>Disposes the scripting context.</summary>
    public override void Dispose()
    {
      base.Dispose();
      // Uses a null check because Report can be unset, unlike in the graphics variant.
      this.Report?.Dispose();
    }
    #endregion
  }
}
