/*
 * Two type converters map the FileOutputOptions values FlatFolder and HierarchicalFolders to
 * display captions taken from resources. They differ only in the caption of the hierarchical
 * option, and neither one lists None.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.App.Reporting.IterationController.Internal
{
    public class FileOutputOptionsConverter : KlartextTypeConverter
    {
        public FileOutputOptionsConverter()
            : base(new object[] { FileOutputOptions.FlatFolder, FileOutputOptions.HierarchicalFolders },
                new string[] {
                    Report_Resources.AllesInZielordner,
                    Report_Resources.UnterordnerHierarchisch}
                )
        {
        }
    }

    public class FileOutputOptionsConverterKombi : KlartextTypeConverter
    {
        /// <summary>
        /// Same two values as FileOutputOptionsConverter, with the combined-subfolder caption for
        /// HierarchicalFolders.
        /// </summary>
        public FileOutputOptionsConverterKombi()
            : base(new object[] { FileOutputOptions.FlatFolder, FileOutputOptions.HierarchicalFolders },
                new string[] {
                    Report_Resources.AllesInZielordner,
                    Report_Resources.UnterordnerKombi}
                )
        {
        }
    }
}
