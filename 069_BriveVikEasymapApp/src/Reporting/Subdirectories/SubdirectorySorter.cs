/*
 * Sorts the files a report produced into subfolders named after the map elements they were made
 * for. AddCreatedFile records each file with an area index and leaves it in place.
 * FileProductionComplete then maps each index to an element key through the report's geographic
 * iteration controller. It builds one relative folder path for each chain of upper aggregation
 * structures, copies the file into every path but the first, and finally moves it into the first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Common.Strings;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.App.Doc;
using System.IO;

namespace BriveVik.Easymap.App.Reporting.Subdirectories
{
    public class SubdirectorySorter : IFileProductionMonitor
    {
        /// <summary>
        /// Maps each file's full path to the area index it was made for; a path added twice keeps
        /// its last index.
        /// </summary>
        IDictionary<string, uint> m_generatedFiles = new Dictionary<string, uint>();

        public SubdirectorySorter(IMapBasedReport report, EMDocument document)
        {
            Report = report;
            Document = document;
        }

        public EMDocument Document { get; set; }

        public IMapBasedReport Report { get; set; }

        public void AddCreatedFile(string s, uint createdFor)
        {
            m_generatedFiles[s] = createdFor;
        }

        void IFileProductionMonitor.AddCreatedFile(string s, object createdForObjectKey)
        {
            // Convert.ToUInt32 throws for a key that cannot be converted to an unsigned 32-bit
            // number.
            AddCreatedFile(s, Convert.ToUInt32(createdForObjectKey));
        }


        public void FileProductionComplete()
        {
            foreach (var kv in m_generatedFiles)
            {
                var subPaths = GetSubPaths(kv.Value);
                if (subPaths != null)
                {
                    var n = subPaths.Length;
                    // An element that yields no path leaves its file where it is.
                    if (n > 0)
                    {
                        for (int i = 1; i < n; i++)
                        {
                            string targetFile = GetNewFilename(kv.Key, subPaths[i]);
                            EnsureDirectory(targetFile);
                            // An existing target from an earlier run is overwritten.
                            File.Copy(kv.Key, targetFile, true);
                        }
                        // The move comes after all copies because they read from the source file;
                        // File.Move does not replace an existing target, so one left from an
                        // earlier run is deleted first.
                        string targetFileOriginal = GetNewFilename(kv.Key, subPaths[0]);
                        EnsureDirectory(targetFileOriginal);
                        if (File.Exists(targetFileOriginal))
                            File.Delete(targetFileOriginal);
                        File.Move(kv.Key, targetFileOriginal);
                    }
                }
            }
        }

        private void EnsureDirectory(string filename)
        {
            string dir = Path.GetDirectoryName(filename);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        private string GetNewDirectory(string currentFilename, string subPath)
        {
            string dir = Path.GetDirectoryName(currentFilename);
            string newDir = Path.Combine(dir, subPath);

            return newDir;
        }

        /// <summary>
        /// Keeps the file name and places the file under the subpath relative to its own folder,
        /// e.g. C:\out\p1.pdf with subpath B\A gives C:\out\B\A\p1.pdf.
        /// </summary>
        private string GetNewFilename(string currentFilename, string subPath)
        {
            return Path.Combine(GetNewDirectory(currentFilename, subPath), Path.GetFileName(currentFilename));
        }

        private string ElemToPath(ILayerElement lel)
        {
            // Double quotes are stripped from the element's text, and FilenameHelper replaces the
            // characters it rejects with an underscore, so one element name forms one folder
            // level.
            var s = lel.ToString().Replace("\"", string.Empty);
            return FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly(s, "_");
        }

        /// <summary>
        /// Recurses upward and yields one path per chain of upper structures, e.g. element A whose
        /// key belongs to key B in a single upper structure with nothing above it yields
        /// Path.Combine("B", "A"). An element belonging to two keys gives two paths, so its file
        /// gets copied; one belonging to no key in any upper structure gives no path.
        /// </summary>
        private IEnumerable<string> GetHierarchicalUpperPaths(AggregationStructure ast, object key)
        {
            string path = ElemToPath(ast.Elements[key]);

            var upperStructures = StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(ast, Document.AggregationStructureManager.Strukturen));

            // With no upper structure, the element's own name is the whole path and the recursion
            // ends.
            if (upperStructures.FirstOrDefault() == null)
            {
                yield return path;
                yield break;
            }

            foreach (var upperStructure in upperStructures)
            {
                foreach (var belongsKey in upperStructure.Reference.BelongsTo(key))
                {
                    foreach (var upperPath in GetHierarchicalUpperPaths(upperStructure, belongsKey))
                    {
                        yield return Path.Combine(upperPath, path);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when there is no report, or no geographic layer iteration controller or
        /// layer, which makes FileProductionComplete skip the file.
        /// </summary>
        private string[] GetSubPaths(uint n)
        {
            if (Report == null)
                return null;

            var geogrit = Report.IterationController as GeographicLayerIterationController;
            if (geogrit == null || geogrit.Layer == null) return null;

            var aggrLayer = geogrit.Layer.LogicalLayer as AggregationBaseLayer;
            var key = geogrit.GetElementKey(n);

            // A layer that is not an aggregation layer gives a single folder named after the
            // element, with no hierarchy above it.
            if (aggrLayer == null)
                return new string[] { ElemToPath(geogrit.Layer.LogicalLayer.Elements[key]) };

            return GetHierarchicalUpperPaths(aggrLayer.Structure, key).ToArray();
        }
    }
}
