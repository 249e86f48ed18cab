/*
 * Decides whether an analysis can be spatially indexed through its logical layer, and builds a
 * LogicalLayerSpatialIndex for a result table. An analysis qualifies only when it is an Analysis
 * whose AnalyseLayer is an AnalysisGeographicLayer with a non-null LogicalLayer.
 */
using BriveVik.Maps.Analysis.Data;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.Data.Indexing
{
    class AnalysisSpatialIndexOnLogicalLayerHelper
    {
        public static bool IsSupported(IAnalysis a)
        {
            return GetLogicalLayer(a) != null;
        }

        private static ILogicalLayer GetLogicalLayer(IAnalysis analyse)
        {
            var analyse2 = analyse as Analysis;
            var al = analyse2?.AnalyseLayer as AnalysisGeographicLayer;
            if (al != null)
            {
                return al.LogicalLayer;
            }

            return null;
        }

        /// <summary>
        /// The assertion expects a logical layer whose dimension is not None, but the index is
        /// constructed even when the assertion does not hold.
        /// </summary>
        public static LogicalLayerSpatialIndex CreateSpatialIndex(string name, ResultTable resultTable)
        {
            var ll = GetLogicalLayer(resultTable?.Analyse);

            TraceHelper.Assert(ll != null && ll.GetGeometricDimension() != GeometricDimension.None);

            var result = new LogicalLayerSpatialIndex(name, resultTable, ll);
            return result;
        }
    }
}
