/*
 * Decides which optimisation types the wizard may offer for a given set of finer and wider
 * aggregation structures, and collects readable reasons when a type is refused. IsAvailable hands
 * each type to its own check. Those checks combine CanModifyAll (the reference and district
 * property store must be modifiable), tests that levels have areas or locations and, for full
 * reorganisation, a Bestandsschutz scan of the wider structures. That scan runs once per instance:
 * its result and reasons are cached in fields and replayed on later calls. Most checks stop at the
 * first failure and add one reason, but the locations check reports every level that fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public class OptimierungstypVerfuegbarkeit
    {
        enum StrukturRichtung { Wider, Finer }

        private IEnumerable<AggregationStructure> m_finerStructures;
        private IEnumerable<AggregationStructure> m_widerStructures;
        private AggregationStructureManager m_aggStMgr;
        /// <summary>
        /// Cache for InternalCheckBestandsschutz: the flag m_bHasBestandsschutzValid says the
        /// result is computed, and m_bestandsschutzReasons keeps its reasons for replay.
        /// </summary>
        private bool m_bHasBestandsschutz;
        private bool m_bHasBestandsschutzValid;
        private List<string> m_bestandsschutzReasons = new List<string>();

        public OptimierungstypVerfuegbarkeit(AggregationStructureManager aggStMgr, IEnumerable<AggregationStructure> finerStructures, IEnumerable<AggregationStructure> widerStructures)
        {
            m_aggStMgr = aggStMgr;
            m_finerStructures = finerStructures;
            m_widerStructures = widerStructures;
        }

        /// <summary>
        /// unavailableReasons is always a fresh list. A successful check leaves it empty, because
        /// reasons are added only on paths that return false, and an unknown type returns false
        /// with an empty list.
        /// </summary>
        public bool IsAvailable(EMOptimierungsoptionen.EMOptimierungstyp opt, out IEnumerable<string> unavailableReasons)
        {
            var temp = new List<string>();
            unavailableReasons = temp;
            switch (opt)
            {
                case EMOptimierungsoptionen.EMOptimierungstyp.AllesNeu:
                    return EnableNeuorganisation(temp);
                case EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen:
                    return EnableAusbalancieren(temp);
                case EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten:
                    return EnableOptNachStandorten(temp);
                case EMOptimierungsoptionen.EMOptimierungstyp.TopDown:
                    return EnableOptTopDown(temp);
                default:
                    return false;
            }
        }

        /// <summary>
		/// AggregationStructure liefert false, wenn sie noch keine elements hat (=noch keine Gebiete erfasst wurden)
		/// </summary>
		private static bool HasAreas(IGeographicStructure gs)
        {
            // Any structure that is not an AggregationStructure counts as having areas. A level
            // whose only element has a DBNull key yields false.
            var str = gs as AggregationStructure;
            if (str == null)
                return true;

            return str.Elements.Cast<ILayerElement>().Where(elem => !(elem.Key is System.DBNull)).FirstOrDefault() != null;
        }

        /// <summary>
        /// AggregationStructure liefert false, wenn keines ihrer Aggregate elements hat. Das heisst: Aggregate exist not or exist with any composing element.
        /// </summary>
        private static bool HasNonemptyAreas(IGeographicStructure gs)
        {
            var str = gs as AggregationStructure;
            if (str == null)
                return true;
            foreach(ILayerElement elem in str.Elements)
            {
                // Unlike HasAreas, an element counts only if its aggregate is also non-empty
                // according to IsAggregateEmpty.
                if (!(elem.Key is System.DBNull) && !str.IsAggregateEmpty(elem.Key))
                    return true;
            }
            return false;
        }

        private bool CheckBestandsschutz(List<string> unavailableReasons)
        {
            // Replays the cached reasons into the caller's list, so each caller gets the same
            // reasons as the first caller, even if the structures have changed since.
            if (m_bHasBestandsschutzValid)
            {
                unavailableReasons.AddRange(m_bestandsschutzReasons);
                return m_bHasBestandsschutz;
            }

            var reasons = new List<string>();
            m_bHasBestandsschutz = InternalCheckBestandsschutz(reasons);
            m_bestandsschutzReasons = reasons;
            unavailableReasons.AddRange(reasons);

            m_bHasBestandsschutzValid = true;
            return m_bHasBestandsschutz;
        }

        private bool InternalCheckBestandsschutz(List<string> unavailableReasons)
        {
            // The wider structures are scanned in order, and the scan returns at the first one
            // found protected. Structures whose Reference is not an IWritableReference are
            // skipped.
            foreach (BriveVik.Maps.Aggregation.Physical.AggregationStructure structure in m_widerStructures)
            {
                var autoStructure = structure as BriveVik.Maps.Aggregation.Physical.AggregationStructure;
                if (autoStructure == null)
                    continue;

                var autoReference = autoStructure.Reference as IWritableReference;
                if (autoReference == null)
                    continue;

                // bResult records a locked assignment. bAllLocked and bAllNotAutolockable start as
                // true and are cleared by the first assignment that is unlocked or whose district
                // does not prevent shrinking.
                bool bResult = false;
                bool bAllLocked = true;
                bool bAllNotAutolockable = true;
                string reason = null;
                foreach (ILayerElement baseElement in structure.BaseLayer.Elements)
                {
                    foreach (object containing in autoStructure.Reference.BelongsTo(baseElement.Key))
                    {
                        BriveVik.Maps.Aggregation.AggregateData.IDistrictData districData = autoStructure.DistrictPropertyStore.GetDistrictData(containing);
                        if (districData == null)
                            continue;
                        // Districts that prevent shrinking are skipped, so they clear neither
                        // flag. If every district is skipped, or the base layer has no elements,
                        // both flags stay true and the level is reported below as fully protected.
                        if (districData.LockState.PreventShrinking)
                            continue;

                        if (!districData.LockState.PreventShrinking)
                            bAllNotAutolockable = false;

                        bool bLocked = autoReference.GetSpecificReferenceLock(baseElement.Key, containing).Locked;

                        if (!bLocked)
                            bAllLocked = false;

                        // Only the first locked assignment whose two keys are not DBNull is kept
                        // for the message, as "base->district". The raw key is used when the
                        // district has no element.
                        if ((baseElement.Key != System.DBNull.Value) && (containing != System.DBNull.Value) && bLocked && !bResult)
                        {
                            bResult = true;
                            ILayerElement area = autoStructure.Elements[containing];
                            reason = string.Format("{0}->{1}", baseElement.ToString(), area == null ? containing : area.ToString());
                        }
                    }
                }
                // One locked assignment is enough to report protection and end the whole scan with
                // true.
                if (bResult)
                {
                    unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtBestandsschutzVorhanden, reason, autoStructure));
                    return true;
                }
                // Without a locked assignment, the level still counts as protected when no
                // district took part or when every checked assignment was locked.
                if (bAllNotAutolockable || bAllLocked)
                {
                    unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtEbeneAlleHabenBestandsschutz, autoStructure));
                    return true;
                }
            }
            return false;
        }

        private bool EnableAusbalancieren(List<string> unavailableReasons)
        {
            // Rebalancing needs modifiable levels and at least one area on every wider level; only
            // the first empty level is reported.
            if (!CanModifyAll(StrukturRichtung.Wider, unavailableReasons))
                return false;
            foreach (var str in m_widerStructures)
            {
                if (!HasAreas(str))
                {
                    unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtEbeneHatKeineGebiete, str.GetDisplayCaption()));
                    return false;
                }
            }
            return true;
        }

        private bool EnableOptTopDown(List<string> unavailableReasons)
        {
            // Count() enumerates the finer structures. A count of 0 or 1 means there is no second
            // finer level, so top-down is refused here before any modifiability check.
            if (m_finerStructures.Count() <= 1)
            {
                unavailableReasons.Add(Optimierungswizard_Resources.ReasonDiesIstDieFeinsteDistriktebene);
                return false;
            }
            if (!CanModifyAll(StrukturRichtung.Finer, unavailableReasons))
                return false;
            foreach (var str in m_finerStructures)
            {
                if (!HasAreas(str))
                {
                    unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtEbeneHatKeineGebiete, str.GetDisplayCaption()));
                    return false;
                }
            }
            return true;
        }

        private bool EnableNeuorganisation(List<string> unavailableReasons)
        {
            if (!CanModifyAll(StrukturRichtung.Wider, unavailableReasons))
                return false;
            // Full reorganisation additionally requires that no wider level is under
            // Bestandsschutz, and it is the only check that uses the cached scan.
            return !CheckBestandsschutz(unavailableReasons);
        }

        private bool EnableOptNachStandorten(List<string> unavailableReasons)
        {
            if (!CanModifyAll(StrukturRichtung.Wider, unavailableReasons))
                return false;

            //only possible if every level has querspalten (that are not deleted)
            bool result = true;
            foreach (var structBase in m_widerStructures)
            {
                // Structures that are not an AggregationStructure are skipped and leave the result
                // unchanged.
                var str = structBase as AggregationStructure;
                if (str == null)
                    continue;
                bool bThis = false;
                foreach (var stQuer in str.GetDirectDependentLayers(m_aggStMgr.Strukturen).NurStandorte().KeineGeloeschten())
                {
                    // bThis turns true once any filtered dependent layer has at least one element,
                    // and the loop keeps running after that.
                    bThis |= stQuer.Elements.Count != 0;
                }
                if (!bThis)
                {
                    unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtEbeneHatKeineStandorte, str.GetDisplayCaption()));
                }
                // Combining with &= instead of returning lets the loop go on, so each level
                // without locations adds its own reason.
                result &= bThis;
            }
            return result;
        }

        private bool CanModifyAll(StrukturRichtung sr, List<string> unavailableReasons)
        {
			//wenn das Ziel das kleinste Gebietsnetz ist, dann interessieren die structuren darüber ihre eigenschaften nicht
			if (sr == StrukturRichtung.Finer)
				return CanModifyAll(m_finerStructures, unavailableReasons);

			if (!CanModifyAll(m_widerStructures, unavailableReasons))
                return false;
            // For the wider direction, the finer structures must also be modifiable, but only if
            // one of them uses hierarchical keys. A failure then adds the hierarchy reason after
            // the reason from the finer check.
            if (FinerHasHierarchicalKeys())
            {
                if (!CanModifyAll(m_finerStructures, unavailableReasons))
                {
                    unavailableReasons.Add(Optimierungswizard_Resources.ReasonAllesMussAenderbarSeinWegHierarch);
                    return false;
                }
            }
            return true;
        }

        private bool FinerHasHierarchicalKeys()
        {
            // Only EMAggregationStructureComponent instances are inspected; any other structure
            // never counts as hierarchical.
            foreach (var str in m_finerStructures)
            {
                var emStructure = str as EMAggregationStructureComponent;
                if (emStructure != null)
                {
                    if (emStructure.IsKeyHierarchisch)
                        return true;
                }
            }
            return false;
        }

        private bool CanModifyAll(IEnumerable<AggregationStructure> strukturen, List<string> unavailableReasons)
        {
            // Stops at the first structure whose reference or district property store cannot be
            // modified, and the reference is tested first. Structures that are not an
            // EMAggregationStructureComponent pass without a check.
            foreach (var str in strukturen)
            {
                var emStructure = str as EMAggregationStructureComponent;
                if (emStructure != null)
                {
                    if (!AggregationStructureCommand.GetCanModifyReference(emStructure))
                    {
                        unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtZuordnungNichtAenderbar, emStructure.GetDisplayCaption(), emStructure.BaseLayer.GetDisplayCaption()));
                        return false;
                    }
                    if (!AggregationStructureCommand.GetCanModifyDistrictPropertyStore(emStructure))
                    {
                        unavailableReasons.Add(string.Format(Optimierungswizard_Resources.ReasonFmtBasisdatenNichtAenderbar, emStructure));
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
