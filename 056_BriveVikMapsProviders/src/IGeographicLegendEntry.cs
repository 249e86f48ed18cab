/*
 * One legend entry with an ID and a text that draws itself into a rectangle at a given scale.
 */
using BriveVik.Drawing;


namespace BriveVik.Maps.Providers
{
    public interface IGeographicLegendEntry
    {
        #region Interface IGeographicLegendEntry

        object ID { get; }
        string Text { get; }

        void Draw(DrawArgs drawArgs, RectangleF frt, float fScale);

        #endregion
    }
}
