/*
 * Reads NAS files through the OGR-based physical map, accepting a file only when one of its first
 * lines mentions "adv-online". It reports no known feature count, no embedding and no support
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.OGRWrapper;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Strings;
namespace BriveVik.Maps.Providers.SHP.Physical
{
    public class NasPhysicalMap : OgrBasePhysicalMap
    {
        public NasPhysicalMap() : base()
        {
        }
        public NasPhysicalMap(BriveVik.OGRWrapper.Layer shpFile) : base(shpFile)
        {
        }
        protected override OgrGeoDataFormat GetGeoDataFormat()
        {
            return NASFormat.Instance;
        }
        #region overrides
        /// <summary>
        /// The reader is disposed on every return path because all three returns sit inside the
        /// using block.
        /// </summary>
        protected override bool AllowFile(string filename)
        {
            using (var reader = new StreamReader(filename))
            {
                {
                    string line;
                    int linecount = 0;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (line != null && line.ToLower().Contains("adv-online"))
                        {
                            return true;
                        }
                        linecount++;
                        if (linecount > 10)
                        {
                            return false;
                        }
                    }
                }
            }
            return false;
        }
        public override int GetFeatureCount(string path, string layerName)
        {
            // -1 stands for an unknown count, so no file is opened to count features.
            return -1;
        }
        protected override bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString)
        {
            return false;
        }

        protected override IEnumerable<string> InternalGetSupportFiles(string mainFilename)
        {
            // An empty sequence, so no companion files travel with the main file.
            yield break;
        }
        #endregion
    }
}
