/*
 * Enumerates the layer elements within a given polygon through a plain IEnumerator.
 */
using BriveVik.Geometry;
using System.Collections.Generic;


namespace BriveVik.Maps.Providers
{
    public interface IPolygonalObjectReporter
    {
        #region Interface IPolygonalObjectReporter

        IEnumerator<ILayerElement> GetWithin(PolyPolygonF p);

        #endregion
    }
}
