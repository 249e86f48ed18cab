/*
 * Pairs a PointF with a public double weight; each of the three constructors sets the weight to 0
 * and takes either no coordinates, an x and y pair, or an existing point.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Algorithms
{
    public class CFPointWithWeight
    {
        public double gewicht;
        public PointF p;

        
        public CFPointWithWeight()
        {
            this.gewicht = 0;
            this.p = new PointF();
        }
        
        public CFPointWithWeight(float x, float y)
        {
            this.gewicht = 0;
            this.p = new PointF(x,y);
        }
        
        public CFPointWithWeight(PointF pt)
        {
            this.p = new PointF(pt.X,pt.Y);
            this.gewicht = 0;
        }
    }
}
