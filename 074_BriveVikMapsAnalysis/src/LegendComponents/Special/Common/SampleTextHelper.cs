/*
 * Finds a short example label for one legend class. It scans table rows whose comparison-column
 * value the class's Analyse accepts, cuts each row's object label to its first non-empty line with
 * whitespace removed, and keeps the shortest. The map-based overload reads every row, and the
 * record-based one samples rows at a stride. The third overload resolves the column from an
 * EditedFeature and dispatches to one of them. Exceptions from a single row are swallowed, so that
 * row just yields no candidate.
 */
#nullable enable

using System;
using System.Text.RegularExpressions;
using BriveVik.Classify;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Data.Common;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
    public static class SampleTextHelper
    {
        // Wählt die erste nicht-leere Zeile nach dem Entfernen von Whitespaces
        private static string GetFirstNonemptyLine(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            // Whitespace is removed everywhere in the line, not only trimmed, so " Bad Ems\r"
            // yields "BadEms", and a trailing '\r' from CRLF text vanishes the same way.
            var r = new Regex(@"\s+");
            var tab = s.Split('\n');

            for (var i = 0; i < tab.Length; ++i)
            {
                var line = r.Replace(tab[i], string.Empty);
                if (line.Length != 0)
                {
                    return line;
                }
            }

            return string.Empty;
        }

        public static string GetSampleText(Werteklasse? wk, MapBasedAnalysis? ma, int nCmpCol)
        {
            if (ma?.GeoSelectedTable == null)
            {
                return string.Empty;
            }

            // A classless classification yields no sample, and with wk null no row can match
            // below, so the result is also empty.
            if (wk?.Klassifizierung?.Klassenlos ?? false)
            {
                return string.Empty;
            }

            var nIdCol = 0;
            DataSourceBase dsb = (DataSourceBase)ma.GeoSelectedTable;
            if (!dsb.Ready)
            {
                return string.Empty;
            }

            var s = string.Empty;
            for (var i = 0; i < dsb.Rows.Count; ++i)
            {
                if (wk?.Analyse(dsb[nCmpCol, i]) == true)
                {
                    try
                    {
                        // Column 0 holds the ID, which selects the layer element whose Index
                        // serves as the label index; a failed lookup or cast is caught below.
                        var nI = (int)ma.Layer.LogicalLayer.Elements[dsb[nIdCol, i]].Index;
                        var x = GetFirstNonemptyLine(ma.GetObjectLabel(nI));
                        // The shortest non-empty label wins and ties keep the earlier row, so
                        // labels "Bonn", "Ulm", "Köln" give "Ulm".
                        if (x.Length != 0 && (x.Length < s.Length || s.Length == 0))
                        {
                            s = x;
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return s;
        }

        public static string GetSampleText(Werteklasse? wk, RecordbasedAnalysis? ra, int nCmpCol, int maxDataInspected = 50)
        {
            if (maxDataInspected <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxDataInspected));
            }

            if (ra?.GeoReferencableSelectedTable == null)
            {
                return string.Empty;
            }

            if (ra.GeoReferencableSelectedTable is not MapBoundGeocodableTable dat)
            {
                return string.Empty;
            }

            var s = string.Empty;

            // Integer division keeps the inspected rows near maxDataInspected. For example, 1000
            // rows with 50 give stride 20 and read 50 rows, and 120 rows give stride 2 and read
            // 60. Fewer than 100 rows give stride 1, so every row is read.
            var stride = Math.Max(1, dat.Rows.Count / maxDataInspected);
            for (var i = 0; i < dat.Rows.Count; i += stride)
            {
                if (wk?.Analyse(dat[nCmpCol, i]) == true)
                {
                    try
                    {
                        // Here the row index itself is the label index, unlike the ID lookup in
                        // the map-based overload.
                        var x = ra.GetObjectLabel(i);
                        x = GetFirstNonemptyLine(x);

                        if (x.Length != 0 && (x.Length < s.Length || s.Length == 0))
                        {
                            s = x;
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }

            return s;
        }

        public static string? GetSampleText(Werteklasse? wk, IAnalysis a, EditedFeature ef)
        {
            if (a is not IKlassifizierteAnalyseImplementationProvider aa)
            {
                return null;
            }

            // Null means no comparison column was found, while the other overloads return empty
            // when simply no row matched.
            int nCmpCol = aa.AnalysisImplementation?.GetAspectIndexByEditedFeature(ef, EditedFeatureMatchMode.Contained) ?? -1;
            if (nCmpCol < 0)
            {
                return null;
            }

            if (a is MapBasedAnalysis ma)
            {
                return SampleTextHelper.GetSampleText(wk, ma, nCmpCol + 1); // First column is ID column
            }

            if (a is RecordbasedAnalysis ra)
            {
                var colName = ra.DataColumnNames[nCmpCol];
                // The aspect index becomes a column name, then that column's position in its data
                // source's own column list; a missing column or data source gives -1.
                int? i = ra.GeoReferencableSelectedTable.Columns[colName]?.DataSource?.Columns.IndexOf(ra.GeoReferencableSelectedTable.Columns[colName]);
                nCmpCol = i.GetValueOrDefault(-1);
                if (nCmpCol < 0)
                {
                    return null;
                }

                return SampleTextHelper.GetSampleText(wk, ra, nCmpCol);
            }

            return null;
        }
    }
}
