/*
 * Picks default tables, columns, layers, maps and aggregation modes so that an analysis editor
 * wizard starts with preselected choices. Column selection filters candidates through CanUseColumn
 * and ranks them with GetColumnScore, keeping the first column that has the highest score. The
 * second-column variant reruns the same search with the first result forbidden. Layer choices walk
 * the lists offered by the editing controller and leave out analysis result layers.
 */
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Utilities;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Enumerators;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Collections.Generic;
using System.Linq;
using AggregationMode = BriveVik.Data.Aggregation.AggregationMode;

namespace BriveVik.Maps.Analysis
{
    /// <summary>Diese Klasse kann Daten vorschlagen, um die Bedienung eines Analyseeditor-Wizard zu vereinfachen.</summary>
    public class EditorPreselectionHelper
    {
        /// <summary>
        /// Returns the first table after optional sorting (or in the controller's order when sorter
        /// is null), and null when there is no table.
        /// </summary>
        public static ILTComponent GetInitialTableProvider(IAnalysisEditingController oNav, IComparer<ILTComponent> sorter)
        {
            List<ILTComponent> tableProviders = oNav.GetTables().Cast<ILTComponent>().ToList();
            if (tableProviders == null || tableProviders.Count == 0)
                return null;

            if (sorter != null)
                tableProviders.Sort(sorter);

            return tableProviders[0];
        }

        private class LayerSorter : IComparer<ILTComponent>
        {
            private int GetBaseOrder(ILTComponent x)
            {
                if (x is GeographicLayer)
                    return 1;
                return 0;
            }

            public int Compare(ILTComponent x, ILTComponent y)
            {
                int orderX = GetBaseOrder(x);
                int orderY = GetBaseOrder(y);
                if (orderX != orderY)
                    return orderX.CompareTo(orderY);
                return x.Caption.CompareTo(y.Caption);
            }
        }

        /// <summary>
        /// Rejects enum types, types that are not IConvertible, strings unless allowed, names
        /// already chosen and hidden columns; every other column is a candidate.
        /// </summary>
        private static bool CanUseColumn(Column dc, List<string> forbiddenColumns, bool bAllowStrings)
        {
            if (dc.DataType.IsEnum)
                return false;// bis jetzt können wir enums noch nicht brauchen

            if (!dc.DataType.MatchType(typeof(IConvertible)))
                return false;

            if (dc.DataType == typeof(string) && !bAllowStrings)
                return false;

            if (forbiddenColumns.Contains(dc.Name))
                return false; // das wurde bereits ausgewählt...

            if (dc.Hidden)
                return false;

            return true;
        }

        /// <summary>
        /// Doubles rank above strings, and strings rank above every other convertible type.
        /// </summary>
        private static int GetColumnScore(Column dc)
        {
            if (dc.DataType == typeof(double))
                return 100;

            if (dc.DataType == typeof(string))
                return 50;

            return 0;
        }

        public static string GetInitialDataColumn(IDataSource oRtp, List<string> forbiddenColumns)
        {
            if (oRtp == null)
                return null;
            IDataSource ds = oRtp.ToDataSource();
            if (ds == null)
                return null;
            return GetInitialDataColumn(ds.Columns, forbiddenColumns);
        }

        /// <summary>
        /// The best score starts at -1, so even a column scoring 0 is taken, and the strict
        /// comparison keeps the earlier column on ties. Example: int A, string B, double C and
        /// double D score 0, 50, 100 and 100, so C is returned.
        /// </summary>
        public static string GetInitialDataColumn(IEnumerable<Column> dcc, List<string> forbiddenColumns)
        {
            if (dcc == null)
                return null;

            var iBestScore = -1;
            Column currBestColum = null;
            foreach (Column dc in dcc)
            {
                if (CanUseColumn(dc, forbiddenColumns, true) == false)
                    continue; // nicht in Frage

                int currScore = GetColumnScore(dc);
                if (currScore > iBestScore)
                {
                    iBestScore = currScore;
                    currBestColum = dc;
                }
            }


            if (currBestColum == null)
                return null;

            return currBestColum.Name;
        }

        public static string GetInitialDataColumn(IDataSource oRtp)
        {
            return GetInitialDataColumn(oRtp, new List<string>());
        }

        public static string GetInitialDataColumn(IEnumerable<Column> dcc)
        {
            return GetInitialDataColumn(dcc, new List<string>());
        }

        /// <summary>
        /// Forbids the name chosen for the first column, so with only one usable column the result
        /// is null.
        /// </summary>
        public static string GetInitialSecondDataColumn(IDataSource oRtp)
        {
            var sFirst = GetInitialDataColumn(oRtp);
            var oForbidden = new List<string>();
            oForbidden.Add(sFirst);
            return GetInitialDataColumn(oRtp, oForbidden);
        }



        /// <summary>
        /// Only the names of visible convertible columns are accepted by the predicate handed to
        /// the key matching.
        /// </summary>
        public static string GetInitialKeyColumn(IDataSource oRtp, GeographicLayer oLayer)
        {
            // 1. Wähle alle Spalten, die konvertierbar sind
            var availableColNames = oRtp.VisibleConvertibleColumns().ToLookup(c => c.Name);

            string sRetVal = MatchCalculatorHelper.CalcBestKeyColumn(oRtp, oLayer, null,
                _cn => availableColNames.Contains(_cn),
                null);
            return sRetVal;
        }

        public static GeographicLayer GetInitialLayer(IAnalysisEditingController oNav, Func<WindowlessContainer, int> scoreFunc)
        {
            return GetInitialLayer(oNav.GetLayers(), scoreFunc);
        }

        /// <summary>
        /// The first non-analysis layer is accepted whatever its score, and later layers replace it
        /// only with a strictly higher score, so ties keep the earlier one. Without scoreFunc every
        /// score is 0, so the first non-analysis layer is returned, or null if there is none.
        /// </summary>
        public static GeographicLayer GetInitialLayer(IEnumerable<GeographicLayer> layers, Func<WindowlessContainer, int> scoreFunc)
        {
            GeographicLayer oRetVal = null;
            int currScore = int.MinValue;
            foreach (GeographicLayer l in layers)
            {
                if (l is AnalysisGeographicLayer)
                    continue; // möglicherweise Analyselayer die hier ausfallen müssen, wenn diese genutzt werden sollen

                int score = scoreFunc == null ? 0 : scoreFunc(l);
                if (oRetVal == null || (score > currScore))
                {
                    oRetVal = l;
                    currScore = score;
                }
            }
            return oRetVal;
        }

        /// <summary>
        /// The first map is taken as the start; after that only children of preferChildsOf are
        /// considered. A child replaces the current pick if it is selected, holds its control's
        /// selection target, or the current pick is not such a child. Example: maps A (not a
        /// child), B (child) and C (child, selected) give A, then B, then C.
        /// </summary>
        public static GeographicArea GetInitialMap(IAnalysisEditingController oNav, WindowlessContainer preferChildsOf)
        {
            GeographicArea oRetVal = null;
            foreach (GeographicArea c in oNav.GetMaps())
            {
                if (oRetVal != null && c.IsChildOf(preferChildsOf) == false)
                    continue;
                if (oRetVal == null || c.Selected || c.Control.SelectionTarget.IsChildOf(c) || oRetVal.IsChildOf(preferChildsOf) == false)
                {
                    oRetVal = (GeographicArea)c;
                }
            }
            return oRetVal;
        }


        /// <summary>
        /// Returns the first non-analysis layer whose logical layer is an ILogicalAreaLayer,
        /// regardless of scoreFunc; only when there is none does the scored choice of
        /// GetInitialLayer decide.
        /// </summary>
        public static GeographicLayer GetInitialGeocodingLayer(IAnalysisEditingController oNav, GeographicArea map, Func<WindowlessContainer, int> scoreFunc)
        {
            foreach (GeographicLayer l in oNav.GetLayers())
            {
                if (l is AnalysisGeographicLayer)
                    continue; // Analyseergebnis kann hier nicht verwendet werden

                if (l.LogicalLayer.GetType().MatchType(typeof(ILogicalAreaLayer)))
                    return l;
            }
            return GetInitialLayer(oNav, scoreFunc);
        }

        /// <summary>
        /// Convertible non-string types give Sum; strings, other types and null give Count.
        /// </summary>
        public static AggregationMode GetInitialAggregationMode(Type selectedColumnDataType)
        {
            if (selectedColumnDataType != null)
            {
                if (selectedColumnDataType.MatchType(typeof(IConvertible)) && selectedColumnDataType != typeof(string))
                    return AggregationMode.Sum;
            }
            else
                return AggregationMode.Count;
            return AggregationMode.Count;
        }
    }
}
