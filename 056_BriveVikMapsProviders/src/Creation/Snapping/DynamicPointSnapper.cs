using System;
using System.Collections.Generic;
using BriveVik.Geometry;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using PointFExtensions = BriveVik.Drawing.PointFExtensions;

namespace BriveVik.Maps.Providers.Creation.Snapping
{
  /// <summary>
  /// Snaps a point to the nearest earlier, unsnapped point within SnapDistance. A point with no
  /// neighbour becomes a snap target itself.
  /// </summary>
  public class DynamicPointSnapper : IPointSnapper
  {
		/// <summary>
		/// Remembers each snapped input so repeated calls return the same coordinate. It only grows
		/// for the life of the instance.
		/// </summary>
		private Dictionary<PointF, PointF> SnappedPoints = new Dictionary<PointF, PointF>();


		public DynamicPointSnapper()
    {

    }
    public SizeF SnapDistance { get; set; }

    private BriveVik.Geometry.M2DTree Tree { get; set; }

		private RectangleF GetSearchRect(PointF p)
    {
      // A box centred on p. SnapDistance 2×1 around (10,10) gives origin (8,9), width 4 and height
      // 2.
      return new RectangleF(p.X - SnapDistance.Width, p.Y - SnapDistance.Height, 2 * SnapDistance.Width, 2 * SnapDistance.Height);
    }

    private IPointF GetPointNear(PointF p)
    {
			// Existiert kein Baum ?
      if (this.Tree == null)
      {
        return null;
      }

      // Trefferbereich
      RectangleF frt = this.GetSearchRect(p);

      // alle Punkte im Bereich durchsuchen
      Double minDis = double.MaxValue;
      IPointF nearestPoint = null;
      // Candidates come from a box, not a circle, so corner points slightly beyond SnapDistance
      // are accepted. Squared distance keeps the ordering without a square root.
      foreach (IPointF point in this.Tree.getPointsInRect(frt))
      {
        PointF pdTmp = new PointF(point.X, point.Y);
        var dist = PointFExtensions.SquareDistanceTo(pdTmp, p);

        if (dist < minDis)
        {
          minDis = dist;
          nearestPoint = point;
        }
      }
      return nearestPoint;
    }

    #region IPointSnapper Members

    public PointF Snap(PointF p)
    {
	    // einrasten ist ausgeschaltet
      if (this.SnapDistance.Width <= 0 || this.SnapDistance.Height <= 0)
        return p;

      // Tree-Objekt anlegen, falls es noch nicht existiert
      if (this.Tree == null)
        this.Tree = new M2DTree();

      // falls Objekt noch nicht existiert, neues Objekt erzeugen
      if (this.SnappedPoints == null)
        this.SnappedPoints = new Dictionary<PointF, PointF>();

      // bereits eingerastete Punkte liefern immer dieselbe Koordinate
			if (SnappedPoints.TryGetValue(p, out var snappedPoint))
      {
        return snappedPoint;
      }

      IPointF frpt = this.GetPointNear(p);

      // Snapped points are never inserted into the tree. Only points that found no neighbour
      // become targets.
      if (frpt != null)
      {
        PointF snapPoint = new PointF(frpt.X, frpt.Y);

        // Wenn neues Polygon erzeugt wird, bei jedem erneuten Schnappen die selbe Koordinate nehmen (bei alten Polygone normale Funktion deaktivieren
        this.SnappedPoints[p] = snapPoint;
        return snapPoint;
      }
      // neue Koordinate in den Baum eintragen
      _PunktMitDaten pd = new _PunktMitDaten();
			pd.X = p.X;
      pd.Y = p.Y;
      this.Tree.insert(pd);

      return p;
    }

    private class _PunktMitDaten : IPointF
    {
      public Single X
      {
        get;
        set;
      }

      public Single Y
      {
        get;
        set;
      }
    }

    #endregion
  }
}
