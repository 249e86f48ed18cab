using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common.LogicalLayerModel
{
  public static class IShapeOutputElementExtensions
  {
    /// <summary>
    /// Gibt die Bounding Box zurück. Dabei wird erst untersucht, ob das Element 
    /// ISupportsHeuristicBounds unterstützt, wenn ja wird der maximale, geschätzte Wert zurückgegeben.
    /// Ansonsten wird GetBounds() ausgeführt.
    /// </summary>
    public static RectangleF GetBoundsQuick(this IShapeOutputElement geoElem)
    {
      ISupportsHeuristicBounds geoElemAlt = geoElem as ISupportsHeuristicBounds;
      if (geoElemAlt == null)
      {
        return geoElem.GetBounds();
      }
      else
      {
        RectangleF ret = geoElemAlt.GetHeuristicMaxBounds();
        // Empty heuristic bounds mean no estimate, so the exact bounds are used.
        if (ret.IsEmpty)
        {
          return geoElem.GetBounds();
        }
        return ret;
      }
    }
  }
}
