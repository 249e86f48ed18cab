/*
 * Narrows an area's neighbours to those assigned to the same area of the layer returned by
 * GetEbene(1, false).
 */
using System.Collections.Generic;


namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CSubdistriktNachbarEnumerator : CGeoNachbarEnumerator
    {
        public CSubdistriktNachbarEnumerator(CGeoEbene pEbene, CDistManDoc pDoc) : base(pEbene, pDoc)
        {
        }

        public override void GetNachbarn(uint dw, List<uint> nachbarn)
        {
            CGeoEbene pEbeneSubdistrikt = m_pEbene.GetMyGeo().GetEbene(1, false);
            uint zuordnung = m_pEbene.BelongsTo(dw, pEbeneSubdistrikt);
            //get neighbors
            m_pEbene.GetAreaNeighbours(dw, nachbarn);
            // Removes entries while iterating backwards, so the indices still to be checked stay
            // valid.
            for (int i = nachbarn.Count - 1; i >= 0; --i)
            {
                if (m_pEbene.BelongsTo(nachbarn[i], pEbeneSubdistrikt) != zuordnung)
                    nachbarn.RemoveAt(i);
            }
        }
    }
}
