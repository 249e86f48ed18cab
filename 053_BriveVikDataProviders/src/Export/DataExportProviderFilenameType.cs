namespace BriveVik.Data.Providers.Export {
  /// <summary>
  /// Summary description for DataExportProviderFilenameType.
  /// </summary>
  public enum DataExportProviderFilenameType {
    /// <summary>
    /// Tells whether Filename names one output file or a target directory.
    /// </summary>
    File,
    Directory,

    // Further names the callers use for the values above.
    Default = File,
    Filename = File,
    OneFilename = File,
    /// <summary>
    /// Several files, named by an option, in the target directory.
    /// </summary>
    Option = Directory
  }
}
