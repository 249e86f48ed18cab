namespace BriveVik.Data.Providers.Export {
  /// <summary>
  /// Summary description for DataExportProviderFilenameType.
  /// </summary>
  public enum DataExportProviderFilenameType {
    /// <summary>
    /// Tells whether Filename names one output file or a target directory.
    /// </summary>
    File,
    Directory
  }
}
