/*
 * Stores additional-layer proposals per source path in the application registry, each source under
 * its own subkey below Settings\AdditionalLayers. A "Count" value holds the number of entries, and
 * each entry is written as "Entry_i" from ToString and parsed back with FromString. UseSavedResult
 * reports whether Count was set for this source, and Clear removes the saved data of every source.
 */
using System.Collections.Generic;
using System.Web;
using System.Linq;
using BriveVik.Common.Registry;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Easymap.App.Factories.Dialogs
{
    public class AdditionalLayerRegistry
    {
        const string RegistryPathBase = @"Settings\AdditionalLayers";
        public AdditionalLayerRegistry(string sourcePath)
        {
            SourcePath = sourcePath;
        }
        public static void Clear()
        {
            BriveVik.Common.Registry.Registry.Default.RemovePath(RegistryPathBase);
        }
        public string SourcePath { get; private set; }
        /// <summary>
        /// UrlEncode turns backslashes and other special characters into escapes, so a source path
        /// forms one subkey rather than nested ones. For example "C:\a" becomes "C%3a%5ca".
        /// </summary>
        private string RegistryPath => RegistryPathBase + @"\" + HttpUtility.UrlEncode(SourcePath);
        public bool UseSavedResult
        {
            get
            {
                if (SourcePath == null) return false;
                var hasEntry = BriveVik.Common.Registry.Registry.Default.IsValueUserSet(RegistryPath, "Count");
                return hasEntry;
            }
        }
        public IEnumerable<AdditionalLayersProposalResult> AdditionalLayersProposals
        {
            get
            {
                // Without a source path nothing is read, and the setter writes nothing either.
                if (SourcePath == null) yield break;
                int count = BriveVik.Common.Registry.Registry.Default.ReadValue(RegistryPath, "Count", 0);
                for (int i = 0; i < count; i++)
                {
                    var s = BriveVik.Common.Registry.Registry.Default.ReadValue(RegistryPath, string.Format("Entry_{0}", i), (string)null);
                    // Missing entries are skipped, so fewer results than Count can come back.
                    if (s == null) continue;
                    AdditionalLayersProposalResult aplr = AdditionalLayersProposalResult.FromString(s);
                    yield return aplr;
                }
            }
            set
            {
                if (SourcePath == null) return;
                // The value is enumerated twice, once here to count it and again when writing.
                int count = value == null ? 0 : value.Count();
                BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, "Count", count);
                // A null value stores Count 0. Older Entry_ values remain but are never read
                // beyond Count.
                if (value == null) return;
                var i = 0;
                foreach (var aplr in value)
                    BriveVik.Common.Registry.Registry.Default.WriteValue(RegistryPath, string.Format("Entry_{0}", i++), aplr.ToString());
            }
        }
    }
}
