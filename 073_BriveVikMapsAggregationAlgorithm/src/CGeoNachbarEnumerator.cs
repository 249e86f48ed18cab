/*
 * Adapts a CGeoEbene to the INachbarEnumerator interface. Each call forwards an area index to the
 * layer and reshapes the answer: a centre point, a neighbour list, or a fixed colour.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using System.Collections.Generic;

public class CGeoNachbarEnumerator : INachbarEnumerator
{
    protected CGeoEbene m_pEbene;
    protected CDistManDoc m_pDoc;

    public CGeoNachbarEnumerator(CGeoEbene pEbene, CDistManDoc pDoc)
    {
        this.m_pEbene = pEbene;
        this.m_pDoc = pDoc;
    }

    /// <summary>
    /// The layer fills the rectangle with the area's bounding box, and its centre is returned. For
    /// a box from (0,0) to (10,4), the result is (5,2).
    /// </summary>
    public override BriveVik.Drawing.PointF GetMittelpunkt(uint dw)
    {
        BriveVik.Drawing.RectangleF stv;
        stv = new BriveVik.Drawing.RectangleF();
        this.m_pEbene.GetAreaGstv(dw, ref stv);
        return stv.Center;
    }

    /// <summary>
    /// Neighbour indices are appended to the caller's list; existing entries are kept.
    /// </summary>
    public override void GetNachbarn(uint dw, List<uint> nachbarn)
    {
        this.m_pEbene.GetAreaNeighbours(dw, nachbarn);
    }

    /// <summary>
    /// Only areas with a district lock report their colour. Unlocked areas return Color.Empty,
    /// which marks them as free to recolour.
    /// </summary>
    public override BriveVik.Drawing.Color GetFixedColor(uint dw)
    {
        return this.m_pEbene.HasDistrictLock(dw)
            ? this.m_pEbene.GetAreaColor(dw)
            : BriveVik.Drawing.Color.Empty;
    }
}
