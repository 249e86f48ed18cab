/*
 * Holds the settings for a location optimization and runs the routine chosen by Optimierungstyp.
 * GetStandortOptimierung checks that DistManDoc is set and returns a wrapper. The wrapper's
 * DoOptimierung sends Generieren and Positionieren through InternalGetStandortOptimierung, which
 * configures the shared CDMStandortOptimierung object, and runs CStdoDistrictMatching for Matchen.
 * DistManDoc is stored inside that optimization object.
 */
using System;
using System.Collections.Generic;
using BriveVik.Maps.Aggregation.Metrics;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class Standortoptimierungsoptionen : IDisposable
    {
        CDMStandortOptimierung m_pStandortOptimierung;
        DataSourceAdapter m_pDataAdapter;
        List<int> m_pEbenen;

        Optimierungstypen m_optTyp;

        /// <summary>
        /// Used only when InternalGetStandortOptimierung builds the metric for the finest layer.
        /// </summary>
        IDistanceCalculationProvider m_distanceCalculationProvider = new EuklidischeDistanzProvider();

        /// <summary>
        /// These defaults are Generieren, flag 1, the centroid method and data column -1.
        /// InternalGetStandortOptimierung overwrites the flag and the method on every call.
        /// </summary>
        public Standortoptimierungsoptionen()
        {
            m_pDataAdapter = null;

            m_pStandortOptimierung = new CDMStandortOptimierung();
            m_pStandortOptimierung.m_nFlags = 1u;
            m_pStandortOptimierung.m_methode = CDMStandortOptimierung.Methode.SCHWERPUNKT;
            m_pStandortOptimierung.m_nDatenspalte = -1;

            Optimierungstyp = Optimierungstypen.Generieren;

            m_pEbenen = new List<int>();
        }

        /// <summary>
        /// After this call, DistManDoc and InternalGetStandortOptimierung throw
        /// NullReferenceException because both read the nulled object.
        /// </summary>
        public void Dispose()
        {
            m_pStandortOptimierung = null;
            m_pEbenen = null;
        }

        /// <summary>
        /// The enum values don't match the flags: Generieren (0) sets flag 1, Positionieren (2)
        /// sets flag 2, and Matchen throws. The method is the centroid unless a data adapter is
        /// set; the adapter's value data is then inserted, its column stored, and the weighted
        /// method chosen.
        /// </summary>
        public CDMStandortOptimierung InternalGetStandortOptimierung()
        {
            m_pStandortOptimierung.DistanceCalculation =
                DistanceCalculationProvider.CreateDistanceCalculation(
                    new DefaultDistanceCalculationContext(DistManDoc.GetGeo().GetFeinsteEbene().GetGeographicStructure()));

            if (Optimierungstyp == Optimierungstypen.Generieren)
                m_pStandortOptimierung.m_nFlags = 1u;
            else if (Optimierungstyp == Optimierungstypen.Positionieren)
                m_pStandortOptimierung.m_nFlags = 2u;
            else
                throw new Exception("Im Falle des Standortmatchings muss InternalGetStdoDistrictMatching aufgerufen werden");

            m_pStandortOptimierung.m_methode = CDMStandortOptimierung.Methode.SCHWERPUNKT;
            if (m_pDataAdapter != null)
            {
                m_pStandortOptimierung.m_nDatenspalte = m_pDataAdapter.InsertValueData(DistManDoc);
                m_pStandortOptimierung.m_methode = CDMStandortOptimierung.Methode.GEWICHTET;
            }

            // This loop includes the layer count itself as an index, while matching stops one
            // below it. The layer list is rebuilt on every call.
            m_pEbenen.Clear();
            for (int i = 1; i <= DistManDoc.GetGeo().GetAreaEbenenCount(); i++)
            {
                CGeoEbene pEbene = DistManDoc.GetGeo().GetEbene(i);
                if (DistManDoc.m_AlleStandorte.IsStandortebeneVorhanden(pEbene))
                    m_pEbenen.Add(i);
            }

            // Hands over this same list instance, so the optimization object and these options
            // share it.
            m_pStandortOptimierung.m_pEbenen = m_pEbenen;

            return m_pStandortOptimierung;
        }

        public class CDMStandortOptimierungWrapper
        {
            Standortoptimierungsoptionen m_ops;
            public CDMStandortOptimierungWrapper(Standortoptimierungsoptionen ops)
            {
                m_ops = ops;
            }

            /// <summary>
            /// Reads the type when it runs, not when the wrapper is made, so later changes to
            /// Optimierungstyp take effect.
            /// </summary>
            public void DoOptimierung()
            {
                if (m_ops.Optimierungstyp != Optimierungstypen.Matchen)
                {
                    var opt = m_ops.InternalGetStandortOptimierung();
                    opt.OnStandortoptimierung();
                }
                else
                {
                    // Matching always uses layers 1 to count-1, whether or not they hold
                    // locations.
                    List<int> ebenen = new List<int>();

                    for (int i = 1; i < m_ops.DistManDoc.GetGeo().GetAreaEbenenCount(); i++)
                        ebenen.Add(i);

                    CStdoDistrictMatching stdomatch = new CStdoDistrictMatching(ebenen, m_ops.DistManDoc);
                    stdomatch.DoOptimierung();
                }
            }
        }

        public CDMStandortOptimierungWrapper GetStandortOptimierung()
        {
            if (DistManDoc == null)
                throw new InvalidOperationException("DistManDoc-Eigenschaft nicht gesetzt.");

            return new CDMStandortOptimierungWrapper(this);
        }

        public Optimierungstypen Optimierungstyp
        {
            get => m_optTyp;

            set => m_optTyp = value;
        }

        public CDistManDoc DistManDoc
        {
            get => m_pStandortOptimierung.m_pDoc;

            set => m_pStandortOptimierung.m_pDoc = value;
        }

        public DataSourceAdapter Data
        {
            get => m_pDataAdapter;

            set => m_pDataAdapter = value;
        }

        public IDistanceCalculationProvider DistanceCalculationProvider
        {
            get { return m_distanceCalculationProvider; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                m_distanceCalculationProvider = value;
            }
        }

        /// <summary>
        /// There is no value 1; the flag numbers come only from the mapping in
        /// InternalGetStandortOptimierung.
        /// </summary>
        public enum Optimierungstypen
        {
            Generieren = 0,
            Positionieren = 2,
            Matchen = 3
        }
    }
}
