using System;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Encapsulates access to some properties like the ResourcePath, where the gdal-data-directory is to be found.
    /// </summary>
    public partial class SearchPaths
    {
        /// <summary>
        /// This method returns the ressource-path for the ogr-data. 
        /// If the dll ogrlib is in the dll-search-path and the resource folder
        /// with the gdal-data-folder has the right name and location,
        /// it can be automatically found. In some cases you'll need
        /// to specify this path manually.
        /// </summary>
        public static String ResourcePath
        {
            // Returns the static field as it is, so callers must be prepared for a null path.
            get
            {
                return s_gdalCsvPath;
            }
            set
            {
                s_gdalCsvPath = value;
            }
        }

        private static String s_gdalCsvPath = null;
    }
}
