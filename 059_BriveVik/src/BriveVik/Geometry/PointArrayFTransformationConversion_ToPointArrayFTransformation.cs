/*
 * Maps a point array through one stored point transformation, producing a new array of the same
 * length with each output at its input's index; an empty input gives an empty array.
 */
using BriveVik.Drawing;

using System;

namespace BriveVik.Geometry
{
        internal class PointArrayFTransformationConversion_ToPointArrayFTransformation
    {
        PointFTransformation _pointfTrans;

        public PointArrayFTransformationConversion_ToPointArrayFTransformation(PointFTransformation pointfTrans)
        {
            this._pointfTrans = pointfTrans;
        }
        public PointF[] Transform(PointF[] ptsIn)
        {
            int count = ptsIn.Length;
            PointF[] ptsOut = new PointF[count];
            int i = 0;
            if ((0 < count))
            {
                do
                {
                    ptsOut[i] = this._pointfTrans.Invoke(ptsIn[i]);
                    i = (i + 1);
                }
                while ((i < count));
            }
            // Keeps this object reachable until the loop has finished.
            global::System.GC.KeepAlive(this);
            return ptsOut;
        }

    }
}
