#region

using System.Windows.Forms;

using BriveVik.Data.Common.Scripting;

#endregion

namespace BriveVik.Data.Providers.Export {
  /// <summary>
  /// Export-specific script settings; Tablename is only read when IsTablenameUsed is true.
  /// </summary>
  public interface IDataExportScriptingContext : IScriptingContext, System.IDisposable {
    /// <summary>
    /// If true, a table name is used and given by Tablename.
    /// </summary>
    bool IsTablenameUsed { get; set; }

    /// <summary>
    /// if IsTablenameUsed this is the Table name else null 
    /// </summary>
    string Tablename { get; set; }
  }
}
