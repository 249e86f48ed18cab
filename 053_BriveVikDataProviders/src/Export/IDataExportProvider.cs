#region

using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;

#endregion

namespace BriveVik.Data.Providers.Export {
  /// <summary>
  /// The export formater must be able to import a given subject to the defined filename etc.
  /// </summary>
  public interface IDataExportProvider {
    /// <summary>
    /// Represents the <see cref="DataExportProvider.Description"/> property.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Represents the <see cref="DataExportProvider.Filter"/> property.
    /// </summary>
    string Filter { get; }

    /// <summary>
    /// Represents the <see cref="DataExportProvider.DefaultExtension"/> property.
    /// </summary>
    string DefaultExtension { get; }

    /// <summary>
    /// Decides whether Filename or Folder is the target the user is asked for.
    /// </summary>
    DataExportProviderFilenameType FilenameType { get; }

    string Folder { get; set; }

    string Filename { get; set; }

    #region IScripting members

    /// <summary>
    /// Passes script settings, such as the table name, into the export.
    /// </summary>
    IDataExportScriptingContext ScriptingContext { get; set; }

    #endregion

    /// <summary>
    /// If <b>True</b>, the data will be properly formated according to the type's
    /// <see cref="TypeConverter"/>. 
    /// if <b>False</b>, many static default formatings will be applied by the 
    /// data export provider.
    /// </summary>
    bool UseFormatedValues { get; set; }

    string WarningMessage { get; set; }

    #region FilenameQuery

    /// <summary>
    /// Raised so the host can supply or confirm the target filename.
    /// </summary>
    event EventHandler<QueryFilenameEventArgs> QueryFilename;
    /// <summary>
    /// Raised for each file written, which matters when one export creates several files.
    /// </summary>
    event EventHandler<FileCreatedEventArgs> FileCreated;

    #endregion

    #region OpenExportResult

    bool OpenExportResult(IWin32Window wnd);

    #endregion

    /// <summary>
    /// True only when the last export left a result that OpenExportResult can open.
    /// </summary>
    bool HasValidResult { get; }
    Control SettingsControl { get; }

    /// <summary>
    /// Call order is StartExport, DoExport for each data source, then EndExport.
    /// </summary>
    void StartExport();
    void DoExport(ILTComponent dataSource);
    void EndExport();
  }
}
