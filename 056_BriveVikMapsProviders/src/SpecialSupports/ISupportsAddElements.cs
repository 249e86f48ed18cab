/*
 * Checks whether an element can be added at a point and adds one there, taking a callback that
 * receives the created element.
 */
using BriveVik.Drawing;
using System;

namespace BriveVik.Maps.Providers.SpecialSupports
{
    public interface ISupportsAddElements
    {
        #region Interface ISupportsAddElements

        bool CanAddElement(PointF pt);
        bool AddElement(PointF pt, Action<ILayerElement> afterCreateElement);
        #endregion
    }
}
