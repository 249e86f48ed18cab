/*
 * Matches locations to the areas of one or more layers. For each layer, a CVGOptimierung run over
 * a CDmStdoDistMatchControl gives each area a target location. Then every unlocked location is
 * first moved to area index 0. Each area is then assigned its chosen location, in area order. When
 * two areas pick the same location, the one with the smaller pseudo-distance keeps it.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Maps.Aggregation.Metrics;

using System.Collections.Generic;

public class CStdoDistrictMatching
{
    private List<int> m_pEbenen;
    private CDistManDoc m_pDoc;

    public CStdoDistrictMatching(List<int> pEbenen, CDistManDoc pDoc)
    {
        this.m_pEbenen = pEbenen;
        this.m_pDoc = pDoc;
    }

    public void DoOptimierung()
    {
        var geo = this.m_pDoc.GetGeo();
        // Layer 0 is skipped. A null layer filter selects every other layer, and the filter values
        // are passed to GetEbene as Grenztyp values, not as IDs.
        for (var i = 1; i < geo.GetAreaEbenenCount(); i++)
        {
            if ((this.m_pEbenen == null) || this.m_pEbenen.Contains(i))
            {
                var pEbene = this.m_pDoc.GetGeo().GetEbene(i);
                this.DoOptimierung(pEbene);
            }
        }
    }

    // Diese Methode soll den Optimierungsalgorithmus anstoßen
    public void DoOptimierung(CGeoEbene? pEbene)
    {
        var hlp = new CDmStdoDistMatchControl(pEbene, this.m_pDoc);
        var opt = new CVGOptimierung(hlp);

        this.m_pDoc.SetStatusText(Properties.Resources.IDS_STDMATCHING);

        opt.DoOptimierung();

        // An aborted run returns before any location is detached, so existing assignments stay as
        // they were.
        if (hlp.GetAborted())
            return;

        this.m_pDoc.SetStatusText(Properties.Resources.IDS_STDMATCHING_APPLY);

        uint i;
        var arr = hlp.GetStandorte();
        var gebIds = hlp.GetGebIDMap();
        var von = new List<uint>();

        // Alle Standorte auf UNASSIGNED setzen
        this.DetachStandorte(pEbene);

        if (arr.GetSize() == 0)
        {
            return;
        }

        // von records, per location, the area index that currently holds it. Entries equal to
        // IDX_UNASSIGNED count as free.
        von.SetSize(arr.GetSize(), 1);
        var setUpCtx = hlp.GetPseudoDistanceBatchContext(BriveVik.Maps.Aggregation.Metrics.CacheOptions.DfpsCache);
        for (i = 0; i < hlp.GetKundeCount(); i++)
        {
            var neuesZiel = opt.GetZuordnung(i);
            var pArea = pEbene!.GetAreaID(gebIds[(int)i]);   // Aktuelles Gebiet, dem das Aggregat zugewiesen wird
            if (von[(int)neuesZiel] != BriveVik.Maps.Aggregation.Algorithms.CGeographie.IDX_UNASSIGNED)
            // Standort schon einem Gebiet zugeordnet
            {
                // Both distances use the same batch context. The new area takes the location
                // unless it is strictly farther; on a tie, the later area wins.
                var dOldDist = hlp.GetPseudoDistanz(hlp.GetStandortPos(neuesZiel), hlp.GetKundePos(von[(int)neuesZiel]), setUpCtx);
                var dNewDist = hlp.GetPseudoDistanz(hlp.GetStandortPos(neuesZiel), hlp.GetKundePos(i), setUpCtx);
                OptimierungTrace.TraceInformation("Standort " + hlp.GetStandortBez(neuesZiel) + " sind Gebiet " + hlp.GetKundeBez(von[(int)neuesZiel]) + " und Gebiet " + hlp.GetKundeBez(i) + " zugeordnet.");
                if (dNewDist > dOldDist)
                {
                    continue;
                }
            }

            this.m_pDoc.m_AlleStandorte.AssignToDistrict(arr[(int)neuesZiel], pArea, pEbene);
            von[(int)neuesZiel] = i;
        }

        this.m_pDoc.SetStatusText(Properties.Resources.AFX_IDS_IDLEMESSAGE);
    }

    /// <summary>
    /// Every location of the layer without a location lock is assigned to the area at index 0.
    /// Locked locations keep their area.
    /// </summary>
    protected void DetachStandorte(CGeoEbene? pEbene)
    {
        var arr = new StandortArray();

        this.m_pDoc.m_AlleStandorte.GetArray(pEbene, arr);
        var pNull = pEbene!.IndexToAreaID(0);

        for (var i = 0; i < arr.GetSize(); i++)
        {
            if (arr[i].HasLocationLock(this.m_pDoc))
            {
                continue;
            }

            this.m_pDoc.m_AlleStandorte.AssignToDistrict(arr[i], pNull, pEbene);
        }
    }
}
