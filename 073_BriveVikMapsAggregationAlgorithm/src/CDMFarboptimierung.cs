using System;
using System.Linq;
using System.Collections.Generic;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.Maps.Aggregation;
using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Common.Logging;


namespace BriveVik.Maps.Aggregation.Algorithms
{
	/// <summary>
	/// Klasse zum Optimieren der Farben in der Karte
	/// </summary>
	public class CDmFarboptimierung
	{
		/// <summary>Ein eigenes Gebiet soll farblich geschont, und bei der Berechnung der umliegenden
		/// Gebiete mit Farbe berücksichtigt werden.
		/// </summary>
		const int FARBOPT_MODUS_HIERARCHISCH = 0;

		/// <summary>Wie FARBOPT_MODUS_HIERARCHISCH, aber es soll eine größtmögliche Farbsättigung verwendet
		/// werden, wil die Oberebenenfarbe klar von der Unterebenenfarbe abgegrenzt werden soll
		/// </summary>
		const int FARBOPT_MODUS_BUNT = 1;

		/// <summary>das Projekt</summary>
		private CDistManDoc m_pDoc;

		/// <summary>die Standard-Farbsättigung; falls float.MaxValue, so wird eine passend zum Farbpunkt berechnet</summary>
		private float m_fDefSaturation;

		/// <summary>die Standard-Farblichkeit; falls float.MaxValue, so wird eine passend zum Farbpunkt berechnet</summary>
		private float m_fDefLuminance;

		/// <summary>FARBOPT_MODUS_HIERARCHISCH oder FARBOPT_MODUS_BUNT</summary>
		private int m_nModus;

		/// <summary>die GeolPunktebenen, die von der Optimierung einbezogen werden</summary>
		private List<int> m_pWaEbenen;


		/// <summary>Berechnet Farben für die Gebiete der gegebenen Ebene, die von der umgebenden
		/// ausgeschlossen werden (auch für die Gebiete der Ebene, die nicht von der umgebenden
		/// Ebene ausgeschlossen werden).
		/// </summary>
		/// <param name="pEbene">Alle Gebiete dieser Ebene bekommen Farben.</param>
		/// <param name="fo">Das Ergebnis der Berechnung.</param>
		void CalcBaseColors(CGeoEbene pEbene, CFarboptimierung fo)
		{
			CGeographie geo = pEbene.GetMyGeo();

			// Clears the previous layer's base colours before the region count is changed, so
			// stale colours from another layer are not kept.
			fo.SetBaseColors(null);
			fo.SetAnzRegionen(pEbene.GetAnzahlGebiete());
			
			

			// Below 20 territories the colours come from a position-based order: each territory's
			// bounding-box centre is fed to GetGoodSort, and the territory at sort position o gets
			// base colour o. Larger layers use the neighbour enumerator instead.
			if (pEbene.GetAnzahlGebiete() < 20)
			{
				PointF[] centers = new PointF[pEbene.GetAnzahlGebiete()];
				RectangleF boundingBox = new RectangleF();
				for (uint i = 0; i < pEbene.GetAnzahlGebiete(); i++)
				{
					pEbene.GetAreaGstv(i, ref boundingBox);
					centers[i] = boundingBox.Center;
				}

				uint[] order;
				CFarboptimierung.GetGoodSort(centers, geo.GetGstv(), out order);
				// Indexed by territory index, not sort position. order holds territory indices, so
				// every slot is filled only if order is a permutation of 0..count-1.
				m_predefFarben = new Color [pEbene.GetAnzahlGebiete()];
				for(int o = 0; o < order.Length; o++)
				{
					m_predefFarben[order[o]] = fo.GetBaseColor(o);
				}
				fo.SetBaseColors(m_predefFarben);
			}
			else
			{
				CGeoNachbarEnumerator e = new CGeoNachbarEnumerator(pEbene, m_pDoc);
				fo.CalcBaseColors(pEbene.GetAnzahlGebiete(), e, ref m_predefFarben, true, true);
				fo.SetBaseColors(m_predefFarben);
			}
		}


		/// <summary>
		/// Shared between CalcBaseColors and DoOptimierung. In hierarchical mode it holds the
		/// sub-level colours whose hue offsets the colour taken from the parent.
		/// </summary>
		private Color[] m_predefFarben = null;

		public CDmFarboptimierung(CDistManDoc pDoc)
		{
			m_pDoc = pDoc;
			m_fDefSaturation = float.MaxValue;
			m_fDefLuminance = float.MaxValue;
			m_nModus = FARBOPT_MODUS_HIERARCHISCH;
			m_pWaEbenen = null;
		}

		/// <summary>Setzt eine Liste von GeolPunkt-Ebenen, die im weiteren mit Farben versehen werden sollen. Vor dem
		/// Optimieren sollte diese Funktion aufgerufen werden, wenn die Optimierung nur für ausgewählte
		/// Ebenen durchgeführt werden soll.
		/// </summary>
		/// <param name="pWaEbenen">Liste der GeolPunkt-Ebenen.</param>
		public void SetEbenen(List <int> pWaEbenen)
		{
			m_pWaEbenen = pWaEbenen;
		}

		public void SetModus(int n)
		{
			m_nModus = n;
		}

		/// <summary>Einstellungsfunktion und Optimierung in einem: Optimiert die Gebietsfarben bis alle
		/// Gebiete Farben haben, oder keine Änderungen mehr möglich sind. Dabei wird vorausgesetzt,
		/// dass die kleinsten Gebiete bereits Farben haben.
		/// </summary>
		/// <param name="fDefSaturation">Sättigung, die weitgehendst eingehalten werden soll. Kann auch float.MaxValue sein.</param>
		/// <param name="fDefLuminance">Helligkeit, wie Sättigung</param>
		public void DoOptimierung(float fDefSaturation, float fDefLuminance)
		{
			m_fDefSaturation = fDefSaturation;
			m_fDefLuminance = fDefLuminance;
			DoOptimierung();
		}

		/// <summary>Optimiert die Gebietsfarben bis alle Gebiete Farben haben, oder
		/// keine Änderungen mehr möglich sind. Dabei wird vorausgesetzt, dass die kleinsten
		/// Gebiete bereits Farben haben.
		/// </summary>
		public void DoOptimierung()
		{
			CGeographie geo = m_pDoc.GetGeo();
			CGeoEnumerator e = new CGeoEnumerator();
			// The layer fetched by ID 1 acts as the top colouring level. Every other layer is
			// either coloured freely (colourful mode) or shaded from it.
			CGeoEbene pEbene = geo.GetFirstAreaEbene(ref e, false);
			CGeoEbene pAreaBase = geo.GetEbene (1, false);
			String cap = "";
			
			using (new BriveVik.Common.WaitCursor())
			{
				// Without a base layer nothing can be coloured. The return sits inside the using,
				// so the wait cursor is still released.
				if(pAreaBase == null)
				{
					return;
				}
				cap = Properties.Resources.IDS_PROGRESSTEXT_FARBOPT;
				m_pDoc.GetProgress().SetProgressText(cap);
				// The progress total counts territories across all layers, while skipped layers
				// never increment it, so the bar may end short of full.
				m_pDoc.GetProgress().BeginProgress((UInt32)m_pDoc.GetAnzahlGebieteInsgesamt(), 0);

				CFarboptimierung colorOpt = new CFarboptimierung(pAreaBase.GetAnzahlGebiete());

				if(m_fDefSaturation != float.MaxValue)
				{
					colorOpt.SetSaturation(m_fDefSaturation);
				}
				else
				{
					// With no saturation given, full saturation (1) is used. Luminance, by
					// contrast, keeps whatever default CFarboptimierung has.
					colorOpt.SetSaturation(1f);
				}
				if(m_fDefLuminance != float.MaxValue)
				{
					colorOpt.SetLuminance(m_fDefLuminance);
				}
				while (pEbene != null)
				{
					// The finest layer is never coloured by this routine.
					if(pEbene == geo.GetFeinsteEbene())
					{
						pEbene = geo.GetNextAreaEbene(ref e);
						continue;
					}

					if(m_pWaEbenen != null)
					{
						if(!m_pWaEbenen.Contains(pEbene.GetEbenenID()))
						{
							pEbene = geo.GetNextAreaEbene(ref e);
							continue;
						}
					}

					// In colourful mode every layer gets its own independent base colouring. In
					// hierarchical mode only the base layer does.
					if(pEbene == pAreaBase || m_nModus == FARBOPT_MODUS_BUNT)
					{
						CalcBaseColors(pEbene, colorOpt);
					}
					// Must run before each layer so that sub-colour stepping starts fresh per
					// layer.
					colorOpt.ResetSubcolors();
					if(pEbene != pAreaBase && m_nModus == FARBOPT_MODUS_HIERARCHISCH)
					{
						CSubdistriktNachbarEnumerator nachbar = new CSubdistriktNachbarEnumerator (pEbene, m_pDoc);
						colorOpt.CalcBaseColors(pEbene.GetAnzahlGebiete(), nachbar, ref m_predefFarben, false, false);
					}

					for (UInt32 dwGebiet = 0; dwGebiet < pEbene.GetAnzahlGebiete(); dwGebiet++)
					{
						m_pDoc.GetProgress().IncrementProgress(1, 0);

						// Unassigned territories keep no colour, and territories with a district
						// lock keep their current colour.
						if ((CAlphanumericAreaID )(pEbene.IndexToAreaID(dwGebiet)) == CAlphanumericAreaID.NichtZugeordnet)
							continue;  // Nichtzugeordnete Gebiete bleiben leer

						if (pEbene.HasDistrictLock(dwGebiet))
							continue;

						Color cFarbe;

						if (pEbene == pAreaBase || m_nModus == FARBOPT_MODUS_BUNT)
						{
							cFarbe = colorOpt.GetBaseColor ((int)dwGebiet);
						}
						else 
						{
							// 0 and UInt32.MaxValue both mean no parent index in the base layer;
							// such territories are left unchanged.
							UInt32 dwSpalteDist = pEbene.BelongsTo(dwGebiet, pAreaBase);

							if (dwSpalteDist == 0 || dwSpalteDist == UInt32.MaxValue)
								continue;
						
							Color cFarbeS = pAreaBase.GetAreaColor(dwSpalteDist);
							Color cFarbeSub = Color.FromArgb(m_predefFarben[dwGebiet].ToArgb());
							// The sub-colour's hue shifted by 30 degrees, e.g. 100 becomes 130. It
							// may exceed 360, and GetNextSubcolor receives it as is.
							double fHueD = cFarbeSub.GetHue () + 30;
						
							cFarbe = colorOpt.GetNextSubcolor (cFarbeS, fHueD);
						}
						pEbene.SetAreaColor (cFarbe, dwGebiet);
					}
					pEbene = geo.GetNextAreaEbene(ref e);
				} // while (pEbene != 0)
				m_pDoc.GetProgress().EndProgress(0);
			}
		} // DoOptimierung();

		public void GetCurLS (out float fSaturation, out float fLuminance)
		{
            CGeographie geo = m_pDoc.GetGeo();
            CGeoEbene pAreaBase = geo.GetEbene (1, false);
			int nEmpty = 0;
			fSaturation = fLuminance = 0;
			
			// With one territory or none there is no colouring to average, so fixed defaults of
			// 0.3 saturation and 0.7 luminance are returned.
			if (pAreaBase.GetAnzahlGebiete() <= 1)
			{
				fSaturation = 0.3f;
				fLuminance = 0.7f;
				return;
			}
			
			for (UInt32 i= 0; i < pAreaBase.GetAnzahlGebiete(); i++)
			{
				if((CAlphanumericAreaID)(pAreaBase.IndexToAreaID(i)) == CAlphanumericAreaID.NichtZugeordnet)
				{
					continue;
				}
				Color c = pAreaBase.GetAreaColor(i);
				fSaturation += c.GetSaturation();
				fLuminance += c.GetBrightness();
				// Despite its name, nEmpty counts the assigned territories that were summed. If
				// every territory is unassigned it stays 0, and the float division below yields
				// NaN.
				nEmpty++;
			}
			fSaturation /= nEmpty;
			fLuminance /= nEmpty;
		}

	} // class CDmFarboptimierung
}
