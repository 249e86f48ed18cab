using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Browsing
{
    /// <summary>
    /// Finds distance-matrix files for a geography file across the given folders.
    /// </summary>
    public static class Distanzmatrizen
    {
        public static IEnumerable<string> GetDistanzmatrizen(BriveVik.BrinoVik.MGeographie melrania, IEnumerable<string> searchPaths)
        {
            // The same file can be found by several lookups, so duplicates are removed ignoring
            // case.
            return System.Linq.Enumerable.Distinct(InternalEnumerateDistanzmatrizen(melrania, searchPaths), System.StringComparer.CurrentCultureIgnoreCase);
        }

        #region internal
        // returns filenames matching the distancematrix names, uses the given path to build relative path to
        private static IEnumerable<string> InternalEnumerateDistanzmatrizen(MGeographie melrania, IEnumerable<string> searchPaths)
        {
            // Order matters: patterns bound in the geography come first, then the barrier-file
            // name, then a file named like the geography with the .dmx extension.
            foreach (var dmxFilename in InternalGetDistanzmatrizen(melrania.GetDistanceMatrices(), searchPaths))
                yield return dmxFilename;

            foreach (var dmxFilename in InternalGetDistanzmatrizenLegacy(melrania.GetBarrierenGeo(), searchPaths))
                yield return dmxFilename;

            //and even older without any real binding (just a filename)
            string filename = Path.GetFileName(Path.ChangeExtension(melrania.GetFileName(), ".dmx"));

            foreach (var dmxFilename in InternalGetDistanzmatrizenLegacy(filename, searchPaths))
                yield return dmxFilename;
        }

        #region InternalGetDistanzmatrizen

        /// <summary>
        /// Each pattern is searched in every non-empty folder; null patterns are skipped.
        /// </summary>
        private static IEnumerable<string> InternalGetDistanzmatrizen(IEnumerable<string> dmxPatterns, IEnumerable<string> searchPaths)
        {
            foreach(var dmxPattern in dmxPatterns)
            {
                if (dmxPattern == null)
                    continue;

                foreach (var pfad in searchPaths)
                {
                    if (string.IsNullOrEmpty(pfad))
                        continue;

                    // Directory.GetFiles throws if a folder does not exist, which ends the
                    // enumeration.
                    foreach (var fn in Directory.GetFiles(pfad, dmxPattern))
                        yield return fn;

                    //erst am Ende, damit im Zweifelsfalle unbekannte Dmx-Dos > 16 führen schneller zu einem Ergebnis
                    //führt zu Konfikt, wenn matrix den namen der melrania identisch ist:
                    if (!(dmxPattern.ToLower().EndsWith(".*.dmx")))
                    {
                        // Also finds numbered variants, e.g. "net.dmx" becomes "net.*.dmx"; the
                        // pattern is lowercased first so the replace matches any casing.
                        string pattern2 = dmxPattern.ToLower().Replace(".dmx", ".*.dmx");
                        foreach (var fn in Directory.GetFiles(pfad, pattern2))
                            yield return fn;
                    }
                }
            }
        }

        /// <summary>
        /// Takes a semicolon-separated list of patterns; null or empty yields nothing.
        /// </summary>
        private static IEnumerable<string> InternalGetDistanzmatrizen(string? suchpfad, IEnumerable<string> searchPaths)
        {

            if (string.IsNullOrEmpty(suchpfad))
                return new string[0];

            suchpfad = suchpfad!.Trim();

            return InternalGetDistanzmatrizen(suchpfad.Split(';'), searchPaths);
        }

        /// <summary>
        /// suche in search path nach dmx namensähnlichen dateien
        /// </summary>
        /// <param name="barrierenGeo"></param>
        /// <param name="searchPaths"></param>
        /// <returns></returns>
        private static IEnumerable<string> InternalGetDistanzmatrizenLegacy(string? barrierenGeo, IEnumerable<string> searchPaths)
        {
            if (string.IsNullOrEmpty(barrierenGeo))
                return new string[0];

            // A barrier file "x.bar.melrania" maps to the pattern "x.dmx"; other names are used
            // lowercased as they are.
            string dmxPattern = barrierenGeo!.ToLower().Replace(".bar.melrania", ".dmx");

            return InternalGetDistanzmatrizen(new[] { dmxPattern }, searchPaths);
        }

        #endregion

        #endregion
    }
}
