using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.App.Reporting
{
    /// <summary>
    /// Display texts of the report's directory structure: all files in the target folder, or
    /// sorted into hierarchical subfolders.
    /// </summary>
    public class FileOutputOptionsConverter : KlartextTypeConverter
    {
        public FileOutputOptionsConverter()
            : base(new object[] { EMSimpleReport.FileOutputOptions.FlatFolder, EMSimpleReport.FileOutputOptions.HierarchicalFolders },
                   new string[] { Report_Resources.AllesInZielordner, Report_Resources.UnterordnerHierarchisch })
        {
        }
    }
}
