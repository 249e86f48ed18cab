using System;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Defines OGR global Configuration options. This properties are used for every shapefile and
    /// every drawing operation.
    /// </summary>
    public partial class Configuration
    {
        /// <summary>
        /// ogr allows to ignore quadtrees, that contain Invalid Features. Setting this Flag, causes an
        /// ogr exeption, if a quadtree with the wrong statistic is detected.
        /// </summary>
        public static Boolean ThrowExceptionForInvalidQix
        {
            // Stored in a static field of Module1, so the setting is shared by all datasets in the
            // process.
            get { return Module1.g_bThrowExceptionForInvalidQix; }
            set { Module1.g_bThrowExceptionForInvalidQix = value; }
        }

        /// <summary>
        /// ogr Library uses, by default, floats for numeric types. For better precision, you
        /// should set this flag to true.
        /// </summary>
        public static Boolean ConvertAllNumericTypesToDouble
        {
            // Shared process-wide in the same way as the other options here; a single dataset
            // cannot override it.
            get { return Module1.g_bConvertAllNumericTypesToDouble; }
            set { Module1.g_bConvertAllNumericTypesToDouble = value; }
        }


        /// <summary>
        /// 2013-11-08 ogr Library, when a Projektion was read from shapefile (.prj), checks *.gdal_csv
        /// Files, to find out, if there is a equiv. GEOGCS/PROJCS-string in these files. If the
        /// Projection was not represented, the NearestNeighbour-method is invoked. This is extremely
        /// time consuming. If you provide the right projections in *.gdal_csv, then this method
        /// is not required and should be disabled, because it creates extremely long gaps until the
        /// complete projection-method have finished.
        /// </summary>
        public static Boolean CheckProjectionSettings
        {
            // Setting this to false skips the slow nearest-match search over the projection
            // tables. It affects every shapefile read afterwards.
            get { return Module1.ko; }
            set { Module1.ko = value; }
        }
    }
}
