/*
 * Collects the settings for an area optimization and turns them into the COptWizard object the
 * algorithm works on. Most public properties read and write wizard fields directly, while the
 * per-layer settings sit in a dictionary keyed by geographic structure. GetCOptWizard is the entry
 * point: it needs DistManDoc set and an EbenenOptionen entry for every layer from 1 upward,
 * inserts the adapter's data columns, and then InitializeInternalData checks the options and fills
 * the wizard's per-layer district counts, district ID lists and location copies. Dispose clears
 * those location copies again.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Providers;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class Optimierungsoptionen : IDisposable
    {
        /// <summary>
        /// Holds almost all of the state, so there is no second copy to keep in sync with the
        /// properties below.
        /// </summary>
        COptWizard m_optWizard;

        DataSourceAdapter m_pDataAdapter;

        /// <summary>
        /// These values back the Optimierungstyp enum, and Method stores them in the wizard as
        /// plain ints.
        /// </summary>
        const int GEBOPTMETHOD_ALLESNEU = 0;
        const int GEBOPTMETHOD_AUSGLEICHEN = 1;
        const int GEBOPTMETHOD_NACHSTANDORTEN = 2;

        public Dictionary<IGeographicStructure, EbenenOptimierungsoptionen> EbenenOptionen
        {
            get => m_ebenenOps;
            set => m_ebenenOps = value;
        }

        /// <summary>
        /// Each call inserts the adapter's value data again, and inserts constraint data only when
        /// a constraint column name is set. It stores the returned column indexes and then rebuilds
        /// all per-layer data. The same wizard instance comes back every time.
        /// </summary>
        public COptWizard GetCOptWizard()
        {
            if (DistManDoc == null)
                throw new ArgumentNullException("DistManDoc");

            if (m_pDataAdapter != null)
            {
                m_optWizard.m_nDatenspalte = m_pDataAdapter.InsertValueData(DistManDoc);
                if (!string.IsNullOrEmpty(m_pDataAdapter.ConstraintColumnName))
                    m_optWizard.m_nConstraintDatenspalte = m_pDataAdapter.InsertConstraintData(DistManDoc);
            }

            InitializeInternalData();

            return m_optWizard;
        }

        public Optimierungsoptionen()
        {
            m_optWizard = new COptWizard();
            m_ebenenOps = new Dictionary<IGeographicStructure, EbenenOptimierungsoptionen>();

            InitDefaults();
        }

        /// <summary>
        /// Location copies are cleared only while the wizard is still set, so a second call does
        /// nothing. After this call, every property that forwards to the wizard throws
        /// NullReferenceException, except Cancelled.
        /// </summary>
        public void Dispose()
        {
            if (m_optWizard != null)
                DeleteTmpLocations();

            m_optWizard = null;
        }

        /// <summary>
        /// Resets only the two weighting flags; the other wizard fields keep the values COptWizard
        /// starts with.
        /// </summary>
        public void InitDefaults()
        {
            m_optWizard.m_bMitStandortGewichtung = false;
            m_optWizard.m_bMitDistriktGewichtung = false;
        }

        public CDistManDoc DistManDoc
        {
            get => m_optWizard.m_pDistManDoc;

            set => m_optWizard.m_pDistManDoc = value;
        }

        public Optimierungstyp Method
        {
            get => (Optimierungstyp) m_optWizard.m_nMethode;

            set => m_optWizard.m_nMethode = (int) value;
        }

        public int Kompaktheitsrelevanz
        {
            get => m_optWizard.m_nGeomArithFakt;

            set => m_optWizard.m_nGeomArithFakt = value;
        }

        public bool StandortGewichtungBeachten
        {
            get => m_optWizard.m_bMitStandortGewichtung;

            set => m_optWizard.m_bMitStandortGewichtung = value;
        }

        public bool DistriktGewichtungBeachten
        {
            get => m_optWizard.m_bMitDistriktGewichtung;

            set => m_optWizard.m_bMitDistriktGewichtung = value;
        }

        public float GewichtHierarchischeGrenze
        {
            get => m_optWizard.m_fGewichtHierarchGrenze;

            set => m_optWizard.m_fGewichtHierarchGrenze = value;
        }

        public int HierarchieBeachten
        {
            get => m_optWizard.m_nHierarchieBeachten;

            set => m_optWizard.m_nHierarchieBeachten = value;
        }

        public bool DoStandortgenerierung
        {
            get => m_optWizard.m_bGenerateStandorte;

            set => m_optWizard.m_bGenerateStandorte = value;
        }

        public bool UseMehrfachzuordnung
        {
            get => m_optWizard.m_bUseMehrfachzuordnung;

            set => m_optWizard.m_bUseMehrfachzuordnung = value;
        }

        public float ConstraintMaxDistance
        {
            get => m_optWizard.m_fConstraintMaxDistance;

            set => m_optWizard.m_fConstraintMaxDistance = value;
        }

        public double ConstraintMaxWert
        {
            get => m_optWizard.m_dConstraintMaxWert;

            set => m_optWizard.m_dConstraintMaxWert = value;
        }

        public DataSourceAdapter Data
        {
            get => m_pDataAdapter;

            set => m_pDataAdapter = value;
        }

        /// <summary>
        /// Returns false after Dispose instead of failing.
        /// </summary>
        public bool Cancelled => m_optWizard != null && m_optWizard.m_bCancelled;

        /// <summary>
        /// Requires DistManDoc. The per-layer arrays get one slot per layer, and the district-count
        /// array gets one fewer because layer 0 has no entry.
        /// </summary>
        internal void InitializeInternalData()
        {
            CGeographie geo = DistManDoc.GetGeo();

            int iEbenenCount = geo.GetAreaEbenenCount();
            m_optWizard.m_verwendeteDistrikte.SetSize(iEbenenCount);
            m_optWizard.m_verwendeteStandorte.SetSize(iEbenenCount);
            m_optWizard.m_dwAnzDistrikte.SetSize(iEbenenCount - 1);

            // Reset so that the Math.Max below finds the highest non-skipped layer index; it stays
            // 0 when every layer is skipped.
            m_optWizard.m_wFeinsteEbene = 0;

            // The cast to object makes this a reference test that bypasses any overloaded == on
            // the settings type. Without projection settings on the finest layer, no distance
            // scale can be derived.
            if ((object)geo.GetFeinsteEbene()?.GetGeographicStructure()?.ProjectionSettings == null)
                throw new InvalidOperationException(Properties.Resources.ErrNoProjection);
            SetDistanceCalculation(geo);

            // Layer 0 is left out. Each layer from 1 to count-1 needs an options entry, and a
            // layer that is not skipped needs a positive area count.
            for (ushort i = 1; i < geo.GetAreaEbenenCount(); i++)
            {
                var ebene = geo.GetEbene(i);

                var geographicStructure = ebene.GetGeographicStructure();

                EbenenOptimierungsoptionen oops = null;
                if (!EbenenOptionen.TryGetValue(geographicStructure, out oops))
                    throw new InvalidOperationException(string.Format(Properties.Resources.ErrNoOptions, ebene.GetPlurName()));

                if (!oops.Skip && oops.AnzahlGebiete <= 0)
                    throw new InvalidOperationException(string.Format(Properties.Resources.ErrAreaCount, oops.AnzahlGebiete,
                        ebene.GetPlurName()));

                // Slots are filled in reverse order. With 4 layers, i = 1 goes to slot 2 and i = 3
                // goes to slot 0, so every slot stays inside the district array of count-1
                // entries.
                var iEbene = iEbenenCount - i - 1;
                // A skipped layer keeps its current count: the number of its areas minus one, so
                // 12 areas give 11.
                if (oops.Skip)
                    m_optWizard.m_dwAnzDistrikte[iEbene] = (uint) (ebene.GetAnzahlGebiete() - 1);
                else
                {
                    m_optWizard.m_dwAnzDistrikte[iEbene] = oops.AnzahlGebiete;
                    m_optWizard.m_wFeinsteEbene = (ushort) Math.Max(m_optWizard.m_wFeinsteEbene, i);
                }

                // Records only the first layer with a fixed cut that is met while the field is
                // still -1.
                if (oops.FixierterZuschnitt && m_optWizard.m_nDistHierarchieBeachten == -1)
                    m_optWizard.m_nDistHierarchieBeachten = i;

                // Locations are copied only for NachStandorten. Each key found on this layer is
                // cloned into the wizard's array, and keys that are not found are dropped without
                // notice.
                if (!oops.Skip && m_optWizard.m_nMethode == (int) Optimierungstyp.NachStandorten && oops.VerwendeteStandorte != null)
                {
                    StandortArray stdo_n = m_optWizard.m_verwendeteStandorte[iEbene];

                    stdo_n.RemoveAll(sa => true);
                    foreach (var id in oops.VerwendeteStandorte)
                    {
                        CDMLocation stdo_org = DistManDoc.m_AlleStandorte.GetByStandortKey(ebene, id);
                        if (stdo_org != null)
                        {
                            CDMLocation stdo_neu = new CDMLocation(stdo_org);

                            stdo_n.Add(stdo_neu);
                        }
                    }
                }

                CAreaIDArray dist_n = m_optWizard.m_verwendeteDistrikte[iEbene];
                // Cleared on every call, so repeated GetCOptWizard calls don't pile up IDs.
                dist_n.RemoveAll(t => true);

                // With an explicit list, each unknown ID (index uint.MaxValue) or district that
                // cannot grow is left out and lowers the target count by one. A target of 10 with
                // 2 such IDs becomes 8. The loop throws when a count already at 0 would have to
                // drop further.
                if (oops.VerwendeteDistrikte != null)
                {
                    foreach (object id in oops.VerwendeteDistrikte)
                    {
                        CAreaID id_n = new CAreaID(id);

                        var indx = ebene.AreaIDToIndex(id_n);
                        if (indx == uint.MaxValue || !ebene.CanGrowArea(indx))
                        {
                            if (m_optWizard.m_dwAnzDistrikte[iEbene] == 0)
                                throw new Exception(Properties.Resources.ErrLockedDistricts);
                            m_optWizard.m_dwAnzDistrikte[iEbene]--;
                            continue;
                        }

                        dist_n.Add(id_n);
                    }
                }
                else
                {
                    // Without a list, areas are taken in index order and the unassigned ID is
                    // skipped. Locked areas lower the target as above. On a non-skipped layer,
                    // collecting stops once the list reaches the current target: a target of 5
                    // with area 2 locked becomes 4, and the first four free areas are kept.
                    for (uint j = 0; j < ebene.GetAnzahlGebiete(); j++)
                    {
                        CAreaID id = ebene.IndexToAreaID(j);

                        if (CDistManDoc.IsAreaIDUnassigned(id))
                            continue;

                        if (!ebene.CanGrowArea(j))
                        {
                            if (m_optWizard.m_dwAnzDistrikte[iEbene] == 0)
                                throw new Exception(Properties.Resources.ErrLockedDistricts);
                            m_optWizard.m_dwAnzDistrikte[iEbene]--;
                            continue;
                        }

                        if (!oops.Skip && dist_n.GetSize() >= (int) m_optWizard.m_dwAnzDistrikte[iEbene])
                            break;
                        
                        dist_n.Add(id);
                    }
                }

                // The second sort, by alphanumeric ID, decides the final order.
                dist_n.Sort(new vglCAreaIDWirbel());
                dist_n.Sort(new vglCAreaID());
            }
            // Multiple assignment stays on only with NachStandorten and at least one positive
            // constraint, either the maximum value or the maximum distance.
            m_optWizard.m_bUseMehrfachzuordnung =
                m_optWizard.m_bUseMehrfachzuordnung && m_optWizard.m_nMethode == (int) Optimierungstyp.NachStandorten;
            m_optWizard.m_bUseMehrfachzuordnung = m_optWizard.m_bUseMehrfachzuordnung &&
                                                  (m_optWizard.m_dConstraintMaxWert > 0
                                                   || m_optWizard.m_fConstraintMaxDistance > 0);
        }

        /// <summary>
        /// Virtual, so subclasses can return another metric. The default is Euclidean, and with
        /// projection settings its scale is the inverse of the average coordinates per meter: 4
        /// coordinates per meter give 0.25 meters per coordinate, computed in float precision.
        /// Without a layer or projection settings, the default scale of EuklidischeDistanz stays.
        /// </summary>
        protected virtual IDistanceCalculation CreateDistanceCalculation(IGeographicStructure rootLayer)
        {
            var euklid = new EuklidischeDistanz();
            if ((object)rootLayer?.ProjectionSettings != null)
            {
                float meterPerCoord = (float)(1 / DistanceCalculation.GetCenterpointCoordinatesPerMeter(rootLayer.ParentPlacement, rootLayer.ProjectionSettings).Average);
                euklid.MeterPerCoord = (double)meterPerCoord;
            }
            return euklid;
        }

        public enum Optimierungstyp
        {
            AllesNeu = GEBOPTMETHOD_ALLESNEU,
            Ausgleichen = GEBOPTMETHOD_AUSGLEICHEN,
            NachStandorten = GEBOPTMETHOD_NACHSTANDORTEN,
        }

        /// <summary>
        /// Options for one layer, as stored in EbenenOptionen. The defaults are an area count of 0,
        /// which InitializeInternalData rejects unless Skip is set, an empty location list, and a
        /// null district list, which makes it take the assignable areas by index.
        /// </summary>
        public class EbenenOptimierungsoptionen
        {
            uint m_dwAnzahlGebiete;
            IEnumerable<object> m_usedLocationKeys;
            IEnumerable<object> m_usedDistrictKeys;
            Dictionary<string, float> m_districtWeights;
            bool m_bFixierterZuschnitt;
            bool m_bSkip;

            public EbenenOptimierungsoptionen()
            {
                m_dwAnzahlGebiete = 0;
                m_bFixierterZuschnitt = false;
                m_bSkip = false;
                m_usedLocationKeys = new List<object>();
                m_usedDistrictKeys = null;
                m_districtWeights = new Dictionary<string, float>();
            }

            public uint AnzahlGebiete
            {
                get => m_dwAnzahlGebiete;

                set => m_dwAnzahlGebiete = value;
            }

            public IEnumerable<object> VerwendeteStandorte
            {
                get => m_usedLocationKeys;

                set => m_usedLocationKeys = value;
            }

            public IEnumerable<object> VerwendeteDistrikte
            {
                get => m_usedDistrictKeys;

                set => m_usedDistrictKeys = value;
            }

            public Dictionary<string, float> DistriktGewichtung
            {
                get => m_districtWeights;

                set => m_districtWeights = value;
            }

            public bool FixierterZuschnitt
            {
                get => m_bFixierterZuschnitt;

                set => m_bFixierterZuschnitt = value;
            }

            /// <summary>
            /// If true, the affected layer is unchanged. Defaults to 'false'
            /// </summary>
            public bool Skip
            {
                get => m_bSkip;

                set => m_bSkip = value;
            }
        }

        /// <summary>
        /// Sets each location entry to null and empties every per-layer array; the arrays
        /// themselves stay in the wizard.
        /// </summary>
        internal void DeleteTmpLocations()
        {
            for (int i = 0; i < m_optWizard.m_verwendeteStandorte.GetSize(); i++)
            {
                StandortArray loc = m_optWizard.m_verwendeteStandorte[i];
                for (int j = 0; j < loc.GetSize(); j++)
                    loc[j] = null;

                loc.SetSize(0, 1);
            }
        }

        /// <summary>
        /// Builds a barrier-aware distance with the given scale and adds each layer of the
        /// document's barrier geography that is an ILogicalBorderLayer; other layers are skipped.
        /// Null options, a null document or no barrier geography give a distance without barriers.
        /// </summary>
        public static Barrierendistanz CreateBarrierendistanz(float meterPerCoord, Optimierungsoptionen oo)
        {
            var distance = new Barrierendistanz { MeterPerCoord = meterPerCoord };
            if (oo?.DistManDoc?.GetBarrierenGeo() != null)
            {
                for (ushort i = 0; i < oo.DistManDoc.GetBarrierenGeo().GetEbenenCount(); i++)
                {
                    ILogicalBorderLayer borderLayer = oo.DistManDoc.GetBarrierenGeo().GetEbene(i, false).GetGeographicStructure() as ILogicalBorderLayer;
                    if (null != borderLayer)
                    {
                        distance.AddBarrieren(borderLayer);
                    }
                }
            }
            return distance;
        }

        /// <summary>
        /// Scales the metric by the finest layer. This runs only after the projection check above
        /// has passed.
        /// </summary>
        private void SetDistanceCalculation(CGeographie pGeo)
        {
            IDistanceCalculation dc = CreateDistanceCalculation(pGeo.GetFeinsteEbene().GetGeographicStructure());

            m_optWizard.DistanceCalculation = dc;
        }

        Dictionary<IGeographicStructure, EbenenOptimierungsoptionen> m_ebenenOps;
    }
}
