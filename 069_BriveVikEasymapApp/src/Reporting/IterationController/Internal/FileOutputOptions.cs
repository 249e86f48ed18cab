using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Reporting.IterationController.Internal {
    /// <summary>
    /// Whether exported files go into one folder or into nested folders.
    /// </summary>
    public enum FileOutputOptions { FlatFolder, HierarchicalFolders,
        // Name the region report uses for the flat folder (no folder hierarchy).
        None = FlatFolder }
}
