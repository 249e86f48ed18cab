/*
 * Provides the data and callbacks that an IVGOptimierung algorithm needs to match locations
 * (Standorte) to the areas of one layer. The constructor collects the layer's locations and drops
 * those with a location lock. Each unlocked, non-empty area becomes a customer positioned at its
 * centroid; the customer's index goes into m_gebMapping and also tags its point in the 2D tree.
 * Distances are squared Euclidean and are cut a hundredfold when both points lie in the same
 * customer area, with area lookups cached. Status text, Escape-key abort questions and the
 * registry-read iteration limit go through the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Algorithms.Properties;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.WinApi;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    internal class CDmStdoDistMatchControl : IVGOptimierung
    {
        CGeoEbene m_pEbene;
        CDistManDoc m_pDoc;
        /// <summary>
        /// Counts progress callbacks that arrived without a message, and numbers the default status
        /// text.
        /// </summary>
        int nLoop;
        /// <summary>
        /// Set only when the user picks the abort answer in AskAbort, and read back through
        /// GetAborted.
        /// </summary>
        bool bAborted;
        int nMaxIterationen;
        /// <summary>
        /// Bounding rectangle of all customer centroids, used to size the neighbour search window
        /// in GetNachbarn.
        /// </summary>
        private RectangleF m_fgstv;
        StandortArray m_standorte = new StandortArray();
        List<PointF> m_gebietsmittelpunkte = new List<PointF>();
        /// <summary>
        /// Maps a customer index to its area index in m_pEbene, in step with m_gebietsmittelpunkte.
        /// </summary>
        List<uint> m_gebMapping = new List<uint>();
        /// <summary>
        /// Caches point-to-customer lookups, including misses stored as uint.MaxValue; reads and
        /// writes are locked.
        /// </summary>
        private Dictionary<PointF, uint> m_areaFromPoint = new Dictionary<PointF, uint>();
        C2DTree m_2dtree = new C2DTree();
        const float HEURIST_PROZNACHBARN = 10.0f;
        const float HEURIST_MINNACHBARN = 20.0f;
        /// <summary>
        /// The square root of 10 plus 0.5 is about 3.66, which truncates to 3, so the first search
        /// window spans two thirds of the extent.
        /// </summary>
        private readonly int _nDSMDeflate = (int)(Math.Sqrt(HEURIST_PROZNACHBARN) + 0.5);

        /// <summary>
        /// Returns the customer index of the area containing fpt, or uint.MaxValue if no customer
        /// area contains it. The lock is released during the layer lookup, so two threads can
        /// resolve the same point at once, but both store the same value.
        /// </summary>
        private uint GetAreaFromPoint(PointF fpt)
        {
            uint gebIdx;
            lock (m_areaFromPoint)
            {
                if (m_areaFromPoint.TryGetValue(fpt, out gebIdx))
                {
                    return gebIdx;
                }
            }

            gebIdx = m_pEbene.AreaFromPoint(fpt);
            // A linear scan is needed because locked and empty areas are skipped: if only areas 1
            // and 3 are kept, area 3 maps to customer 1.
            for (uint i = 0; i < m_gebMapping.GetSize(); ++i)
            {
                if (gebIdx == m_gebMapping[(int)i])
                {
                    lock (m_areaFromPoint)
                    {
                        m_areaFromPoint[fpt] = i;
                    }
                    return i;
                }
            }
            lock (m_areaFromPoint)
            {
                m_areaFromPoint[fpt] = uint.MaxValue;
            }
            return uint.MaxValue;
        }

        public CDmStdoDistMatchControl(CGeoEbene pEbene, CDistManDoc pDoc)
        {
            nLoop = 0;
            m_pDoc = pDoc;
            bAborted = false;
            nMaxIterationen = BriveVik.Common.Registry.Registry.Default.ReadValue("Standortmatching", "Iterationen", 30);
            m_pEbene = pEbene;
            pDoc.m_AlleStandorte.GetArray(pEbene, m_standorte);
            // Iterates backwards so that RemoveAt does not shift entries that have not yet been
            // checked.
            for (int i = m_standorte.GetSize() - 1; i >= 0; --i)
            {
                if (m_standorte[i].HasLocationLock(pDoc))
                {
                    m_standorte.RemoveAt(i);
                }
            }
            m_gebietsmittelpunkte.SetSize(0, (int)m_pEbene.GetAnzahlGebiete());
            m_gebMapping.SetSize(0, (int)m_pEbene.GetAnzahlGebiete());

            m_fgstv.Init();
            // Starts at 1, so area 0 never becomes a customer.
            for (uint i = 1; i < m_pEbene.GetAnzahlGebiete(); i++)
            {
                if (!pEbene.HasDistrictLock(i) && !pEbene.IsAreaEmpty(i))
                {
                    PointF point = pEbene.GetAreaFSchwerpunkt(i);
                    m_gebMapping.Add(i);
                    m_gebietsmittelpunkte.Add(point);
                    _CDmStdoDistTagedPoint vgpoint =
                        new _CDmStdoDistTagedPoint(point, (uint)(m_gebMapping.GetSize() - 1));
                    m_2dtree.insert(vgpoint);
                    m_fgstv.Insert(point);
                }
            }
        }

        public virtual PointF GetStandortPos(uint dw)
        {
            return m_standorte[(int)dw].GetPosition();
        }

        public virtual double GetStandortWeight(uint dw)
        {
            return 1.0;
        }

        public virtual int GetStandortCount()
        {
            return m_standorte.GetSize();
        }

        public virtual void SetStandortPos(uint dw, PointF fpt)
        {
            m_standorte[(int)dw].SetPosition(fpt);
        }

        public virtual double GetStandortFixKundenWeight(uint dw)
        {
            return (0.0);
        }

        public virtual string GetStandortBez(uint dw)
        {
            return (m_standorte[(int)dw].GetID());
        }

        public virtual PointF GetKundePos(uint dw)
        {
            return (m_gebietsmittelpunkte[(int)dw]);
        }


        public virtual double GetKundeWeight(uint dw)
        {
            return (1.0);
        }

        public virtual int GetKundeCount()
        {
            return (m_gebietsmittelpunkte.GetSize());
        }


        /// <summary>
        /// Finds the customers near customer dw by repeatedly enlarging a window around its
        /// centroid and querying the 2D tree. The loop stops at min(count/10, 20) hits: 500
        /// customers need 20, and 50 customers need 5. The customer's own point lies in the window,
        /// so it is returned too.
        /// </summary>
        public virtual void GetNachbarn(uint dw, List<uint> nachbarn)
        {
            // The window is centred on the origin and has half-width extent/_nDSMDeflate; for a
            // 300-wide extent it runs from -100 to +100.
            RectangleF rect = new RectangleF(-m_fgstv.Width / _nDSMDeflate, -m_fgstv.Height / _nDSMDeflate,
                2 * m_fgstv.Width / _nDSMDeflate, 2 * m_fgstv.Height / _nDSMDeflate);
            rect.Offset(m_gebietsmittelpunkte[(int)dw]);
            List<_CDmStdoDistTagedPoint> pts = new List<_CDmStdoDistTagedPoint>();
            while (pts.GetCount() < Math.Min(m_gebietsmittelpunkte.GetSize() / HEURIST_PROZNACHBARN, HEURIST_MINNACHBARN))
            {
                // The list is emptied before each pass, so every point appears only once.
                pts.Clear();
                m_2dtree.getPointsInRect(rect, pts);
                // Inflate adds the width on each side, so each pass triples the size: 200 becomes
                // 600.
                rect.Inflate(rect.Width, rect.Height);
            }

            int i = 0;
            nachbarn.SetSize(pts.GetCount(), 1);
            foreach (var pt in pts)
            {
                nachbarn[i++] = pt.dwGeb;
            }
        }

        public virtual string GetKundeBez(uint dw)
        {
            return (m_pEbene.GetTabletext(m_gebMapping[(int)dw]));
        }


        public virtual float GetGeomArithFaktor()
        {
            return (0F);
        }

        /// <summary>
        /// Squared distance with no square root: for (0,0) and (3,4) it returns 25.
        /// </summary>
        private float SimpleDistanz(PointF pt1, PointF pt2)
        {
            return ((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }

        public IDistanceCalculationBatchContext GetPseudoDistanceBatchContext(CacheOptions cacheOptions)
        {
            // No batch context is supplied, and GetPseudoDistanz ignores its batchContext
            // argument.
            return null;
        }

        /// <summary>
        /// Every customer weight is 1.0, so the result is the plain mean of the given centroids.
        /// </summary>
        public PointF CalcWeightedCentroid(IEnumerable<uint> kunden)
        {
            var weighted = kunden.Select(_kunIdx => new WeightedPoint()
                {Point = GetKundePos(_kunIdx), Weight = GetKundeWeight(_kunIdx)});
            var distanceService = new EuklidischeDistanz();
            return distanceService.CalcWeightedCentroid(weighted);
        }
        
        /// <summary>
        /// For example, a squared distance of 400 becomes 4 when both points lie in one customer
        /// area.
        /// </summary>
        public virtual double GetPseudoDistanz(PointF fpt1, PointF fpt2,
            IDistanceCalculationBatchContext batchContext)
        {
            double dist = SimpleDistanz(fpt1, fpt2);
            // Two points in the same customer area count as 100 times closer; points outside any
            // customer area map to uint.MaxValue and never match.
            uint area1 = GetAreaFromPoint(fpt1);
            if (area1 != uint.MaxValue && area1 == GetAreaFromPoint(fpt2))
            {
                dist /= 100.0;
            }
            return (dist);
        }

        public virtual bool UseFloatingStandorte()
        {
            return false;
        }

        public virtual bool RecalcStandorte()
        {
            return false;
        }

        public virtual void ProgressCallback(string meldung = null)
        {
            // Only message-less calls advance nLoop, so the displayed count is the number of
            // default status updates.
            string msgToDisplay = meldung ?? String.Format(Resources.IDS_OPTMATCHING_STATUSMSG, ++nLoop);
            m_pDoc.SetStatusText(msgToDisplay);
        }

        public virtual void DebugCallback(string meldung = null)
        {
            if (meldung == null) return;
            string debugMessage = meldung;
            m_pDoc.DoDebugMessage(debugMessage);
        }

        public virtual int GetMinIterationen()
        {
            return (0);
        }

        public virtual int GetMaxIterationen()
        {
            return (nMaxIterationen);
        }

        /// <summary>
        /// Asks only while Escape (virtual key 27) is reported pressed and the focused window is a
        /// child of the foreground window. Answers 1 and 2 both return true to stop. Answer 2 also
        /// sets bAborted, and any other answer continues.
        /// </summary>
        public virtual bool AskAbort()
        {
            if (Win32.GetAsyncKeyState(27) == 0) return false;
            IntPtr focusWindow = Win32.GetFocus();
            if (!Win32.IsChild(Win32.GetForegroundWindow(), focusWindow)) { return false; }
            int response = m_pDoc.Question(32, Resources.IDS_APPLY, Resources.IDS_CANCEL,
                Resources.IDS_CONTINUE, Resources.IDP_OPTMATCHING_APPLYINTERMEDIATE, 2);
            if (response == 2) //abort
            {
                bAborted = true;
            }
            if (response == 1 || response == 2) return true;
            else return false;

        }

        public virtual bool DarfZuordnenZu(uint dwKunde, uint dwMitarbeiter)
        {
            return (true);
        }

        public virtual bool DuerfenAustauschen(uint dwMitarbeiter1, uint dwMitarbeiter2)
        {
            return (true);
        }

        public virtual bool UseNachbarschaftsmatrix()
        {
            return (true);
        }

        /// <summary>
        /// Returns the squared diagonal of the geo's bounding rectangle, in the same squared units
        /// as SimpleDistanz: 30 by 40 gives 2500.
        /// </summary>
        public virtual double GetMaxDist()
        {
            RectangleF rect = m_pEbene.GetMyGeo().GetGstv();
            double dist = rect.Width*rect.Width + rect.Height*rect.Height;
            return (dist);
        }

        public virtual bool UsesDynamicConstraints()
        {
            return false;
        }

        public virtual void BeforeIteration(int nIteration, Object pCallingAlgorithm)
        {
        }

        public virtual void AfterIteration(int nIteration, Object pCallingAlgorithm)
        {
        }

        public virtual void AfterLastIteration(int nIteration, Object pCallingAlgorithm)
        {
        }

        public StandortArray GetStandorte()
        {
            return m_standorte;
        }
        /// <summary>
        /// Lets callers translate customer indices in the result back to area indices.
        /// </summary>
        public List<uint> GetGebIDMap() { return m_gebMapping; }
        public bool GetAborted() { return bAborted; }
    }
}
