using System;
using System.Collections.Generic;
using System.Diagnostics;
using BriveVik.Common.Interfaces;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using System.ComponentModel;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
    /// <summary>
    /// ISimpleAssignment adapter for Easymap's AssignmentHelper class that
    /// highly optimizes the assignment process for use in an optimization
    /// algorithm. The purpose is to facilitate the work with hundreds of thousands
    /// of single assignments per second.
    /// </summary>
    public class OptimierungAssignmentAdapter : ISimpleAssignment
    {
        private EMDocument m_doc;
        private Dictionary<AggregationStructure, bool> m_bUseMultiAssignForDestination;
        private bool m_bDoTracesVorher;

        /// <summary>
        /// One queued assignment, held until EndComplexAssignment applies the series in a single
        /// pass.
        /// </summary>
        [DebuggerDisplay("baseKey={baseKey}, destinationKey={destinationKey}, Type = {GetType()}")]
        private class __AusstehendeZuordnung :
            IComparable
        {
            public AggregationStructure destination;
            public object baseKey;
            public object destinationKey;

            public __AusstehendeZuordnung(
                AggregationStructure destination, object baseKey, object destinationKey)
            {
                this.destination = destination;
                this.baseKey = baseKey;
                this.destinationKey = destinationKey;
            }

            int IComparable.CompareTo(object obj)
            {
                var other = (__AusstehendeZuordnung)obj;
                // Ordering uses ToString(), so keys of different types with equal text sort
                // together; baseKey must not be null or this throws.
                return baseKey.ToString().CompareTo(other.baseKey.ToString());
            }
        }

        private List<__AusstehendeZuordnung> m_ausstehendeZuordnungen;

        public OptimierungAssignmentAdapter(EMDocument doc)
        {
            m_doc = doc;
        }


        /// <summary>
        /// This property specifies whether to use multi-assignment for a given
        /// destination structure. If no setting has been specified for m_doc,
        /// false is assumed
        /// </summary>
        /// <remarks>For performance reasons this method has assignment adapter scope and
        /// is not part of the ISimpleAssignment interface</remarks>
        public void SetUseMultiAssignForDestination(AggregationStructure ast, bool b)
        {
            if (m_bUseMultiAssignForDestination == null)
                m_bUseMultiAssignForDestination = new Dictionary<AggregationStructure, bool>();
            m_bUseMultiAssignForDestination[ast] = b;
        }

        /// <summary>
        /// Checks whether multi assignments are allowed for a given destination.
        /// </summary>
        public bool GetUseMultiAssignForDestination(AggregationStructure ast)
        {
            if (m_bUseMultiAssignForDestination == null)
                return false;
            bool b;
            if (!m_bUseMultiAssignForDestination.TryGetValue(ast, out b))
                return false;
            return b;
        }


        /// <remarks>For technical reasons this member has AssignmentHelper Adapter scope
        /// and is not part of the ISimpleAssignment interface</remarks>
        public IProgressReporterEx ProgressCallback { get; set; }

        /// <summary>
        /// Informs the AssignmentHelper that a complex assignment is about to begin.
        /// To derive performance advantages from the assignment helper, a series of
        /// assignment requests need to be initiated (maybe thousands of requests). This
        /// is the way for the AssignmentHelper to know that the requests of the assignment
        /// series are related to each other.
        /// </summary>
        /// <param name="ast">Destination structure of the upcoming requests</param>
        public void BeginComplexAssignment(AggregationStructure ast)
        {
            // Tracing is turned off for the whole series because hundreds of thousands of
            // assignments may follow.
            m_bDoTracesVorher = AggregationTrace.DoTraces;
            AggregationTrace.DoTraces = false;

            EMAggregationStructureComponent astEM = ast as EMAggregationStructureComponent;
            if (astEM != null && astEM.SperrungManager != null)
                astEM.SperrungManager.BeginDisable();

            IWritableReference wr = ast.Reference as IWritableReference;
            ISupportInitialize sp = wr as ISupportInitialize;
            if (sp != null) sp.BeginInit();

            // A fresh list discards any entries left from a series that was never ended.
            m_ausstehendeZuordnungen = new List<__AusstehendeZuordnung>();
        }

        /// <summary>
        /// Performs an assignment
        /// </summary>
        /// <param name="destination">Destination structure in which the destinationKey is located</param>
        /// <param name="baseKey">A key that uniquely</param>
        public void DoAssignment(AggregationStructure destination, object baseKey,
            object destinationKey, bool allowDelay)
        {
            // DBNull base keys are dropped without assigning anything.
            if (baseKey is DBNull) return;
        
            // Delayed entries are only queued between BeginComplexAssignment and
            // EndComplexAssignment; otherwise the assignment runs at once.
            if (allowDelay && m_ausstehendeZuordnungen != null)
            {
                m_ausstehendeZuordnungen.Add(new __AusstehendeZuordnung(
                    destination, baseKey, destinationKey));
            }
            else
            {
                IProgressReporterEx pe = new NullProgressReporter();

                var mai = GetUseMultiAssignForDestination(destination);

                AssignmentHelper.Assign(
                    destination,
                    (object aBaseKey) => { return object.Equals(aBaseKey, baseKey); },
                    pe,
                    destinationKey, mai, m_doc);
            }
        }

        public void EndComplexAssignment(AggregationStructure ast)
        {
            // A failure is held back until BeginInit/BeginDisable have been undone, then rethrown,
            // so the reference and lock manager are never left in batch mode.
            Exception exn = null;

            if (m_ausstehendeZuordnungen != null && m_ausstehendeZuordnungen.Count > 0)
            {
                // Sorting is required before any ZuordnungUeberListe call, which is why it happens
                // before AssignByFunction.
                m_ausstehendeZuordnungen.Sort();
                // All pending entries are applied against the destination of the first sorted
                // entry, so one series is expected to target a single structure.
                AggregationStructure destination = m_ausstehendeZuordnungen[0].destination;
                // ZuordnungUeberListe reads this field, so it has to be set before
                // AssignByFunction runs.
                m_bAllowMultiAssign = GetUseMultiAssignForDestination(destination);

                try
                {
                    AssignmentHelper.AssignByFunction(
                        destination,
                        (object key) => { return ZuordnungUeberListe(key).Count() > 0; },
                        ZuordnungUeberListe,
                        ProgressCallback, false, m_doc);
                }
                catch (Exception e)
                {
                    exn = e;
                }
            }

            // Clearing the list ends the series: later DoAssignment calls with allowDelay assign
            // immediately.
            m_ausstehendeZuordnungen = null;

            IWritableReference wr = ast.Reference as IWritableReference;
            ISupportInitialize sp = wr as ISupportInitialize;
            if (sp != null) sp.EndInit();

            // Removals buffered during a running batch update are committed here so deleted
            // references do not stay behind.
            ForceDeleteRemovedReferences(wr);

            EMAggregationStructureComponent astEM = ast as EMAggregationStructureComponent;
            if (astEM != null && astEM.SperrungManager != null)
                astEM.SperrungManager.EndDisable();

            AggregationTrace.DoTraces = m_bDoTracesVorher;

            if (exn != null)
                throw exn;
        }

        private static void ForceDeleteRemovedReferences(IWritableReference wr)
        {
            DataSourceReference dsr = wr as DataSourceReference;
            if (dsr?.DataSource == null)
                return;

            if (!dsr.DataSource.BatchUpdateRunning)
                return;

            dsr.DataSource.CommitRemove();
        }

        private bool m_bAllowMultiAssign;

        private IEnumerable<object> ZuordnungUeberListe(object baseKey)
        {
            var a = new __AusstehendeZuordnung(null, baseKey, null);
            // BinarySearch relies on the list having been sorted by the string form of baseKey in
            // EndComplexAssignment; the probe carries no destination because CompareTo reads only
            // baseKey.
            int i = m_ausstehendeZuordnungen.BinarySearch(a);
            if (i >= 0)
            {
                yield return m_ausstehendeZuordnungen[i].destinationKey;
            }
            else
            {
                // With multi-assign on, a key with no pending entry yields DBNull instead of
                // nothing, so the predicate in EndComplexAssignment still counts it as assigned.
                if (m_bAllowMultiAssign) yield return System.DBNull.Value;
            }


            // Several pending entries can share a baseKey and BinarySearch lands on any one of
            // them, so equal neighbours are collected on both sides of i.
            if (m_bAllowMultiAssign && i >= 0)
            {
                int j = i - 1;
                while (j >= 0 && object.Equals(m_ausstehendeZuordnungen[i].baseKey,
                    m_ausstehendeZuordnungen[j].baseKey))
                    yield return m_ausstehendeZuordnungen[j--].destinationKey;

                j = i + 1;
                while (j < m_ausstehendeZuordnungen.Count && object.Equals(m_ausstehendeZuordnungen[i].baseKey,
                    m_ausstehendeZuordnungen[j].baseKey))
                    yield return m_ausstehendeZuordnungen[j++].destinationKey;
            }
        }
    }
}
