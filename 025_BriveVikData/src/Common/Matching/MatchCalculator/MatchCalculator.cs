/*
 * Computes match results between key columns of two tables and caches them per argument set.
 * GetMatchResult(e) picks the quick or standard delegate. The two-argument overload returns a
 * cached entry while both tables' invalidation counts are unchanged. Otherwise it runs the
 * delegate, wrapped in a PerformanceMonitor action when one is set, and stores the result with the
 * counts read afterwards. Invalidate drops the entries for one component or the whole cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Matching.MatchCalculator.Implementations;

namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    public class MatchCalculator : IMatchCalculator
    {
        /// <summary>
        /// Instance delegates are copied from the static defaults at construction, so a later
        /// change to a static default affects only calculators created afterwards.
        /// </summary>
        public MatchCalculationFunc StandardMatchCalculation { get; set; } = DefaultStandardMatchCalculation;

        public static MatchCalculationFunc DefaultStandardMatchCalculation { get; set; } = DefaultMatchCalculation.Instance.GetMatchResult;

        public MatchCalculationFunc QuickMatchCalculation { get; set; } = DefaultQuickMatchCalculation;

        public static MatchCalculationFunc DefaultQuickMatchCalculation { get; set; } = Implementations.QuickMatchCalculation.Instance.GetMatchResult;

        public MatchResult GetMatchResult(MatchCalculationArgs e)
        {
            MatchCalculationFunc f = StandardMatchCalculation;
            if (e.QuickCalculation)
                f = QuickMatchCalculation;

            return GetMatchResult(e, f);
        }

        public MatchResult GetMatchResult(MatchCalculationArgs e, MatchCalculationFunc matchCalculation)
        {
            if (matchCalculation == null)
                throw new InvalidOperationException("MatchCalculation == null");
            // Missing tables get the shared MatchResult.Error, and nothing is cached under an
            // incomplete key.
            if (e.SourceTable == null || e.TargetTable == null)
                return MatchResult.Error;

            MatchResultEx mrex;
            // A cached null or a stale entry falls through to recalculation. Example: the cached
            // counts are 3 and 7 and the source now reports 4, so IsUpToDate fails and the
            // delegate runs again.
            if (_entries.TryGetValue(e, out mrex))
            {
                if (mrex != null)
                    if (IsUpToDate(mrex, e))
                        return mrex;
            }

            string msg = null;
            // The message is built once so that BeginAction and EndAction receive the same string;
            // UseAnonymousCaptions leaves out table and column names.
            if (PerformanceMonitor != null)
            {
                string calcmethod = e.QuickCalculation ? "schnell" : "standard";
                Func<object, string> refname =
                    o => o is ILTComponent lc ? lc.Caption : o?.ToString();
                msg = PerformanceMonitor.UseAnonymousCaptions
                    ? "Berechnung eines Matchings"
                    : "Berechnung des Matchings (" + calcmethod + ") " +
                      refname(e.SourceTable) + "." + e.SourceKeyColumnName + "<->" +
                      refname(e.TargetTable) + "." + e.TargetKeyColumnName;
                PerformanceMonitor.BeginAction(msg);
            }

            // EndAction is called for the begun action even if the calculation throws.
            MatchResult mr;
            try
            {
                mr = matchCalculation(e);
            }
            finally
            {
                if (PerformanceMonitor != null)
                    PerformanceMonitor.EndAction(msg);
            }

            // Overwrites any stale entry; if the delegate returned null, null is cached and
            // returned.
            MatchResultEx mr2 = ToMatchResultEx(mr, e);
            _entries[e] = mr2;
            return mr2;
        }

        public void Invalidate(ILTComponent c)
        {
            // Keys are copied to an array first, because removing entries while enumerating Keys
            // would throw; tables are compared by reference.
            MatchCalculationArgs[] rmkeys =
                _entries
                    .Keys
                    .Where(_k => _k.SourceTable == c || _k.TargetTable == c)
                    .ToArray();
            foreach (var rmkey in rmkeys)
                _entries.Remove(rmkey);
        }

        private static Dictionary<MatchCalculationArgs, MatchResultEx> CreateEntriesDictionary()
        {
            return
                new Dictionary<MatchCalculationArgs, MatchResultEx>(
                    MatchCalculationArgsEqualityComparer.Instance);
        }

        public void Invalidate()
        {
            _entries = CreateEntriesDictionary();
        }

        public PerformanceMonitor PerformanceMonitor { get; set; }

        Dictionary<MatchCalculationArgs, MatchResultEx> _entries =
            CreateEntriesDictionary();

        /// <summary>
        /// A cached result that also records the invalidation counts of both tables at the time it
        /// was stored.
        /// </summary>
        private class MatchResultEx : MatchResult
        {
            public long SourceDataSourceInvCnt;
            public long TargetDataSourceInvCnt;
        }

        /// <summary>
        /// All six counts and the error flag are carried into the cached result.
        /// </summary>
        private static MatchResultEx ToMatchResultEx(MatchResult mr, MatchCalculationArgs e)
        {
            if (mr == null)
                return null;

            var result = new MatchResultEx()
            {
                MatchedSourceRecordCount = mr.MatchedSourceRecordCount,
                MatchedTargetRecordCount = mr.MatchedTargetRecordCount,
                UnmatchedSourceRecordCount = mr.UnmatchedSourceRecordCount,
                UnmatchedTargetRecordCount = mr.UnmatchedTargetRecordCount,
                EmptySourceRecordCount = mr.EmptySourceRecordCount,
                EmptyTargetRecordCount = mr.EmptyTargetRecordCount,
                InError = mr.InError,

                SourceDataSourceInvCnt = DataSourceChangedChecker.GetInvalidationCount(e.SourceTable),
                TargetDataSourceInvCnt = DataSourceChangedChecker.GetInvalidationCount(e.TargetTable),
            };
            return result;
        }

        private static bool IsUpToDate(MatchResultEx mex, MatchCalculationArgs e)
        {
            // A table without a known count always reports a change, so its results are recomputed
            // on every call.
            if (DataSourceChangedChecker.IsDataSourceChanged(e.SourceTable, mex.SourceDataSourceInvCnt))
                return false;

            if (DataSourceChangedChecker.IsDataSourceChanged(e.TargetTable, mex.TargetDataSourceInvCnt))
                return false;

            return true;
        }
    }
}
