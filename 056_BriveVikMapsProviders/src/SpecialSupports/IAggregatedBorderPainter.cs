/*
 * Two ways to draw aggregated borders. One takes an aggregate pen, a default pen and an aggregate
 * callback per key. The other takes one callback that returns a pen for each pair of keys.
 */
using BriveVik.Drawing;


namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface IAggregatedBorderPainter
    {
        #region Interface IAggregatedBorderPainter

        void DrawBorders(DrawArgs drawArgs, Pen pAggregate, Pen pDefault, AggregatedBorderInfoDelegate abid);

        #endregion
    }


    public interface IAggregatedBorderPainterEx
    {
        #region Interface IAggregatedBorderPainterEx

        void DrawBorders(DrawArgs drawArgs, AggregatedBorderInfoDelegateEx abid);
        #endregion
    }
}
