/*
 * Pairs a point with an area index dwGeb. X and Y expose the point's coordinates as properties.
 */
namespace BriveVik.Maps.Aggregation.Algorithms;

using BriveVik.Drawing;

public class _CDmStdoDistTagedPoint
{
    public uint dwGeb;
    public PointF pt;

    public _CDmStdoDistTagedPoint(PointF fpt, uint aDwGeb)
    {
        this.dwGeb = aDwGeb;
        this.pt = fpt;
    }

    public float X
    {
        get { return pt.X; }
    }

    public float Y
    {
        get { return pt.Y; }
    }
}
