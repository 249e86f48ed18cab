using System;
using System.Collections.Generic;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Defines, whether open pathSpecific gdal-options for subdirectories of a shapefile or
    /// open layer.
    /// </summary>
    public class PathSpecificOption
    {
        /// <summary>
        /// returns a string, that defines the region in the drivers underlying file-physics that has
        /// to be handled different.
        /// </summary>
        public String PathPrefix;

        /// <summary>
        /// returns a string, that defines the behaviour in this region.
        /// </summary>
        public String Key;

        /// <summary>
        /// returns how it will be changed.
        /// </summary>
        public String Value;
    };

    public class OpenArgs
    {
        public OpenArgs(String filename)
        {
            // Defaults are set before the name is checked: default feature handling, an empty
            // sibling list and read-only opening.
            FeatureHandling = FeatureHandling.Default;
            SiblingFiles = new List<String>();
            OpenFlags = OpenFlags.OF_READONLY;

            // An empty name raises ArgumentNullException as well, not ArgumentException.
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException("filename");
            }

            Filename = filename;
        }

        public String Filename;

        public String GDALEncryptionKey;

        /// <summary>
        /// if open non-multilayer format or you're interested in a special layer.
        /// </summary>
        public String Layername;

        /// <summary>
        /// in specific open modia, for example Excel, Access, SPS, the real file
        /// is verborgen within an outer file. Then the result must be typed
        /// Dataset and not Shapefile. Nevertheless you'll have to specify the outer
        /// file and write it to this member. You'll have to specify the filesystem
        /// container with a unix styled path like archive.rar/dir/file.csv. If this member
        /// is used, the Fileneame-Property points to that very file.
        /// </summary>
        public String OriginalFilename;

        /// <summary>
        /// returns the initial Spatial-Reference String.
        /// </summary>
        public String SpatialReference;

        /// <summary>
        /// returns the forcely to use gdaldrivername.
        /// </summary>
        public String ForceDrivername;

        /// <summary>
        /// returns the flags used to open the dataset
        /// </summary>
        public OpenFlags OpenFlags;

        public String OpenOptions;

        /// <summary>
        /// Unlike SiblingFiles, this list starts as null and must be created before options can be
        /// added.
        /// </summary>
        public List<PathSpecificOption> PathSpecificOptions;

        public FeatureHandling FeatureHandling;

        public List<String> SiblingFiles;
    }
}
