/*
 * Ranks the columns of a source table as key candidates against a target table.
 * CalcKeyColumnMatchings runs a quick match for each column that passes the filter and scores it.
 * CalcBestKeyColumns sorts those scores and keeps the top entries, and CalcBestKeyColumn takes the
 * first of them. CalcAmpelValue turns one quick match into a traffic-light value. A method given
 * no calculator creates a new one, so cached results carry across calls only when the caller
 * passes its own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BriveVik.Data.Common.Matching.MatchCalculator.Implementations;
using BriveVik.Data.List;

namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    public static class MatchCalculatorHelper
    {
        /// <summary>
        /// Calculates a name for an key-column which matches between sourceTable and targetTable.
        /// </summary>
        /// <param name="matchCalculator">If null, a new MatchCalculator is used.</param>
        public static string CalcBestKeyColumn(
            object sourceTable, object targetTable,
            string targetKeyColumnName = null,
            Predicate<string> sourceColumnFilter = null,
            IMatchCalculator matchCalculator = null)
        {
            var kvs = CalcBestKeyColumns(1, sourceTable, targetTable, targetKeyColumnName, sourceColumnFilter, matchCalculator);
            // Returns null when no column passed the filter or the source exposes no properties.
            return kvs.FirstOrDefault();
        }

        public static IEnumerable<string> CalcBestKeyColumns(
            int count,
            object sourceTable, object targetTable,
            string targetKeyColumnName = null,
            Predicate<string> sourceColumnFilter = null,
            IMatchCalculator matchCalculator = null)
        {
            // Descending order puts the highest score first; a count of zero or less gives an
            // empty array.
            string[] kvs =
                CalcKeyColumnMatchings(sourceTable, targetTable, targetKeyColumnName, sourceColumnFilter, matchCalculator)
                    .OrderByDescending(_kvp => _kvp.Value)
                    .Take(count)
                    .Select(_kvp => _kvp.Key)
                    .ToArray();
            return kvs;
        }

        /// <summary>
        /// Retrieves a Dictionary that contains a percentage value for each key-column
        /// which matches sourceTable and targetTable.
        /// </summary>
        /// <param name="matchCalculator">If null, a new MatchCalculator is used.</param>
        /// <exception cref="ArgumentException">Thrown if sourceTable does not implement
        /// ITypedList</exception>
        public static Dictionary<string, float> CalcKeyColumnMatchings(
            object sourceTable,
            object targetTable,
            string targetKeyColumnName = null,
            Predicate<string> sourceColumnFilter = null,
            IMatchCalculator matchCalculator = null)
        {
            // The candidate columns are the item properties this ITypedList reports, so a column
            // it does not expose is never scored.
            ITypedList tl = ListHelper.GetTypedList(sourceTable);
            if (tl == null)
                throw new ArgumentException("e.SourceTable muss ITypedList implementieren");

            PropertyDescriptorCollection pds = tl.GetItemProperties(null);

            var sw1 = Environment.TickCount;

            var cols = new Dictionary<string, float>(pds.Count);

            if (matchCalculator == null)
                matchCalculator = new MatchCalculator();
            for (int i = 0; i < pds.Count; i++)
            {
                int sw2 = Environment.TickCount;
                var pd = pds[i];
                // A column rejected by the filter gets no entry, so it can never be returned as a
                // best key.
                if (sourceColumnFilter == null || sourceColumnFilter(pd.Name))
                {
                    var args = new MatchCalculationArgs
                    {
                        SourceTable = sourceTable,
                        SourceKeyColumnName = pd.Name,
                        TargetTable = targetTable,
                        QuickCalculation = true,
                        TargetKeyColumnName =
                            targetKeyColumnName ?? targetKeyColumnName,
                    };
                    // All columns go through one calculator, so a calculator passed in can answer
                    // repeated args from its cache.
                    var mr = matchCalculator.GetMatchResult(args);
                    // The weights favour source coverage and keep scores between 0 and 100.
                    // Example: source 80% and target 50% give 0.9*80 + 0.1*50 = 77.
                    float p = 0.9f * mr.GetMatchedSourcePercent() + 0.1f * mr.GetMatchedTargetPercent();
                    cols[pd.Name] = p;
                }
            }
            var sw3 = Environment.TickCount;
            return cols;
        }

        /// <summary>
        /// Calculates an AmpelValue for a single key-column. 
        /// </summary>
        /// <param name="matchCalculator">If null, a new MatchCalculator is used.</param>
        public static AmpelValues CalcAmpelValue(object sourceTable, string columnName, object targetTable, string targetKeyColumnName = null, IMatchCalculator matchCalculator = null)
        {
            if (matchCalculator == null)
                matchCalculator = new MatchCalculator();
            var args = new MatchCalculationArgs
            {
                SourceTable = sourceTable,
                SourceKeyColumnName = columnName,
                TargetTable = targetTable,
                QuickCalculation = true,
                TargetKeyColumnName =
                    targetKeyColumnName ?? targetKeyColumnName,
            };
            MatchResult mr = matchCalculator.GetMatchResult(args);
            // A null result from the calculator maps to Invalid instead of throwing.
            AmpelValues av = mr?.Ampel ?? AmpelValues.Invalid;
            return av;
        }
    }
}
