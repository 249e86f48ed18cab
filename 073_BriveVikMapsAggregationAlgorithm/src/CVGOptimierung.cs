/*
 * Assigns weighted customers to sites so that the sites' loads, meaning their customer weight plus
 * fixed weight, stay in proportion to the site weights while customers stay close to their site.
 * All positions, weights, constraints and callbacks come through the IVGOptimierung controller.
 * DoOptimierung first places missing site positions and builds a nearest-site start assignment. It
 * then runs rounds in which pairs of sites pool their customers and DoAufteilung splits the pool
 * again, keeping a split only if it passes balance, distance and compactness tests. The kunden and
 * standorte lists are the shared state (each customer's site and scratch values, each site's
 * customer list, weight sum and distance sum), and Zuordnen keeps them in step.
 */
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Algorithms.Properties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    /// <summary>
    /// Holds the working state of one run. DoOptimierung sizes and fills the customer and site
    /// lists, and GetZuordnung reads the result per customer afterwards.
    /// </summary>
    public class CVGOptimierung
    {
        /// <summary>
        /// Site index that marks a customer with no site. The rest of the code compares against the
        /// same value written as 2147483647u, which equals int.MaxValue and so lies beyond any
        /// valid List index.
        /// </summary>
        internal const int NICHT_ZUGEORDNET = 2147483647;
        /// <summary>
        /// Smallest relative double step; DoAufteilung treats a total weight or imbalance below it
        /// as zero.
        /// </summary>
        private const double DBL_EPSILON = 2.220446049250313E-16;
        private IVGOptimierung poptcontrol;
        /// <summary>
        /// Total weight of all customers, computed once in the constructor. It scales balance gains
        /// in DoAufteilung and sets the spacing in GenerateStandortPos, so weight changes made in
        /// the controller later do not reach it.
        /// </summary>
        private double m_dSumme;
        /// <summary>
        /// Shared by all instances and reseeded by each constructor from the current millisecond (0
        /// to 999). Runs started in the same millisecond therefore draw the same permutations.
        /// </summary>
        private static Random rand;
        /// <summary>
        /// A counter, not a flag. While it is above zero, Zuordnen updates weight sums and customer
        /// lists but leaves dSummeDist alone, so a full recompute must follow, as in
        /// CreateVoronoiLikeSit.
        /// </summary>
        private int UpdateSummeDistSuspended;
        /// <summary>
        /// Last percentage sent by DoDebugPercCallback; it is static, so it is shared across
        /// instances and runs.
        /// </summary>
        private static int nLastCallback;
        /// <summary>
        /// Indexed by site index and customer index. Both lists are sized in DoOptimierung to the
        /// controller's counts, and every other method indexes them assuming that has happened.
        /// </summary>
        private List<CVGOptStandort> standorte = new List<CVGOptStandort>();
        private List<CVGOptKunde> kunden = new List<CVGOptKunde>();
        /// <summary>
        /// Guards Zuordnen and the merge step of the parallel nearest searches in
        /// CreateVoronoiLikeSit.
        /// </summary>
        private object sync = new object();
        /// <summary>
        /// Reads all customer weights through the controller at once, so the controller must
        /// already know its customers. The assert requires the balance-versus-distance factor to
        /// lie in [0, 1], because DoAufteilung uses it both as a blend weight and as the share of
        /// weight placed by value.
        /// </summary>
        public CVGOptimierung(IVGOptimierung apOptcontrol)
        {
            this.poptcontrol = apOptcontrol;
            TraceHelper.Assert(poptcontrol.GetGeomArithFaktor() >= 0.0 && poptcontrol.GetGeomArithFaktor() <= 1.0, false);
            this.m_dSumme = this.CalcSum();
            rand = new Random(DateTime.Now.Millisecond);
        }
        private void LOG(object a)
        {
        }
        /// <summary>
        /// Returns true when there is nothing to assign, when a round changes nothing, or after an
        /// abort inside the rounds. Returns false on an abort while start positions are placed, or
        /// when the round count exceeds GetMaxIterationen; in that last case AfterLastIteration is
        /// not called.
        /// </summary>
        public bool DoOptimierung()
        {
            if (this.poptcontrol.GetStandortCount() == 0 || this.poptcontrol.GetKundeCount() == 0)
            {
                return true;
            }
            // Both lists must match the controller's counts before anything indexes them.
            Extensions.SetSize<CVGOptStandort>(this.standorte, this.poptcontrol.GetStandortCount(), 1);
            Extensions.SetSize<CVGOptKunde>(this.kunden, this.poptcontrol.GetKundeCount(), 1);
            bool aborted = false;
            this.poptcontrol.ProgressCallback(Resources.IDS_OPTLOG_STARTPOSITIONS);
            double pseudoDistanz = this.poptcontrol.GetPseudoDistanz(this.poptcontrol.GetKundePos(0u), this.poptcontrol.GetStandortPos(0u), null);
            // With RecalcStandorte, every site is placed afresh by spreading the sites over the
            // customers sorted by X. Otherwise only sites whose position is empty get one, each
            // chosen against the positions already present.
            if (this.poptcontrol.RecalcStandorte())
            {
                this.GenerateStandortPos();
            }
            else
            {
                // Progress is reported about once per percent of sites: with 250 sites the
                // interval is 2, and with fewer than 100 sites it is 1, so every site is reported.
                int reportInterval = Math.Max(1, this.poptcontrol.GetStandortCount() / 100);
                for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
                {
                    if ((ulong)dwStandort % (ulong)((long)reportInterval) == 0uL)
                    {
                        this.poptcontrol.ProgressCallback(string.Format(Resources.IDS_OPTLOG_STARTPOSITIONS_FUER_S, this.poptcontrol.GetStandortBez(dwStandort)));
                    }
                    // Each new position is stored at once, so later sites in this loop see it as
                    // placed.
                    if (this.poptcontrol.GetStandortPos(dwStandort).IsEmpty)
                    {
                        this.poptcontrol.SetStandortPos(dwStandort, this.GenerateStandortPos(dwStandort));
                    }
                    // An abort here returns false before any customer has a site.
                    if (aborted = this.poptcontrol.AskAbort())
                    {
                        return false;
                    }
                }
            }
            this.poptcontrol.ProgressCallback(Resources.IDS_OPTLOG_STARTSTATE);
            // Customers get start sites here by plain squared distance, subject to DarfZuordnenZu;
            // the assert then checks that no customer sits on a site that forbids it.
            this.CreateVoronoiLikeSit();
            TraceHelper.Assert(this.IsCurrentSitAllowed(), false);
            this.poptcontrol.ProgressCallback(Resources.IDS_OPTLOG_INITIALIZATIONS);
            double minKundeWeight = double.MaxValue;
            double maxKundeWeight = double.MinValue;
            for (int i = 0; i < this.poptcontrol.GetKundeCount(); i++)
            {
                // tmpVal caches each customer's weight, and the split methods read it instead of
                // asking the controller again.
                this.kunden[i].tmpVal = this.poptcontrol.GetKundeWeight((uint)i);
                minKundeWeight = Math.Min(minKundeWeight, this.kunden[i].tmpVal);
                maxKundeWeight = Math.Max(maxKundeWeight, this.kunden[i].tmpVal);
            }
            // Both extremes at zero means every weight is zero, so there is nothing to balance.
            // Customers go to the nearest site by distance divided by site weight, and the run
            // ends after that single pass.
            if (minKundeWeight == 0.0 && maxKundeWeight == 0.0)
            {
                this.CreateVoronoiSit();
                this.poptcontrol.AfterLastIteration(0, this);
                this.OnCheckDynamicConstraints(null, false);
                return true;
            }
            int iteration = 0;
            // Flags of the sites that changed in the previous round. All start true so every pair
            // is eligible in the first round; later a pair is skipped only when neither of its
            // sites changed.
            List<bool> vGeanderteGebiete = new List<bool>();
            Extensions.SetSize<bool>(vGeanderteGebiete, this.poptcontrol.GetStandortCount(), 1);
            for (int j = 0; j < Extensions.GetSize<bool>(vGeanderteGebiete); j++)
            {
                vGeanderteGebiete[j] = true;
            }
            this.poptcontrol.ProgressCallback(Resources.IDS_OPTLOG_BEGIN);
            TraceHelper.Assert(this.IsCurrentSitAllowed(), false);
            this.TraceIndexMapping();
            this.TraceCurrentAusgleich();
            bool changed;
            do
            {
                changed = false;
                string dwMsg = string.Format(Resources.IDS_OPTGEB_STATUSMSG, iteration + 1);
                this.poptcontrol.ProgressCallback(dwMsg);
                this.poptcontrol.BeforeIteration(iteration, this);
                // Before each round, customers that dynamic constraints now forbid at their site
                // move to another allowed site or lose their site, and the sites involved are
                // flagged as changed.
                this.OnCheckDynamicConstraints(vGeanderteGebiete, true);
                uint[] standortPermutation;
                // A fresh random site order each round, so the sequencer's position pairs map to
                // different site pairs from round to round.
                CVGOptimierung.GetRndIteration(this.poptcontrol.GetStandortCount(), out standortPermutation);
                CQuadTransBoolMatrix cQuadTransBoolMatrix = new CQuadTransBoolMatrix(this.poptcontrol.GetStandortCount());
                // With the neighbourhood option, a pair is tried only when UpdMaVglMatrix marked
                // the two sites as neighbours. The matrix is rebuilt each round from the current
                // assignment.
                if (this.poptcontrol.UseNachbarschaftsmatrix())
                {
                    this.UpdMaVglMatrix(cQuadTransBoolMatrix);
                }
                List<bool> geanderteGebiete = new List<bool>();
                Extensions.SetSize<bool>(geanderteGebiete, this.poptcontrol.GetStandortCount(), 1);
                // A default ParallelOptions leaves MaxDegreeOfParallelism at -1, meaning no limit,
                // and that is the value the trace reports.
                ParallelOptions pOptions = new ParallelOptions();
                OptimierungTrace.TraceInformation(string.Format("max_threads={0}", pOptions.MaxDegreeOfParallelism));
                // The sequencer hands out batches of position pairs until IsFinished. Each batch
                // is filtered, then processed in parallel, and an abort is checked between
                // batches.
                COptimierungsSequencer cOptimierungsSequencer = new COptimierungsSequencer(this.poptcontrol.GetStandortCount());
                while (!cOptimierungsSequencer.IsFinished())
                {
                    List<CIntPair> nextArray = new List<CIntPair>();
                    int i = 0;
                    string dwMsg2 = string.Format("Iteration {0}\n", iteration);
                    this.poptcontrol.DebugCallback(dwMsg2);
                    cOptimierungsSequencer.GetNextArray(nextArray);
                    while (i < Extensions.GetSize<CIntPair>(nextArray))
                    {
                        uint dwMa1 = standortPermutation[nextArray[i].a];
                        uint dwMa2 = standortPermutation[nextArray[i].b];
                        // A pair is dropped when the matrix says its sites are not neighbours,
                        // when neither site changed last round, or when the controller forbids an
                        // exchange between them. Because elements are removed in place, i advances
                        // only when the element stays.
                        if ((this.poptcontrol.UseNachbarschaftsmatrix() && !cQuadTransBoolMatrix.Get(dwMa1, dwMa2)) || ((!vGeanderteGebiete[(int)dwMa1] && !vGeanderteGebiete[(int)dwMa2]) || !this.poptcontrol.DuerfenAustauschen(dwMa1, dwMa2)))
                        {
                            nextArray.RemoveAt(i);
                        }
                        else
                        {
                            i++;
                        }
                    }
                    // The pairs of one batch run concurrently. Zuordnen takes its lock for each
                    // move, and inside this loop the shared changed flag and the per-site flags
                    // are only ever raised, never cleared.
                    Parallel.For(0, Extensions.GetSize<CIntPair>(nextArray), pOptions, delegate (int jj)
                    {
                        uint dwMa1 = standortPermutation[nextArray[jj].a];
                        uint dwMa2 = standortPermutation[nextArray[jj].b];
                        // The asserts on both sides of the split check that no customer ends up on
                        // a site that forbids it.
                        TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa1), false);
                        TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa2), false);
                        string dwMsg3 = "Ausgleich zwischen " + this.poptcontrol.GetStandortBez(dwMa1) + " und " + this.poptcontrol.GetStandortBez(dwMa2) + "\n";
                        this.poptcontrol.DebugCallback(dwMsg3);
                        bool pairChanged = this.DoAufteilung(dwMa1, dwMa2, iteration);
                        if (pairChanged)
                        {
                            changed = true;
                        }
                        // A site is flagged when its pair changed or when it ended with no
                        // customers, so empty sites keep being offered to pairs in the next round.
                        geanderteGebiete[(int)dwMa1] |= pairChanged;
                        geanderteGebiete[(int)dwMa1] |= (Extensions.GetSize<uint>(this.standorte[(int)dwMa1].seineKunden) == 0);
                        geanderteGebiete[(int)dwMa2] |= pairChanged;
                        geanderteGebiete[(int)dwMa2] |= (Extensions.GetSize<uint>(this.standorte[(int)dwMa2].seineKunden) == 0);
                        TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa1), false);
                        TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa2), false);
                    });
                    if (aborted = this.poptcontrol.AskAbort())
                    {
                        break;
                    }
                }
                uint dwMinStandort;
                uint dwMaxStandort;
                double dDiff;
                // After the batches, the sites with the lowest and highest assigned weight are
                // split directly, which links the two extremes even if they were never paired.
                // dDiff is zero with a single site or equal sums, and then the step is skipped.
                // The sums compared here leave out fixed weight.
                this.GetMinMaxStandort(out dwMinStandort, out dwMaxStandort, out dDiff);
                if (!aborted && dDiff > 0.0 && this.poptcontrol.DuerfenAustauschen(dwMinStandort, dwMaxStandort))
                {
                    // An abort skips this step, so the flags below then hold only what the batches
                    // raised.
                    bool pairChanged = this.DoAufteilung(dwMinStandort, dwMaxStandort, iteration);
                    changed = (changed || pairChanged);
                    geanderteGebiete[(int)dwMinStandort] |= pairChanged;
                    geanderteGebiete[(int)dwMinStandort] |= (Extensions.GetSize<uint>(this.standorte[(int)dwMinStandort].seineKunden) == 0);
                    geanderteGebiete[(int)dwMaxStandort] |= pairChanged;
                    geanderteGebiete[(int)dwMaxStandort] |= (Extensions.GetSize<uint>(this.standorte[(int)dwMaxStandort].seineKunden) == 0);
                }
                // The flags gathered in this round become the filter for the next round.
                Extensions.RemoveAll<bool>(vGeanderteGebiete);
                Extensions.Append<bool>(vGeanderteGebiete, geanderteGebiete);
                this.poptcontrol.AfterIteration(iteration, this);
                this.TraceIndexMapping();
                this.TraceCurrentAusgleich();
                iteration++;
                // An abort inside the rounds leaves the loop here, and the method still calls
                // AfterLastIteration and returns true.
                if (aborted)
                {
                    break;
                }
                // The check runs after the increment. With a maximum of 10, the run returns false
                // once an 11th round has finished, even if that round changed nothing.
                if (iteration > this.poptcontrol.GetMaxIterationen())
                {
                    return false;
                }
                // Forces further rounds until GetMinIterationen have run. With a minimum of 3,
                // rounds 1 and 2 continue regardless of change.
                if (iteration < this.poptcontrol.GetMinIterationen())
                {
                    changed = true;
                }
            }
            while (changed);
            this.poptcontrol.AfterLastIteration(iteration, this);
            // The final check runs without recycling, so customers that dynamic constraints forbid
            // at their site end up with no site instead of being moved.
            this.OnCheckDynamicConstraints(null, false);
            return true;
        }
        /// <summary>
        /// Returns the customer's site index, or NICHT_ZUGEORDNET when it has none. Only meaningful
        /// after DoOptimierung has sized and filled the lists.
        /// </summary>
        public uint GetZuordnung(uint dwKunde)
        {
            return this.kunden[(int)dwKunde].nMA;
        }
        /// <summary>
        /// Produces a permutation of 0..n-1. Each index is paired with a random double, the pairs
        /// are sorted with the CPaar comparer, and the indices are read back in sorted order. An n
        /// of zero gives an empty array.
        /// </summary>
        public static void GetRndIteration(int n, out uint[] iter)
        {
            CPaar[] paare = new CPaar[n];
            uint idx = 0u;
            while ((ulong)idx < (ulong)((long)n))
            {
                paare[(int)idx] = new CPaar();
                paare[(int)idx].n = idx;
                paare[(int)idx].d = CVGOptimierung.rand.NextDouble();
                idx += 1u;
            }
            Array.Sort(paare, new CPaar());
            iter = new uint[n];
            idx = 0u;
            while ((ulong)idx < (ulong)((long)n))
            {
                iter[(int)idx] = paare[(int)idx].n;
                idx += 1u;
            }
        }
        /// <summary>
        /// Recomputes every site's distance sum from scratch in parallel. Each task writes only its
        /// own site's entry and takes its own batch context instead of sharing one across threads.
        /// </summary>
        private void UpdateAllSummeDist()
        {
            ParallelOptions parallelOptions = new ParallelOptions();
            Parallel.For(0, this.poptcontrol.GetStandortCount(), parallelOptions, delegate (int dwStandort)
            {
                PointF standortPos = this.poptcontrol.GetStandortPos((uint)dwStandort);
                IDistanceCalculationBatchContext distanceCalculationBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.FiniteOnly);
                double summeDist = 0.0;
                foreach (uint current in this.standorte[dwStandort].seineKunden)
                {
                    summeDist += this.poptcontrol.GetPseudoDistanz(standortPos, this.poptcontrol.GetKundePos(current), distanceCalculationBatchContext);
                }
                this.standorte[dwStandort].dSummeDist = summeDist;
            });
        }
        /// <summary>
        /// Moves one customer to site dwMA, or to no site when dwMA is NICHT_ZUGEORDNET, keeping
        /// both sites' customer lists, weight sums and (unless suspended) distance sums in step.
        /// Reassigning to the current site does nothing. The distance removed is measured from the
        /// old site's present position, so dSummeDist matches only if that site has not moved since
        /// the distance was added. Callers that move sites recompute it with
        /// UpdateStandortDistanzen.
        /// </summary>
        public void Zuordnen(uint dwKunde, uint dwMA, IDistanceCalculationBatchContext distanzBatchContext)
        {
            lock (this.sync)
            {
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                if (cVGOptKunde.nMA != dwMA)
                {
                    // Skipped for a customer with no site yet, as during the start assignment.
                    if (cVGOptKunde.nMA != 2147483647u)
                    {
                        CVGOptStandort alterStandort = this.standorte[(int)cVGOptKunde.nMA];
                        alterStandort.dSumme -= this.poptcontrol.GetKundeWeight(dwKunde);
                        if (this.UpdateSummeDistSuspended == 0)
                        {
                            alterStandort.dSummeDist -= this.poptcontrol.GetPseudoDistanz(this.poptcontrol.GetKundePos(dwKunde), this.poptcontrol.GetStandortPos(cVGOptKunde.nMA), distanzBatchContext);
                        }
                        alterStandort.seineKunden.Remove(dwKunde);
                    }
                    cVGOptKunde.nMA = dwMA;
                    if (cVGOptKunde.nMA != 2147483647u)
                    {
                        CVGOptStandort neuerStandort = this.standorte[(int)cVGOptKunde.nMA];
                        neuerStandort.dSumme += this.poptcontrol.GetKundeWeight(dwKunde);
                        if (this.UpdateSummeDistSuspended == 0)
                        {
                            neuerStandort.dSummeDist += this.poptcontrol.GetPseudoDistanz(this.poptcontrol.GetKundePos(dwKunde), this.poptcontrol.GetStandortPos(cVGOptKunde.nMA), distanzBatchContext);
                        }
                        neuerStandort.seineKunden.Add(dwKunde);
                    }
                }
            }
        }
        /// <summary>
        /// Pools the customers of two sites and redistributes them in up to three passes: customers
        /// locked to one site first, then by value from the second round on, then along the
        /// distance order. The result is judged against the state before the split, and a rejected
        /// split is rolled back fully, including site positions. Returns true only when some
        /// customer changed site and the split was kept. An empty pool returns false without
        /// touching anything.
        /// </summary>
        protected bool DoAufteilung(uint dwMa1, uint dwMa2, int nLoop)
        {
            List<uint> vCusDist = new List<uint>();
            List<uint> vCusValue = new List<uint>();
            bool hasNegativeWeight = false;
            bool allWeightsZero = false;
            // Fixed customer weight counts toward each site's load in the balance test but is
            // never moved. dSumMA1 and dSumMA2 are the running loads that the split methods fill.
            double dSumMA1 = this.poptcontrol.GetStandortFixKundenWeight(dwMa1);
            double dSumMA2 = this.poptcontrol.GetStandortFixKundenWeight(dwMa2);
            double sumCValue = 0.0;
            // Snapshots of loads (fixed weight included) and distance sums from before any move,
            // for the acceptance test below.
            double oldSumMA1 = this.standorte[(int)dwMa1].dSumme + dSumMA1;
            double oldSumMA2 = this.standorte[(int)dwMa2].dSumme + dSumMA2;
            double oldSummeDist1 = this.standorte[(int)dwMa1].dSummeDist;
            double oldSummeDist2 = this.standorte[(int)dwMa2].dSummeDist;
            double standortWeight = this.poptcontrol.GetStandortWeight(dwMa1);
            double standortWeight2 = this.poptcontrol.GetStandortWeight(dwMa2);
            // Areas from before the split; a smaller total area afterwards counts as a gain.
            double oldConvexArea1 = this.GetConvexArea(dwMa1);
            double oldConvexArea2 = this.GetConvexArea(dwMa2);
            Extensions.Append<uint>(vCusDist, this.standorte[(int)dwMa1].seineKunden);
            Extensions.Append<uint>(vCusDist, this.standorte[(int)dwMa2].seineKunden);
            // vCusDist is later sorted by distance difference and vCusValue by value. Both hold the same
            // customers.
            Extensions.Append<uint>(vCusValue, vCusDist);
            if (Extensions.GetSize<uint>(vCusDist) == 0)
            {
                return false;
            }
            // One batch context serves every distance lookup of this split, including the
            // rollback.
            IDistanceCalculationBatchContext pseudoDistanceBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.None);
            this.LOG("-----------------------------\nAufteilung " + this.poptcontrol.GetStandortBez(dwMa1) + "<." + this.poptcontrol.GetStandortBez(dwMa2) + "\n");
            // For every pooled customer, caches both distances, clears the placed mark and adds
            // the weight to the pool total. It also records whether any weight is negative and
            // whether all are zero, which choose the passes below.
            allWeightsZero = true;
            for (int i = 0; i < Extensions.GetSize<uint>(vCusValue); i++)
            {
                PointF kundePos = this.poptcontrol.GetKundePos(vCusValue[i]);
                PointF standortPos = this.poptcontrol.GetStandortPos(dwMa1);
                PointF standortPos2 = this.poptcontrol.GetStandortPos(dwMa2);
                this.kunden[(int)vCusValue[i]].tmpDist1 = this.poptcontrol.GetPseudoDistanz(kundePos, standortPos, pseudoDistanceBatchContext);
                this.kunden[(int)vCusValue[i]].tmpDist2 = this.poptcontrol.GetPseudoDistanz(kundePos, standortPos2, pseudoDistanceBatchContext);
                this.kunden[(int)vCusValue[i]].tmpZugeteilt = false;
                double kundeWeight = this.poptcontrol.GetKundeWeight(vCusValue[i]);
                sumCValue += kundeWeight;
                hasNegativeWeight |= (kundeWeight < 0.0);
                allWeightsZero &= (kundeWeight == 0.0);
            }
            // With the fixed weight added, sumCValue becomes the full load of both sites together,
            // which the passes divide between the sites.
            sumCValue += this.poptcontrol.GetStandortFixKundenWeight(dwMa1);
            sumCValue += this.poptcontrol.GetStandortFixKundenWeight(dwMa2);
            // tmpDwOldMA records each customer's site before the split. It decides the change flag
            // and is the target of a rollback.
            for (int i = 0; i < Extensions.GetSize<uint>(this.standorte[(int)dwMa1].seineKunden); i++)
            {
                this.kunden[(int)this.standorte[(int)dwMa1].seineKunden[i]].tmpDwOldMA = dwMa1;
            }
            for (int i = 0; i < Extensions.GetSize<uint>(this.standorte[(int)dwMa2].seineKunden); i++)
            {
                this.kunden[(int)this.standorte[(int)dwMa2].seineKunden[i]].tmpDwOldMA = dwMa2;
            }
            vCusDist.Sort(new vglKundeDistDiffDesc(this.kunden));
            vCusValue.Sort(new vglKundeValDesc(this.kunden));
            // tmpDwDistIndex is the customer's position in the distance order, so
            // DoAufteilungArithmetisch can find it in a SumTree built in that same order.
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                this.kunden[(int)vCusDist[i]].tmpDwDistIndex = (uint)i;
            }
            bool change = false;
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa1), false);
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa2), false);
            // Customers allowed at only one of the two sites are settled first, so later passes
            // skip them and the running loads already include them.
            this.DoAufteilungSichere(vCusDist, dwMa1, dwMa2, ref dSumMA1, ref dSumMA2, ref change);
            // The value pass needs non-negative weights with at least one non-zero. It is skipped
            // in round 0 unless there are at most two sites; for example, round 0 with 5 sites
            // uses only the distance pass.
            bool doArithmetisch = (nLoop > 0 || this.poptcontrol.GetStandortCount() <= 2) && !hasNegativeWeight && !allWeightsZero;
            if (doArithmetisch)
            {
                this.DoAufteilungArithmetisch(vCusValue, vCusDist, sumCValue, standortWeight, standortWeight2, dwMa1, dwMa2, ref dSumMA1, ref dSumMA2, ref change, pseudoDistanceBatchContext);
            }
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa1), false);
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa2), false);
            // Negative weights break the rising running sum that DoAufteilungGeometrisch relies
            // on. Such pools, and pools whose weights are all zero, take the variant that searches
            // for the best cut first.
            if (hasNegativeWeight || allWeightsZero)
            {
                this.DoAufteilungGeometrischMitNegativen(vCusDist, sumCValue, standortWeight, standortWeight2, dwMa1, dwMa2, ref dSumMA1, ref dSumMA2, ref change, pseudoDistanceBatchContext);
            }
            else
            {
                this.DoAufteilungGeometrisch(vCusDist, sumCValue, standortWeight, standortWeight2, dwMa1, dwMa2, ref dSumMA1, ref dSumMA2, ref change, pseudoDistanceBatchContext);
            }
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa1), false);
            TraceHelper.Assert(this.IsCurrentSitAllowed(dwMa2), false);
            // No customer left its old site, so nothing moved and there is nothing to judge or
            // undo.
            if (!change)
            {
                return false;
            }
            // Positions from before the move, kept for the rollback.
            PointF oldStandortPos1 = this.poptcontrol.GetStandortPos(dwMa1);
            PointF oldStandortPos2 = this.poptcontrol.GetStandortPos(dwMa2);
            // Floating sites move to their new centre before the test, so the distance gain
            // reflects the new positions.
            if (this.poptcontrol.UseFloatingStandorte())
            {
                this.poptcontrol.SetStandortPos(dwMa1, this.CalcStandort(dwMa1, pseudoDistanceBatchContext));
                this.poptcontrol.SetStandortPos(dwMa2, this.CalcStandort(dwMa2, pseudoDistanceBatchContext));
                this.UpdateStandortDistanzen(dwMa1, pseudoDistanceBatchContext);
                this.UpdateStandortDistanzen(dwMa2, pseudoDistanceBatchContext);
            }
            // The imbalance compares each load scaled by the other site's weight, which avoids a
            // division. Loads 60 and 40 at weights 1 and 1 give 20, and 50 and 50 give 0; with
            // weights 2 and 1, a load ratio of 2 to 1 gives 0.
            double oldImbalance = Math.Abs(oldSumMA1 * standortWeight2 - oldSumMA2 * standortWeight);
            double newImbalance = Math.Abs(dSumMA1 * standortWeight2 - dSumMA2 * standortWeight);
            double oldDistSum = oldSummeDist1 + oldSummeDist2;
            double newDistSum = this.standorte[(int)dwMa1].dSummeDist + this.standorte[(int)dwMa2].dSummeDist;
            double newConvexArea1 = this.GetConvexArea(dwMa1);
            double newConvexArea2 = this.GetConvexArea(dwMa2);
            double prozValue;
            if (Math.Abs(this.m_dSumme) > DBL_EPSILON)
            {
                // Balance gain relative to the average load per site: a total weight of 1000, 10
                // sites and an imbalance falling from 20 to 0 give 20 / 1000 * 10 = 0.2.
                prozValue = (oldImbalance - newImbalance) / Math.Abs(this.m_dSumme) * (double)this.poptcontrol.GetStandortCount();
            }
            else
            {
                // With a total near zero, the gain is taken relative to the larger of the two
                // imbalances, and two near-zero imbalances count as no change.
                if (Math.Abs(oldImbalance) < DBL_EPSILON && Math.Abs(newImbalance) < DBL_EPSILON)
                {
                    prozValue = 0.0;
                }
                else
                {
                    prozValue = (oldImbalance - newImbalance) / Math.Max(Math.Abs(oldImbalance), Math.Abs(newImbalance));
                }
            }
            // Relative distance gain: a distance sum falling from 200 to 150 gives 0.25, and a
            // rise gives a negative value.
            double prozDist = (oldDistSum - newDistSum) / oldDistSum;
            // Ratios of old to new area, once as a sum and once as a product; a value above 1
            // means the areas shrank. A zero new sum gives a neutral 1.
            double prozConvArea = (newConvexArea1 + newConvexArea2 != 0.0) ? ((oldConvexArea1 + oldConvexArea2) / (newConvexArea1 + newConvexArea2)) : 1.0;
            double prozConvArea2 = oldConvexArea1 * oldConvexArea2 / (newConvexArea1 * newConvexArea2);
            double prozGesamt = prozValue * this.poptcontrol.GetGeomArithFaktor() + prozDist * (1.0 - this.poptcontrol.GetGeomArithFaktor());
            // The tolerance halves each round: 20 in round 0, 10 in round 1 and 0.625 in round 5,
            // so early rounds accept large losses in balance or distance.
            double toleranz = Math.Max(20.0 / Math.Pow(2.0, nLoop), 0.0);
            // A split is tolerable when neither balance nor distance lost more than the tolerance.
            // It is also tolerable when the sum area ratio is above 1.5 and imbalance grew by less
            // than 1 % of the total weight, or when the product ratio is above 1.5 and imbalance
            // grew by less than 50 %.
            bool tolerable = prozDist > -toleranz && prozValue > -toleranz;
            tolerable |= (prozConvArea > 1.5 && (oldImbalance - newImbalance) / this.m_dSumme > -0.01);
            tolerable |= (prozConvArea2 > 1.5 && (oldImbalance - newImbalance) / this.m_dSumme > -0.5);
            // The split must also gain something: better balance, shorter distances or a smaller
            // total area.
            bool hasGain = prozValue > 0.0 || prozDist > 0.0 || prozConvArea > 1.0;
            this.LOG("Toleranz=" + toleranz.ToString() + "\n");
            this.LOG("prozDist=" + prozDist.ToString() + "\n");
            this.LOG("prozValue=" + prozValue.ToString() + "\n");
            this.LOG("prozConvArea=" + prozConvArea.ToString() + "\n");
            this.LOG("prozConvArea2=" + prozConvArea2.ToString() + "\n");
            // Rollback: customers return to their old sites, positions are restored, and the
            // distance sums are recomputed. The recompute also repairs the sums that Zuordnen
            // adjusted against the moved positions.
            if (!tolerable || !hasGain)
            {
                this.LOG("  Rückgängig gemacht\n");
                for (int i = 0; i < Extensions.GetSize<uint>(vCusValue); i++)
                {
                    uint dwKunde = vCusValue[i];
                    TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                    // Every customer in vCusValue must still be on one of the two sites here.
                    // Reassigning to tmpDwOldMA restores the assignment from before the split.
                    this.Zuordnen(dwKunde, this.kunden[(int)dwKunde].tmpDwOldMA, pseudoDistanceBatchContext);
                }
                if (this.poptcontrol.UseFloatingStandorte())
                {
                    this.poptcontrol.SetStandortPos(dwMa1, oldStandortPos1);
                    this.poptcontrol.SetStandortPos(dwMa2, oldStandortPos2);
                    this.UpdateStandortDistanzen(dwMa1, pseudoDistanceBatchContext);
                    this.UpdateStandortDistanzen(dwMa2, pseudoDistanceBatchContext);
                }
                return false;
            }
            this.LOG("  Übernommen\n");
            return change;
        }
        /// <summary>
        /// Spreads all sites over the customers sorted by X, so that each site starts where the
        /// cumulative weight passes the next multiple of an equal share. With all weights zero
        /// every customer counts as 1: 10 customers and 4 sites give a step of 2.5, and sites 0 to
        /// 3 land on the 1st, 3rd, 6th and 8th customer.
        /// </summary>
        protected void GenerateStandortPos()
        {
            uint[] kundenNachX = new uint[this.poptcontrol.GetKundeCount()];
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                kundenNachX[(int)dwKunde] = dwKunde;
            }
            Array.Sort<uint>(kundenNachX, new vglKundeXPos(this.poptcontrol));
            double kumWeight = 0.0;
            uint dwStandort = 0u;
            double weightOffset = 0.0;
            double weightStep;
            // m_dSumme is zero when all weights are zero, or when positive and negative weights
            // cancel. In that case customers are counted instead of weighed.
            if (this.m_dSumme == 0.0)
            {
                weightStep = (double)Extensions.GetSize(kundenNachX) / (double)this.poptcontrol.GetStandortCount();
                weightOffset = 1.0;
            }
            else
            {
                weightStep = this.m_dSumme / (double)this.poptcontrol.GetStandortCount();
            }
            for (int i = 0; i < Extensions.GetSize(kundenNachX); i++)
            {
                uint kundeIndex = kundenNachX[i];
                kumWeight += this.poptcontrol.GetKundeWeight(kundeIndex) + weightOffset;
                // Several sites placed at the same customer are stacked 1 unit apart in Y so that
                // they do not share a position.
                float yOffset = 0f;
                while (weightStep * (double)dwStandort < kumWeight && (ulong)dwStandort < (ulong)this.poptcontrol.GetStandortCount())
                {
                    PointF kundePos = this.poptcontrol.GetKundePos(kundeIndex);
                    kundePos.Y += yOffset;
                    this.poptcontrol.SetStandortPos(dwStandort, kundePos);
                    yOffset += 1f;
                    dwStandort += 1u;
                }
            }
        }
        /// <summary>
        /// Chooses a start position for one site. Each customer allowed at the site is scored by
        /// its weight times its pseudo distance to the nearest placed site it may use, plus the
        /// average score of its neighbours, and the best customer's position is returned. Heavy
        /// customers far from existing sites therefore score highest. Positions with a
        /// float.MaxValue coordinate count as unplaced.
        /// </summary>
        protected PointF GenerateStandortPos(uint dwStandortIndex)
        {
            double bestScore = double.MinValue;
            uint dwBestKunde = uint.MaxValue;
            double[] scores = new double[this.poptcontrol.GetKundeCount()];
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                // Only customers that could be assigned to this site are candidates.
                if (this.poptcontrol.DarfZuordnenZu(dwKunde, dwStandortIndex))
                {
                    double minDistanz = double.MaxValue;
                    PointF kundePos = this.poptcontrol.GetKundePos(dwKunde);
                    IDistanceCalculationBatchContext pseudoDistanceBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.InfiniteAndWithDefaults);
                    for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
                    {
                        if (this.poptcontrol.DarfZuordnenZu(dwKunde, dwStandort))
                        {
                            PointF standortPos = this.poptcontrol.GetStandortPos(dwStandort);
                            if (standortPos.X != float.MaxValue && standortPos.Y != float.MaxValue)
                            {
                                minDistanz = Math.Min(minDistanz, this.poptcontrol.GetPseudoDistanz(standortPos, kundePos, pseudoDistanceBatchContext));
                            }
                        }
                    }
                    // A customer with no placed allowed site uses distance 1, so its weight alone
                    // sets its score.
                    if (minDistanz == double.MaxValue)
                    {
                        minDistanz = 1.0;
                    }
                    // Customers not allowed at this site keep score 0, and that 0 also enters the
                    // neighbour averages below.
                    scores[(int)dwKunde] = minDistanz * this.poptcontrol.GetKundeWeight(dwKunde);
                }
            }
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                if (this.poptcontrol.DarfZuordnenZu(dwKunde, dwStandortIndex))
                {
                    double score = scores[(int)dwKunde];
                    List<uint> nachbarn = new List<uint>();
                    this.poptcontrol.GetNachbarn(dwKunde, nachbarn);
                    double nachbarScore = 0.0;
                    for (int i = 0; i < Extensions.GetSize<uint>(nachbarn); i++)
                    {
                        uint index = nachbarn[i];
                        nachbarScore += scores[(int)index];
                    }
                    // The neighbour average is added only when there are neighbours, which avoids
                    // a division by zero.
                    if (Extensions.GetSize<uint>(nachbarn) > 0)
                    {
                        nachbarScore /= (double)Extensions.GetSize<uint>(nachbarn);
                        score += nachbarScore;
                    }
                    if (score > bestScore)
                    {
                        bestScore = score;
                        dwBestKunde = dwKunde;
                    }
                }
            }
            scores = null;
            TraceHelper.Assert(dwBestKunde != uint.MaxValue, false);
            // No customer may use this site, so the position falls back to the unweighted mean of
            // all customer positions.
            if (dwBestKunde == uint.MaxValue)
            {
                return CVGOptimierung.GetKundenschwerpunkt(this.poptcontrol);
            }
            return this.poptcontrol.GetKundePos(dwBestKunde);
        }
        /// <summary>
        /// Replaces the site's distance sum with a full recompute. It is used after sites move,
        /// when Zuordnen's incremental sums no longer match the positions.
        /// </summary>
        protected void UpdateStandortDistanzen(uint dwStandortIndex, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            this.standorte[(int)dwStandortIndex].dSummeDist = this.CalcStandortDistanzen(dwStandortIndex, distanceCalculationBatchContext);
        }
        protected double CalcStandortDistanzen(uint dwStandortIndex, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            List<uint> standortKunden = this.standorte[(int)dwStandortIndex].seineKunden;
            PointF standortPos = this.poptcontrol.GetStandortPos(dwStandortIndex);
            // A null context is replaced by a fresh one from the controller.
            if (distanceCalculationBatchContext == null)
            {
                distanceCalculationBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.InfiniteAndWithDefaults);
            }
            double summeDist = 0.0;
            for (int i = 0; i < Extensions.GetSize<uint>(standortKunden); i++)
            {
                uint index = standortKunden[i];
                PointF kundePos = this.poptcontrol.GetKundePos(index);
                summeDist += this.poptcontrol.GetPseudoDistanz(kundePos, standortPos, distanceCalculationBatchContext);
            }
            return summeDist;
        }
        /// <summary>
        /// Moves customers whose current site the controller no longer allows. With
        /// bBausteineRecyclen, each such customer takes the first allowed site in a random order;
        /// otherwise, or when no site allows it, it loses its site. When pGeanderteGebiete is
        /// given, both the old and the new site are flagged so the next round revisits them. Does
        /// nothing unless UsesDynamicConstraints.
        /// </summary>
        protected void OnCheckDynamicConstraints(List<bool> pGeanderteGebiete = null, bool bBausteineRecyclen = false)
        {
            if (!this.poptcontrol.UsesDynamicConstraints())
            {
                return;
            }
            uint[] standortPermutation;
            // Drawn once per call, so all displaced customers in one call scan the sites in the
            // same order.
            CVGOptimierung.GetRndIteration(this.poptcontrol.GetStandortCount(), out standortPermutation);
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                // Only customers that currently have a site are checked.
                if (this.GetZuordnung(dwKunde) != 2147483647u)
                {
                    uint nMA = this.kunden[(int)dwKunde].nMA;
                    if (!this.poptcontrol.DarfZuordnenZu(dwKunde, nMA))
                    {
                        if (pGeanderteGebiete != null)
                        {
                            pGeanderteGebiete[(int)nMA] = true;
                        }
                        uint dwNeuerStandort = 2147483647u;
                        if (bBausteineRecyclen)
                        {
                            for (int i = 0; i < this.poptcontrol.GetStandortCount(); i++)
                            {
                                uint dwStandort = standortPermutation[i];
                                if (dwStandort != nMA && this.poptcontrol.DarfZuordnenZu(dwKunde, dwStandort))
                                {
                                    dwNeuerStandort = dwStandort;
                                    break;
                                }
                            }
                        }
                        // dwNeuerStandort stays NICHT_ZUGEORDNET when recycling is off or no other
                        // site allows the customer, and Zuordnen then leaves the customer without
                        // a site.
                        this.Zuordnen(dwKunde, dwNeuerStandort, null);
                        if (pGeanderteGebiete != null && dwNeuerStandort != 2147483647u)
                        {
                            pGeanderteGebiete[(int)dwNeuerStandort] = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Plain sum of the customer weights; negative weights lower it, and it can be zero.
        /// </summary>
        private double CalcSum()
        {
            double summe = 0.0;
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                summe += this.poptcontrol.GetKundeWeight(dwKunde);
            }
            return summe;
        }
        /// <summary>
        /// Builds the start assignment in two phases, using squared straight-line distance rather
        /// than pseudo distance. First each site, in index order, claims the nearest customer that
        /// is still unassigned and allowed there, so that no site starts empty while customers and
        /// constraints permit. Then every still-unassigned customer joins its nearest allowed site.
        /// Distance sums stay suspended throughout.
        /// </summary>
        private void CreateVoronoiLikeSit()
        {
            int progressCount = 0;
            // One progress step per site in phase one and one per customer in phase two.
            int progressTotal = this.poptcontrol.GetStandortCount() + this.poptcontrol.GetKundeCount();
            ParallelOptions parallelOptions = new ParallelOptions();
            this.UpdateSummeDistSuspended++;
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                double dDistMin = double.MaxValue;
                uint dwGewinner = uint.MaxValue;
                PointF fpt3 = this.poptcontrol.GetStandortPos(dwStandort);
                this.DoDebugPercCallback(Resources.IDS_OPT_CALCSTART, ref progressCount, progressTotal);

                // Each thread keeps its own best candidate. The final delegate merges these under
                // a lock, so dDistMin and dwGewinner are written by one thread at a
                // time.
                Parallel.For(0, this.poptcontrol.GetKundeCount(), parallelOptions, () => new ThreadWinner(), (i1, loop, data) =>
                {
                    // Customers already taken, whether by an earlier site or before this call, are
                    // skipped.
                    if (this.kunden[i1].nMA != 2147483647u)
                        return data;

                    // Constraints are checked only for a candidate closer than the thread's
                    // current best.
                    double distanz = CVGOptimierung.SimpleDistanz(fpt3, this.poptcontrol.GetKundePos((uint)i1));

                    if (distanz < data.Min && this.poptcontrol.DarfZuordnenZu((uint)i1, dwStandort))
                    {
                        data.Min = distanz;
                        data.Gewinner = (uint)i1;
                    }
                    return data;
                },
                (x) =>
                {
                    // On equal distances, the thread merged first keeps its candidate, so ties may
                    // resolve differently between runs.
                    lock (this.sync)
                    if (dDistMin > x.Min)
                    {
                        dDistMin = x.Min;
                        dwGewinner = x.Gewinner;
                    }
                });
                // A site can miss out only when sites outnumber customers or constraints leave
                // none; the assert accepts only the first case.
                TraceHelper.Assert(dwGewinner != uint.MaxValue || this.poptcontrol.GetStandortCount() > this.poptcontrol.GetKundeCount(), false);
                if (dwGewinner != uint.MaxValue)
                {
                    this.Zuordnen(dwGewinner, dwStandort, null);
                }
            }
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                double dDistMin = double.MaxValue;
                uint dwGewinner = uint.MaxValue;
                PointF fpt3 = this.poptcontrol.GetKundePos(dwKunde);
                this.DoDebugPercCallback(Resources.IDS_OPT_CALCSTART, ref progressCount, progressTotal);
                // Customers that phase one gave to a site keep it.
                if (this.kunden[(int)dwKunde].nMA == 2147483647u)
                {
                    Parallel.For(0, this.poptcontrol.GetStandortCount(), parallelOptions, () => new ThreadWinner(), (ii1, loop, data) =>
                    {
                        double distanz = CVGOptimierung.SimpleDistanz(fpt3, this.poptcontrol.GetStandortPos((uint)ii1));
                        if (distanz < data.Min && this.poptcontrol.DarfZuordnenZu(dwKunde, (uint)ii1))
                        {
                            data.Min = distanz;
                            data.Gewinner = (uint)ii1;
                        }
                        return data;
                    },
                    (x) =>
                    {
                        lock (this.sync)
                        if (dDistMin > x.Min)
                        {
                            dDistMin = x.Min;
                            dwGewinner = x.Gewinner;
                        }
                    });
                    if (dwGewinner != uint.MaxValue)
                    {
                        this.Zuordnen(dwKunde, dwGewinner, null);
                    }
                }
            }
            // Lifts the suspension and rebuilds every distance sum, since Zuordnen left them
            // untouched in both phases.
            this.UpdateSummeDistSuspended--;
            this.UpdateAllSummeDist();
        }
        /// <summary>
        /// Assigns every customer to the allowed site with the smallest pseudo distance divided by
        /// site weight, so heavier sites reach further. Distances 10 and 12 at weights 1 and 2
        /// compare as 10 and 6 and pick the second site. The current site, if still allowed, is the
        /// starting candidate, and only a strictly smaller value replaces it.
        /// </summary>
        private void CreateVoronoiSit()
        {
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                double minDistanz = double.MaxValue;
                uint dwStandort = uint.MaxValue;
                PointF kundePos = this.poptcontrol.GetKundePos(dwKunde);
                IDistanceCalculationBatchContext pseudoDistanceBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.FiniteOnly);
                if (this.kunden[(int)dwKunde].nMA != 2147483647u && this.poptcontrol.DarfZuordnenZu(dwKunde, this.kunden[(int)dwKunde].nMA))
                {
                    minDistanz = this.poptcontrol.GetPseudoDistanz(kundePos, this.poptcontrol.GetStandortPos(this.kunden[(int)dwKunde].nMA), pseudoDistanceBatchContext);
                    minDistanz /= this.poptcontrol.GetStandortWeight(this.kunden[(int)dwKunde].nMA);
                    dwStandort = this.kunden[(int)dwKunde].nMA;
                }
                for (uint dwKandidat = 0u; dwKandidat < this.poptcontrol.GetStandortCount(); dwKandidat += 1u)
                {
                    double pseudoDistanz = this.poptcontrol.GetPseudoDistanz(kundePos, this.poptcontrol.GetStandortPos(dwKandidat), pseudoDistanceBatchContext);
                    pseudoDistanz /= this.poptcontrol.GetStandortWeight(dwKandidat);
                    if (pseudoDistanz < minDistanz && this.poptcontrol.DarfZuordnenZu(dwKunde, dwKandidat))
                    {
                        minDistanz = pseudoDistanz;
                        dwStandort = dwKandidat;
                    }
                }
                TraceHelper.Assert(dwStandort != uint.MaxValue, false);
                this.Zuordnen(dwKunde, dwStandort, pseudoDistanceBatchContext);
            }
        }
        /// <summary>
        /// Marks two sites as neighbours when a customer of one has a neighbour customer on the
        /// other; a site can be marked with itself. It then makes every site reachable from site 0:
        /// an unreached site is linked to the nearest reached site by pseudo distance, takes over
        /// that site's neighbours and becomes a new starting point for marking.
        /// </summary>
        private void UpdMaVglMatrix(CQuadTransBoolMatrix matrix)
        {
            for (uint dwKunde = 0u; dwKunde < this.poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                List<uint> nachbarn = new List<uint>();
                this.poptcontrol.GetNachbarn(dwKunde, nachbarn);
                uint nMA = this.kunden[(int)dwKunde].nMA;
                // Unassigned customers and unassigned neighbours add no links.
                if (nMA != 2147483647u)
                {
                    for (int i = 0; i < Extensions.GetSize<uint>(nachbarn); i++)
                    {
                        uint nMA2 = this.kunden[(int)nachbarn[i]].nMA;
                        if (nMA2 != 2147483647u)
                        {
                            matrix.Set(nMA, nMA2, true);
                        }
                    }
                }
            }
            // reachable collects the sites connected to site 0 or to a site linked in below.
            HashSet<uint> reachable = new HashSet<uint>();
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                if (!reachable.Contains(dwStandort))
                {
                    if (dwStandort == 0u)
                    {
                        // Site 0 is unreached at its turn because reachable is still empty, so
                        // marking always starts from it.
                        CVGOptimierung.MarkRek(reachable, matrix, 0u);
                    }
                    else
                    {
                        PointF standortPos = this.poptcontrol.GetStandortPos(dwStandort);
                        OptimierungTrace.TraceInformation(string.Format("Unverlinkter Mitarbeiter gefunden : {0}", dwStandort));
                        uint dwNearest = uint.MaxValue;
                        double minDistanz = double.MaxValue;
                        IDistanceCalculationBatchContext pseudoDistanceBatchContext = this.poptcontrol.GetPseudoDistanceBatchContext(CacheOptions.FiniteOnly);
                        for (uint dwKandidat = 0u; dwKandidat < this.poptcontrol.GetStandortCount(); dwKandidat += 1u)
                        {
                            if (reachable.Contains(dwKandidat))
                            {
                                PointF standortPos2 = this.poptcontrol.GetStandortPos(dwKandidat);
                                double pseudoDistanz = this.poptcontrol.GetPseudoDistanz(standortPos, standortPos2, pseudoDistanceBatchContext);
                                if (pseudoDistanz < minDistanz)
                                {
                                    minDistanz = pseudoDistanz;
                                    dwNearest = dwKandidat;
                                }
                            }
                        }
                        TraceHelper.Assert(dwNearest != uint.MaxValue, false);
                        // Links the unreached site to its nearest reached one and copies that
                        // site's row of neighbours, so it can also be paired with them.
                        matrix.Set(dwStandort, dwNearest, true);
                        for (uint dwOther = 0u; dwOther < this.poptcontrol.GetStandortCount(); dwOther += 1u)
                        {
                            if (matrix.Get(dwNearest, dwOther))
                            {
                                matrix.Set(dwStandort, dwOther, true);
                            }
                        }
                        OptimierungTrace.TraceInformation(string.Format("Verlinke Mitarbeiter {0} mit Mitarbeiter {1}.", dwStandort, dwNearest));
                        // Marking from the newly linked site also picks up sites that list it as a
                        // neighbour.
                        CVGOptimierung.MarkRek(reachable, matrix, dwStandort);
                    }
                }
            }
        }
        /// <summary>
        /// Scans the assigned weight per site without fixed weight; on ties the lowest index wins
        /// at both ends. With one site both results are 0 and dDiff is 0.
        /// </summary>
        private void GetMinMaxStandort(out uint dwMin, out uint dwMax, out double dDiff)
        {
            double minSumme = double.MaxValue;
            double maxSumme = double.MinValue;
            dwMin = uint.MaxValue;
            dwMax = uint.MaxValue;
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                double dSumme = this.standorte[(int)dwStandort].dSumme;
                if (dSumme < minSumme)
                {
                    minSumme = dSumme;
                    dwMin = dwStandort;
                }
                if (dSumme > maxSumme)
                {
                    maxSumme = dSumme;
                    dwMax = dwStandort;
                }
            }
            dDiff = maxSumme - minSumme;
        }
        /// <summary>
        /// New position for a floating site. With no fixed weight it snaps to the customer nearest
        /// the weighted centroid, so the site stays on a customer position. Otherwise the centroid
        /// is blended with the current position, and the fixed weight holds the site in place:
        /// centroid X 10, current X 0, customer weight 30 and fixed weight 10 give X = (10*30 +
        /// 0*10) / 40 = 7.5. A site without customers stays where it is.
        /// </summary>
        private PointF CalcStandort(uint dwStandortIndex, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            double sumKundeWeight = 0.0;
            List<uint> standortKunden = this.standorte[(int)dwStandortIndex].seineKunden;
            if (Extensions.GetSize<uint>(standortKunden) == 0)
            {
                return this.poptcontrol.GetStandortPos(dwStandortIndex);
            }
            // CalcWeightedCentroid comes from the controller; this method only snaps or blends its
            // result.
            PointF result = this.poptcontrol.CalcWeightedCentroid(standortKunden);
            double standortFixKundenWeight = this.poptcontrol.GetStandortFixKundenWeight(dwStandortIndex);
            if (standortFixKundenWeight == 0.0)
            {
                double minDistanz = double.MaxValue;
                PointF nearestKundePos = PointF.Empty;
                for (int i = 0; i < Extensions.GetSize<uint>(standortKunden); i++)
                {
                    PointF kundePos = this.poptcontrol.GetKundePos(standortKunden[i]);
                    double pseudoDistanz = this.poptcontrol.GetPseudoDistanz(kundePos, result, distanceCalculationBatchContext);
                    if (pseudoDistanz < minDistanz)
                    {
                        minDistanz = pseudoDistanz;
                        nearestKundePos = kundePos;
                    }
                }
                TraceHelper.Assert(minDistanz != double.MaxValue, false);
                return nearestKundePos;
            }
            // Weights enter by absolute value, so negative customers still count toward the
            // centroid's share of the blend.
            foreach (uint current in standortKunden)
            {
                sumKundeWeight += Math.Abs(this.poptcontrol.GetKundeWeight(current));
            }
            PointF standortPos = this.poptcontrol.GetStandortPos(dwStandortIndex);
            double totalWeight = sumKundeWeight + standortFixKundenWeight;
            // A zero total leaves the site at its current position.
            if (totalWeight != 0.0)
            {
                result.X = (float)(((double)result.X * sumKundeWeight + (double)standortPos.X * standortFixKundenWeight) / totalWeight);
                result.Y = (float)(((double)result.Y * sumKundeWeight + (double)standortPos.Y * standortFixKundenWeight) / totalWeight);
            }
            else
            {
                result = standortPos;
            }
            return new PointF(result.X, result.Y);
        }
        /// <summary>
        /// Inserts each customer position into bounds and returns height times width, or 0 for a
        /// site without customers. DoAufteilung compares these areas before and after a split as a
        /// measure of compactness.
        /// </summary>
        private double GetConvexArea(uint dwStandort)
        {
            List<uint> standortKunden = this.standorte[(int)dwStandort].seineKunden;
            RectangleF bounds = RectangleF.EmptyGstv;
            for (int i = 0; i < Extensions.GetSize<uint>(standortKunden); i++)
            {
                PointF kundePos = this.poptcontrol.GetKundePos(standortKunden[i]);
                bounds.Insert(kundePos);
            }
            if (Extensions.GetSize<uint>(standortKunden) == 0)
            {
                return 0.0;
            }
            TraceHelper.Assert(bounds.Height >= 0f && bounds.Width >= 0f, false);
            return (double)bounds.Height * (double)bounds.Width;
        }
        /// <summary>
        /// Places pooled customers in value order, each on the site whose load per site weight is
        /// smaller. A site's load counts what is already placed plus the SumTree sum at the
        /// customer's distance position: getSumLeft for the first site, getSumRight for the second.
        /// The pass stops at the first negative weight, or once the placed load reaches the
        /// factor's share of the total, and leaves the rest to the distance pass.
        /// </summary>
        private void DoAufteilungArithmetisch(List<uint> vCusValue, List<uint> vCusDist, double sumCValue, double dMAWichte1, double dMAWichte2, uint dwMa1, uint dwMa2, ref double dSumMA1, ref double dSumMA2, ref bool change, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            List<double> kundeWeights = new List<double>();
            Extensions.SetSize<double>(kundeWeights, Extensions.GetSize<uint>(vCusDist), 1);
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                kundeWeights[i] = this.poptcontrol.GetKundeWeight(vCusDist[i]);
            }
            // The tree is built in distance order from the same weights that tmpVal holds.
            SumTree sumTree = new SumTree(kundeWeights);
            int distIndex = -1;
            for (int i = 0; i < Extensions.GetSize<uint>(vCusValue); i++)
            {
                uint dwKunde = vCusValue[i];
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                distIndex = (int)cVGOptKunde.tmpDwDistIndex;
                if (!cVGOptKunde.tmpZugeteilt)
                {
                    // The first negative weight ends the pass, and that customer and all later
                    // open ones go to the distance pass.
                    if (cVGOptKunde.tmpVal < 0.0)
                    {
                        break;
                    }
                    double loadMA1 = dSumMA1;
                    loadMA1 += sumTree.getSumLeft(distIndex);
                    double loadMA2 = dSumMA2;
                    loadMA2 += sumTree.getSumRight(distIndex);
                    // With factor 0.3 and a pool total of 100, the pass stops once 30 is placed,
                    // fixed and locked weight included. The check runs before placing, so the last
                    // placement may overshoot.
                    if (dSumMA1 + dSumMA2 >= sumCValue * this.poptcontrol.GetGeomArithFaktor())
                    {
                        break;
                    }
                    TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1) || this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                    // Every pass applies the same constraint override: the preferred site is kept
                    // only if it is allowed, and a customer not allowed at the second site always
                    // goes to the first.
                    bool toMa1 = loadMA1 / dMAWichte1 <= loadMA2 / dMAWichte2;
                    toMa1 &= this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1);
                    toMa1 |= !this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2);
                    if (!toMa1)
                    {
                        // change records only real moves; a customer placed back on its old site
                        // does not count.
                        change |= (cVGOptKunde.tmpDwOldMA != dwMa2);
                        TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                        this.Zuordnen(dwKunde, dwMa2, distanceCalculationBatchContext);
                        dSumMA2 += cVGOptKunde.tmpVal;
                    }
                    else
                    {
                        change |= (cVGOptKunde.tmpDwOldMA != dwMa1);
                        TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                        this.Zuordnen(dwKunde, dwMa1, distanceCalculationBatchContext);
                        dSumMA1 += cVGOptKunde.tmpVal;
                    }
                    cVGOptKunde.tmpZugeteilt = true;
                    // nullValue is applied at the placed customer's distance position before any
                    // later customer queries the tree.
                    sumTree.nullValue(distIndex);
                }
            }
        }
        /// <summary>
        /// Walks the distance order and gives the first site customers until its share, the pool
        /// total times its weight over both weights, is reached; the rest go to the second site.
        /// runningSum starts at the first site's placed load and adds every open customer. With
        /// non-negative weights it therefore only grows, and the cut falls at a single point in the
        /// order, apart from constraint overrides.
        /// </summary>
        private void DoAufteilungGeometrisch(List<uint> vCusDist, double sumCValue, double dMAWichte1, double dMAWichte2, uint dwMa1, uint dwMa2, ref double dSumMA1, ref double dSumMA2, ref bool change, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            double targetSumMA1 = sumCValue * dMAWichte1 / (dMAWichte1 + dMAWichte2);
            double runningSum = dSumMA1;
            uint dwKunde = uint.MaxValue;
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                dwKunde = vCusDist[i];
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                if (!cVGOptKunde.tmpZugeteilt)
                {
                    TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1) || this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                    double prevRunningSum = runningSum;
                    runningSum += cVGOptKunde.tmpVal;
                    // A customer that crosses the target still joins the first site if that ends
                    // closer to the target. With target 50 and a running sum of 45, weight 8 gives
                    // 53, 3 away against 5, so it joins; weight 12 gives 57, 7 away, so it goes to
                    // the second site.
                    bool toMa1 = runningSum < targetSumMA1;
                    toMa1 |= (prevRunningSum < targetSumMA1 && Math.Abs(prevRunningSum - targetSumMA1) > Math.Abs(runningSum - targetSumMA1));
                    toMa1 &= this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1);
                    toMa1 |= !this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2);
                    if (toMa1)
                    {
                        change |= (cVGOptKunde.tmpDwOldMA != dwMa1);
                        TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                        this.Zuordnen(dwKunde, dwMa1, distanceCalculationBatchContext);
                        dSumMA1 += cVGOptKunde.tmpVal;
                        TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1), false);
                    }
                    else
                    {
                        change |= (cVGOptKunde.tmpDwOldMA != dwMa2);
                        TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                        this.Zuordnen(dwKunde, dwMa2, distanceCalculationBatchContext);
                        dSumMA2 += cVGOptKunde.tmpVal;
                        TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                    }
                    cVGOptKunde.tmpZugeteilt = true;
                }
            }
        }
        /// <summary>
        /// Variant for pools with negative or all-zero weights, where the running sum can fall and
        /// rise again. A first pass finds the position in the distance order where the running sum
        /// comes closest to the first site's share. A second pass gives every open customer up to
        /// that position to the first site and the rest to the second, subject to constraints.
        /// </summary>
        private void DoAufteilungGeometrischMitNegativen(List<uint> vCusDist, double sumCValue, double dMAWichte1, double dMAWichte2, uint dwMa1, uint dwMa2, ref double dSumMA1, ref double dSumMA2, ref bool change, IDistanceCalculationBatchContext distanceCalculationBatchContext)
        {
            double targetSumMA1 = sumCValue * dMAWichte1 / (dMAWichte1 + dMAWichte2);
            double runningSum = dSumMA1;
            uint dwKunde = uint.MaxValue;
            int lastMa1Index = -1;
            double minDeviation = double.MaxValue;
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                dwKunde = vCusDist[i];
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                if (!cVGOptKunde.tmpZugeteilt)
                {
                    runningSum += cVGOptKunde.tmpVal;
                    double deviation;
                    // Strict less-than keeps the earliest position among equal deviations. With
                    // all weights zero the deviation never changes, so only the first open
                    // customer goes to the first site.
                    if ((deviation = Math.Abs(runningSum - targetSumMA1)) < minDeviation)
                    {
                        minDeviation = deviation;
                        lastMa1Index = i;
                    }
                }
            }
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                dwKunde = vCusDist[i];
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                if (cVGOptKunde.tmpZugeteilt) continue;
                TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1) || this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                // With no open customer, lastMa1Index stays -1 and no customer is sent to the
                // first site by position.
                bool toMa1 = i <= lastMa1Index;
                toMa1 &= this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1);
                toMa1 |= !this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2);
                if (toMa1)
                {
                    change |= (cVGOptKunde.tmpDwOldMA != dwMa1);
                    TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                    this.Zuordnen(dwKunde, dwMa1, distanceCalculationBatchContext);
                    dSumMA1 += cVGOptKunde.tmpVal;
                }
                else
                {
                    change |= (cVGOptKunde.tmpDwOldMA != dwMa2);
                    TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                    this.Zuordnen(dwKunde, dwMa2, distanceCalculationBatchContext);
                    dSumMA2 += cVGOptKunde.tmpVal;
                }
                cVGOptKunde.tmpZugeteilt = true;
            }
        }
        /// <summary>
        /// Handles customers allowed at only one of the two sites. They are marked placed and their
        /// weight is added to that site's load without calling Zuordnen, since the asserts expect
        /// them to sit there already. This pass moves no one, so it never sets change.
        /// </summary>
        private void DoAufteilungSichere(List<uint> vCusDist, uint dwMa1, uint dwMa2, ref double dSumMA1, ref double dSumMA2, ref bool change)
        {
            for (int i = 0; i < Extensions.GetSize<uint>(vCusDist); i++)
            {
                uint dwKunde = vCusDist[i];
                CVGOptKunde cVGOptKunde = this.kunden[(int)dwKunde];
                if (!cVGOptKunde.tmpZugeteilt)
                {
                    TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1) || this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                    if (!this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2))
                    {
                        TraceHelper.Assert(cVGOptKunde.tmpDwOldMA == dwMa1, false);
                        TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                        cVGOptKunde.tmpZugeteilt = true;
                        dSumMA1 += cVGOptKunde.tmpVal;
                        TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1), false);
                    }
                    else
                    {
                        if (!this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa1))
                        {
                            TraceHelper.Assert(cVGOptKunde.tmpDwOldMA == dwMa2, false);
                            TraceHelper.Assert(this.kunden[(int)dwKunde].nMA == dwMa1 || this.kunden[(int)dwKunde].nMA == dwMa2, false);
                            cVGOptKunde.tmpZugeteilt = true;
                            dSumMA2 += cVGOptKunde.tmpVal;
                            TraceHelper.Assert(this.poptcontrol.DarfZuordnenZu(dwKunde, dwMa2), false);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Counts one step and reports the integer percentage only when it differs from the last
        /// one reported; with 400 steps a message goes out every 4 calls. strText receives the
        /// percentage as {0}, and nGanz must be non-zero.
        /// </summary>
        private void DoDebugPercCallback(string strText, ref int nTeil, int nGanz)
        {
            nTeil++;
            int percent = nTeil * 100 / nGanz;
            if (percent == CVGOptimierung.nLastCallback)
            {
                return;
            }
            string dwMsg = string.Format(strText, percent);
            this.poptcontrol.ProgressCallback(dwMsg);
            CVGOptimierung.nLastCallback = percent;
        }
        /// <summary>
        /// Stops at the first site that holds a forbidden customer.
        /// </summary>
        private bool IsCurrentSitAllowed()
        {
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                if (!this.IsCurrentSitAllowed(dwStandort))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True when every customer on the site is allowed there. The assert also checks that the
        /// site's list and each customer's own site index agree.
        /// </summary>
        private bool IsCurrentSitAllowed(uint dwStandort)
        {
            List<uint> standortKunden = this.standorte[(int)dwStandort].seineKunden;
            for (int i = 0; i < Extensions.GetSize<uint>(standortKunden); i++)
            {
                uint index = standortKunden[i];
                TraceHelper.Assert(dwStandort == this.GetZuordnung(index), false);
                if (!this.poptcontrol.DarfZuordnenZu(index, dwStandort))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Lists each site index with its name, only when information tracing is on.
        /// </summary>
        private void TraceIndexMapping()
        {
            if (!OptimierungTrace.DoTraceInformation)
            {
                return;
            }
            OptimierungTrace.TraceInformation("Standortindizes:");
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                OptimierungTrace.TraceInformation(string.Format("{0} = {1}", dwStandort, this.poptcontrol.GetStandortBez(dwStandort)));
            }
        }
        /// <summary>
        /// Logs each site's load including fixed weight, followed by the fixed part alone.
        /// </summary>
        private void TraceCurrentAusgleich()
        {
            if (!OptimierungTrace.DoTraceInformation)
            {
                return;
            }
            OptimierungTrace.TraceInformation("Aktueller Ausgleich:");
            for (uint dwStandort = 0u; dwStandort < this.poptcontrol.GetStandortCount(); dwStandort += 1u)
            {
                OptimierungTrace.TraceInformation(string.Format("{0}: {1} (fest: {2})", this.poptcontrol.GetStandortBez(dwStandort), this.standorte[(int)dwStandort].dSumme + this.poptcontrol.GetStandortFixKundenWeight(dwStandort), this.poptcontrol.GetStandortFixKundenWeight(dwStandort)));
            }
        }
        /// <summary>
        /// Squared Euclidean distance computed in float. It suffices for finding the nearest point,
        /// because squaring keeps the order, and it avoids a square root.
        /// </summary>
        private static double SimpleDistanz(PointF pt1, PointF pt2)
        {
            return (double)((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }
        /// <summary>
        /// Unweighted mean of all customer positions, summed in float. It divides by the customer
        /// count, and DoOptimierung reaches it only with at least one customer.
        /// </summary>
        private static PointF GetKundenschwerpunkt(IVGOptimierung poptcontrol)
        {
            float sumX = 0f;
            float sumY = 0f;
            for (uint dwKunde = 0u; dwKunde < poptcontrol.GetKundeCount(); dwKunde += 1u)
            {
                PointF kundePos = poptcontrol.GetKundePos(dwKunde);
                sumX += kundePos.X;
                sumY += kundePos.Y;
            }
            sumX /= (float)poptcontrol.GetKundeCount();
            sumY /= (float)poptcontrol.GetKundeCount();
            return new PointF(sumX, sumY);
        }
        /// <summary>
        /// Depth-first marking: adds dw to trans and recurses into every site n for which
        /// matrix.Get(n, dw) is true. A site already in trans ends the recursion, so each site is
        /// visited once, and the recursion depth can reach the site count.
        /// </summary>
        private static void MarkRek(HashSet<uint> trans, CQuadTransBoolMatrix matrix, uint dw)
        {
            if (trans.Contains(dw))
            {
                return;
            }
            trans.Add(dw);
            for (uint dwNachbar = 0u; dwNachbar < matrix.GetBaseLength(); dwNachbar += 1u)
            {
                if (matrix.Get(dwNachbar, dw) && dw != dwNachbar)
                {
                    CVGOptimierung.MarkRek(trans, matrix, dwNachbar);
                }
            }
        }
    }
}
