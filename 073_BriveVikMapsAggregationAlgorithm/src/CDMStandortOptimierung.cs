/*
 * Places a location in each district of the selected geography levels, either at the district's
 * centroid or at a centroid weighted by a data column over the finer areas it contains.
 * OnStandortoptimierung reads the public fields m_pDoc, m_pEbenen, m_nDatenspalte, m_methode and
 * m_nFlags, so these must be set before it runs. The flags decide whether missing locations are
 * created, existing ones are moved, or both. Positions are computed with the DistanceCalculation
 * property, which defaults to the Euclidean distance.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using PointF = BriveVik.Drawing.PointF;
using RectangleF = BriveVik.Drawing.RectangleF;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Aggregation.Algorithms
{
	public class CDMStandortOptimierung
	{
        /// <summary>
        /// Bit flags for m_nFlags: GENERATE creates locations for districts that have none, MOVE
        /// repositions existing ones, and the value 3 does both.
        /// </summary>
        internal const uint STDOPT_GENERATE = 1;
        internal const uint STDOPT_MOVE = 2;

		public enum Methode
		{
			SCHWERPUNKT,
			GEWICHTET
		};

		public CDistManDoc m_pDoc;
		public List<int> m_pEbenen= null;
        /// <summary>
        /// Index into the document's data columns, or -1 to give every contained area a weight of
        /// 1.
        /// </summary>
        public int m_nDatenspalte = 0;
        public Methode m_methode;
        public UInt32 m_nFlags = 0;

        public PointF CalcWeightedStandort(CGeoEbene pEbene, UInt32 dwGebiet)
        {
            return InternalCalcWeightedStandort(pEbene, dwGebiet, m_nDatenspalte);
        }

		/// <summary>
		/// Gewichteter Schwerpunkt: Die Positionen werden im Verhältnis der Einwohnerzahlen gebildet.
		/// </summary>
		PointF InternalCalcWeightedStandort(CGeoEbene pEbene, UInt32 dwGebiet, int datenspalte)
		{
			double dx = 0;
			double dy = 0;
			double dw = 0;
			CGeoEnumerator e = new CGeoEnumerator();
			CGeoEbene pEbeneDer = m_pDoc.m_Daten.GetEbeneDerDaten ();
		    
            if(pEbeneDer == null)
				pEbeneDer = pEbene.GetMyGeo().GetFeinsteEbene();
            
            bool bData;
            bool bFirst = true;
			CDatenspalte pDatensp = datenspalte == -1 ? null : m_pDoc.m_Daten.m_Spalten [datenspalte];

			UInt32 dwFinnGebiet = pEbene.GetFirstAreaIn(ref e, pEbeneDer, dwGebiet);
			if (dwFinnGebiet == UInt32.MaxValue)
			{
				// (0,0) means the district contains no area; OnStandortoptimierung skips districts
				// that get this position.
				return new PointF (0, 0);
			}

			List<WeightedPoint> pts = new List<WeightedPoint>(pEbeneDer.GetAnzahlGebiete());
			while (dwFinnGebiet != UInt32.MaxValue)
			{
				PointF fptS = CalcSchwerpunktStandort (pEbeneDer, dwFinnGebiet);

				double zugewGew;

				if (pDatensp == null)
				{
					zugewGew = 1;
					bData = true;
				}
				else
				{
				    // Areas that have no value get a weight of 0 below.
				    zugewGew = m_pDoc.GetValueDOUBLE(pDatensp, out bData, dwFinnGebiet, pEbeneDer);
				}

			    if (!bData)
					zugewGew = 0;

				if(bFirst && zugewGew != 0)
				{
					bFirst = false;
				}

				WeightedPoint pt = new WeightedPoint() { Point = fptS, Weight = zugewGew };
				pts.Add(pt);

				dx += fptS.X * zugewGew;
				dy += fptS.Y * zugewGew;
				dw += zugewGew;

				dwFinnGebiet = pEbene.GetNextAreaIn(ref e);
			}
			pEbene.EndGetNextAreaIn(ref e);

			// When no contained area has a non-zero weight, the district's plain centroid is used
			// instead.
			if(dw == 0 || bFirst)
			{
				return CalcSchwerpunktStandort (pEbene, dwGebiet);
			}

			// Weights are scaled to sum to 1 before CalcWeightedCentroid combines the points; for
			// example, two areas with weights 3 and 1 get 0.75 and 0.25.
			foreach (var pt in pts)
			{
				pt.Weight /= dw;
			}

			PointF weightedStandort = DistanceCalculation.CalcWeightedCentroid(pts);

			return weightedStandort;
		}

		/// <summary>
		/// Der Schwerpunkt ist gewissermaßen das Zentrum des Gebietes, von dem aus die Geodistanzen minimal sind.
		/// Da sich die Berechnung immer nur (mutmaßlich) erfolgreich sich dem Schwerpunkt annähern ließe, was sehr lange
		/// dauert, ist dieses aber nicht genau.
		/// Daher fragen wir das Geometrieobjekt selbst.
		/// </summary>
		public PointF CalcSchwerpunktStandort(CGeoEbene pEbene, UInt32 dwGebiet)
		{
			// For the Euclidean distance the geometry's own centroid is used; any other metric
			// gets a pseudo-centroid computed from the polygon.
			if (DistanceCalculation is EuklidischeDistanz)
				return pEbene.GetAreaFSchwerpunkt(dwGebiet);

			var polygon = pEbene.GetAreaFPolygon(dwGebiet);
			var location = DistanceCalculationExtensions.GetPseudoSchwerpunkt(DistanceCalculation, polygon, 10);

            return location;
        }

		public void OnStandortoptimierung()
		{
            // dv_247601363: No dependency CDistManDoc on CDmStandortOptimierung
            TraceHelper.Assert(m_pDoc != null, false);
            TraceHelper.Assert(m_nDatenspalte >= -1 && m_nDatenspalte <= m_pDoc.m_Daten.m_Spalten.GetSize(), false);
			TraceHelper.Assert(m_methode == Methode.SCHWERPUNKT || m_methode == Methode.GEWICHTET, false);

			CDMLocations pStdListe = m_pDoc.m_AlleStandorte;
			CGeographie geo = m_pDoc.GetGeo();
            
            m_pDoc.GetProgress ().SetProgressText (Properties.Resources.IDS_CAPTIONTEXT_STDOPT);
            m_pDoc.GetProgress ().BeginProgress ((UInt32) m_pDoc.GetAnzahlGebieteInsgesamt (), 0);
            
			int n = Int32.MaxValue;

			// For the weighted method, only levels whose index is below the data level's ID pass
			// the i < n check below; otherwise n stays Int32.MaxValue and every level from 1 on
			// qualifies.
			if(m_pDoc.m_Daten.GetEbeneDerDaten() != null && m_methode == Methode.GEWICHTET)
			{
				n = m_pDoc.m_Daten.GetEbeneDerDaten().GetEbenenID();
			}
			
			for(int i = 1; i < geo.GetAreaEbenenCount(); i++)
			{
				if(m_pEbenen == null || m_pEbenen.Contains(i))
				{
					if(i < n)
					{
						CGeoEbene pEbene = geo.GetEbene(i, false);
						for(UInt32 dwGebiet = 0; dwGebiet < pEbene.GetAnzahlGebiete(); dwGebiet++)
						{
                            CAreaID districtAreaId = pEbene.IndexToAreaID(dwGebiet);

                            StandortArray arrStd = new StandortArray();

							// Unassigned districts are skipped before the progress increment, so
							// the progress may end below its total.
							if((CAlphanumericAreaID)(pEbene.IndexToAreaID(dwGebiet)) == CAlphanumericAreaID.NichtZugeordnet)
							{
								continue;
							}
							m_pDoc.GetProgress().IncrementProgress(1, 0);

							CDMLocation pLoc;
							bool bStdFound = pStdListe.FindByKey(pEbene, dwGebiet, arrStd);

							// For example, with m_nFlags set to STDOPT_GENERATE alone, districts
							// that already have a location are skipped and only missing locations
							// are created.
							if (bStdFound && (m_nFlags & STDOPT_MOVE) == 0)
								continue;
							if (!bStdFound && (m_nFlags & STDOPT_GENERATE) == 0)
								continue;

							if (pEbene.HasDistrictLock(dwGebiet))
								continue;   //Distriktlock -> Standortberechnung ausgeschlossen

							PointF fpt;
							if(m_methode == Methode.SCHWERPUNKT)
							{
								fpt = CalcSchwerpunktStandort(pEbene, dwGebiet);
							}
							else
							{
								fpt = CalcWeightedStandort(pEbene, dwGebiet);
							}
						
							// A zero position, such as the one returned for a district without
							// contained areas, leaves the district unchanged.
							if (fpt.X == 0 && fpt.Y == 0)
								continue;

							if(bStdFound && arrStd.GetSize() > 0)
							{
								// Only the first location found is moved; any further locations of
								// the district keep their positions.
								pLoc = arrStd[0];
							}
							else
							{
								// The new key is the district ID formatted with the level's
								// GetStellenGesamt; Add may replace it when that key is already
								// taken.
								pLoc = pStdListe.Add(pEbene, dwGebiet, districtAreaId.Format(pEbene.GetStellenGesamt()));
							}
							pLoc.SetPosition(fpt);
						} // for dwGebiet
					}
				}// if Ebene ist in  ListBox ausgewählt
			} // for 1 .. AnzahlEbenen

			m_pDoc.GetProgress().EndProgress(0);
		}

		public IDistanceCalculation DistanceCalculation { get; set; } = new EuklidischeDistanz();

	}
}
