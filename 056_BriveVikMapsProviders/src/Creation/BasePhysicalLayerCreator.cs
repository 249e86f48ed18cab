using System;
using System.Collections.Generic;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Projection;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Creation.Snapping;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.Creation;

using Projection = BriveVik.Projection.Projection;

/// <summary>
/// Zwischenklasse, die die Verbindungen zwischen einzelnen PhysicalLayerCreators bietet.
/// </summary>
public abstract class BasePhysicalLayerCreator : IPhysicalLayerCreator, IProgressReporter, ICompoundContextDependent
{
	private ILogicalLayer m_ll;
	private PolyPolygonF m_clipMask;
	private SplitPolylinePreparation m_splitPrep;
	private ProgressEventArgs m_pea;
	IEnumerable<ILogicalLayer> m_layersNearby;

	public abstract void Create(IPhysicalMapCreator pmc, PhysicalMapCreationArgs e);

	/// <summary>
	/// Erstellt einen neuen <see cref="BasePhysicalLayerCreator"/>.
	/// </summary>
	public BasePhysicalLayerCreator()
	{
		ProgressChanged = new WeakEvent<ProgressEventHandler>();
		// A default progress argument exists from construction on, so RaiseProgressChanged does
		// not throw before BeginProgress is called.
		m_pea = new ProgressEventArgs(this, "Kartenexport");
	}

	/// <summary>
	/// Gets a featureelement from the collection this layer creator is based on, or a new Element.
	/// </summary>
	/// <remarks>
	/// To get the correct instance the method first trys to access 
	/// the collection, returning the first element in the collection. 
	/// Afterwards a new instance is created with the <see cref="Activator"/>. 
	/// If this also fails null is returned.
	/// </remarks>
	public ILayerElement SomeElement
	{
		get
		{
			// Returns the first real element if there is one; otherwise a fresh instance of the
			// element type, or null when it cannot be created.
			if (LogicalLayer.Elements.Count > 0)
				return LogicalLayer.Elements[0];

			try
			{
				return System.Activator.CreateInstance(LogicalLayer.ElementType) as ILayerElement;
			}
			catch
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Gets the amount of features in the collection this <see cref="BasePhysicalLayerCreator"/> is based on.
	/// </summary>
	public int FeatureCount
	{
		get { return (int)LogicalLayer.Elements.Count; }
	}

	/// <summary>
	/// Gets or sets the logical layer this <see cref="BasePhysicalLayerCreator"/> is based on.
	/// </summary>
	public ILogicalLayer LogicalLayer
	{
		get { return m_ll; }
		set
		{
			m_ll = value;
			OnLogicalLayerChanged();
		}
	}

	/// <summary>
	/// Eine Methode, die bei der Veränderung der logischen Ebene aufgerufen wird.
	/// </summary>
	/// <remarks>Vor allem dazu gedacht, um in ableitenden Klassen bestimmte Operationen zu starten.</remarks>
	protected virtual void OnLogicalLayerChanged()
	{
		var c = m_ll as ICompoundContextDependent;
		// Nearby layers are taken from the logical layer only when none were set explicitly, so an
		// earlier assignment is kept.
		if (c != null && this.LayersNearby == null)
		{
			LayersNearby = c.LayersNearby;
		}
	}

	/// <summary>
	/// Gets or sets the projection used from <see cref="BasePhysicalLayerCreator"/>.
	/// </summary>
	protected Projection? Projection { get; set; }

	/// <summary>
	/// Gets or sets the point snapper used by <see cref="BasePhysicalLayerCreator"/>.
	/// </summary>
	protected IPointSnapper? Snapping { get; set; }

	/// <summary>
	/// Gets or sets the polypolygon used for clipping of this <see cref="BasePhysicalLayerCreator"/>.
	/// </summary>
	protected PolyPolygonF? ClipMask
	{
		get
		{
			return m_clipMask;
		}
		set
		{
			m_clipMask = value;
			// A prepared split structure belongs to the old mask, so it is released whenever the
			// mask changes.
			UnuseClipPreparation();
		}
	}

	/// <summary>
	/// Activates clip preparation if useable.
	/// </summary>
	protected void UseClipPreparation()
	{
		if (ClipMask == null)
			return;

		// Call again after setting ClipMask, because the setter releases any preparation.
		m_splitPrep = ClipMask.GetSplitPolylinePreparation();
	}

	/// <summary>
	/// Deactivates clip preparation if useable.
	/// </summary>
	protected void UnuseClipPreparation()
	{
		if (m_splitPrep == null)
			return;

		// The preparation must be handed back through ReleaseSplitPolylinePreparation; clearing
		// the field afterwards stops a double release.
		PolyPolygonF.ReleaseSplitPolylinePreparation(m_splitPrep);
		m_splitPrep = null;
	}


	/// <summary>
	/// Tries to get a <see cref="ILogicalLayer"/> of the type LogicalLayerType
	/// which has the same physical layer
	/// </summary>
	protected LogicalLayerType TryGetNearbyLayer<LogicalLayerType>()
		where LogicalLayerType : class, ILogicalLayer
	{
		if (LayersNearby == null)
			return default;

		foreach (var ll in LayersNearby)
		{
			// Only layers sharing the same physical layer as this one qualify; the first match is
			// returned.
			if (ll is LogicalLayerType && ll.PhysicalLayer != null
				&& ll.PhysicalLayer.Equals(LogicalLayer.PhysicalLayer))
			{
				return (LogicalLayerType)ll;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the clip polygon of the logical layer this <see cref="BasePhysicalLayerCreator"/> is based on.
	/// </summary>
	protected PolyPolygonF GetMaskPolygon()
	{
		if (m_ll.Mask == null)
			return null;

		var p = m_ll.Mask.Mask;

		return p;
	}

	/// <summary>
	/// Returns the used filter of the layer or null.
	/// </summary>
	protected IFilter GetElementFilter()
	{
		if (m_ll is IFilterProvider ifp)
		{
			return ifp.GetElementFilterFor(m_ll);
		}
		return null;
	}

	/// <summary>
	/// Prepares polygon for later export
	/// </summary>
	/// <param name="p"></param>
	/// <returns></returns>
	protected PolyPolygonF GetExportPolygon(PolyPolygonF p)
	{
		// Order matters: clipping happens in source coordinates before projection, and snapping
		// comes last on projected coordinates.
		if (ClipMask != null && !ClipMask.Contains(p))
			p = p & ClipMask;

		if (Projection != null)
			p = p.Transform(Projection);

		if (Snapping != null)
		{
			p = p.Transform(Snapping.Snap);
			// Snapping can collapse vertices or create self intersections, so the polygon is
			// repaired afterwards.
			p = p.Fix();
		}

		return p;
	}

	private PolylineF InternalGetExportPolylineCore(PolylineF polyline)
	{
		var resultPolyline = polyline;

		if (Projection != null)
			resultPolyline = new PolylineF(((PolygonF)resultPolyline.Transform(Projection)).Points);

		if (Snapping != null)
		{
			PolygonF resultPolygon = ((PolygonF)resultPolyline).Transform(Snapping.Snap);
			resultPolygon = resultPolygon.Fix();
			resultPolyline = new PolylineF(resultPolygon.Points);
		}

		return resultPolyline;
	}

	/// <summary>
	/// Prepares polyline for later export
	/// </summary>
	protected IEnumerable<PolylineF> GetExportPolylines(PolyPolylineF polyPolyline)
	{
		foreach (PolylineF pl in polyPolyline.Polylines)
		{
			if (ClipMask == null)
			{
				PolylineF resultPolyline = InternalGetExportPolylineCore(pl);
				yield return resultPolyline;
				continue;
			}

			IEnumerable<PolylineF> result = null;
			// The prepared split is used when available; otherwise the mask is split directly for
			// each polyline.
			if (m_splitPrep == null)
				result = PolyPolygonF.SplitPolyline(ClipMask, pl);
			else
				result = PolyPolygonF.SplitPolyline(m_splitPrep, pl);

			foreach (var resultPolylineOrig in result)
			{
				PolylineF resultPolyline = InternalGetExportPolylineCore(resultPolylineOrig);
				yield return resultPolyline;
			}
		}
	}

	/// <summary>
	/// Prepares point for later export
	/// </summary>
	protected PointF? GetExportPoint(PointF p)
	{
		// Points outside the mask are dropped by returning null instead of being moved onto the
		// border.
		if (ClipMask != null && !ClipMask.Contains(p))
			return null;

		var point = TransformPoint(p);

		if (Snapping != null)
			point = Snapping.Snap(point);

		return point;
	}

	/// <summary>
	/// Prepares bounds for later export
	/// </summary>
	protected RectangleF GetExportBounds(RectangleF p)
	{
		if (ClipMask != null)
			p.Intersect(ClipMask.BoundingBox);

		if (Projection != null)
			p = Projection.TransformBounds(p);

		if (Snapping != null)
		{
			var topLeft = this.SnapPoint(p.TopLeft);
			var bottomRight = this.SnapPoint(p.GetBottomRight());
			// Only two corners are snapped, so the result stays axis aligned.
			p = RectangleF.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
		}

		return p;
	}

	/// <summary>
	/// Globaler Snap für beliebige Werte
	/// </summary>
	/// <param name="value"></param>
	/// <param name="snap">Snap, 0 für Default</param>
	/// <returns></returns>
	private static float Snap(float value, float snap)
	{
		// A snap step of zero means no snapping. Example: value 7.3 with step 2 rounds 3.65 to 4
		// and gives 8.
		if (snap == 0)
			return value;
		return (float)Math.Round((double)value / snap) * snap;
	}

	/// <summary>
	/// Snaps a point according to <see cref="BasePhysicalLayerCreator"/> settings.
	/// </summary>
	protected PointF SnapPoint(PointF p)
	{
		if (Snapping == null)
			return p;

		var point = Snapping.Snap(p);

		return point;
	}

	/// <summary>
	/// Transforms a point according to <see cref="BasePhysicalLayerCreator"/> settings.
	/// </summary>
	protected PointF TransformPoint(PointF p)
	{
		if (Projection != null)
			p = Projection.Transform(p);

		return p;
	}

	/// <summary>
	/// Retransform a point according to <see cref="BasePhysicalLayerCreator"/> settings.
	/// </summary>
	protected PointF RetransformPoint(PointF p)
	{
		if (Projection != null)
			p = Projection.Retransform(p);

		return p;
	}

	/// <summary>
	/// Transforms a number of Points according to <see cref="BasePhysicalLayerCreator"/> settings.
	/// </summary>
	protected PointF[] TransformPoints(PointF[] pts)
	{
		// A copy is returned even without projection, so the caller may change the result without
		// touching the input.
		if (Projection == null)
			return (PointF[])pts.Clone();

		var result = new PointF[pts.Length];
		for (int i = 0; i < pts.Length; i++)
		{
			result[i] = Projection.Transform(pts[i]);
		}
		return result;
	}

	/// <summary>
	/// Entscheidet, ob das Areal übersprungen werden soll. 
	/// 
	/// Falls ein Areal keinen Nummern-Identifikant enthält, so wird bei der Generalisierung
	/// und beim Tiling ein großes, weißes Areal erzeugt - was nur in den seltensten Fällen erwünscht sind.
	/// </summary>
	protected virtual bool SkipArea(ILayerElement lel)
	{
		// Elements without a key, either DBNull or an empty string, are skipped as areas.
		return (lel.Key is DBNull) || Equals(lel.Key, string.Empty);
	}

	/// <summary>
	/// Converts a <see cref="PolyPolygon"/> to a <see cref="PolyPolyline"/>.
	/// </summary>
	public static PolyPolylineF PolygonToPolylines(PolyPolygonF p)
	{
		var pp = new PolyPolylineF();
		foreach (PolygonF pol in p.Polygons)
		{
			// Empty rings are left out so the polyline set holds no zero-point parts.
			if (pol.PointCount > 0)
				pp.Add(pol);
		}

		return pp;
	}

	#region IProgressReporter-Implementierung
	/// <summary>
	/// Occurs when there is progress during exporting process.
	/// </summary>
	public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

	/// <summary>
	/// Resets <see cref="BasePhysicalLayerCreator"/> ext progress to 0.
	/// </summary>
	protected void BeginProgress()
	{
		BeginProgress($"Export der Ebene {LogicalLayer.ToString()}");
	}

	/// <summary>
	/// Resets <see cref="BasePhysicalLayerCreator"/> ext progress to 0. and sets a starting text.
	/// </summary>
	protected void BeginProgress(string s)
	{
		m_pea = new ProgressEventArgs(this, s);
		m_pea.Percent = 0f;
		if (ProgressChanged != null)
			ProgressChanged.Fire(this, m_pea);
	}

	/// <summary>
	/// Notifies new text and progress.
	/// </summary>
	/// <param name="text">The new text.</param>
	/// <param name="prozent">The new progress.</param>
	/// <returns>Returns true if procession should be canceled.</returns>
	/// <exception cref="InvalidProgramException">If no progressing is running.</exception>
	protected bool RaiseProgressChanged(string text, float? prozent)
	{
		if (m_pea == null)
			throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

		m_pea.Text = text;
		m_pea.Percent = prozent;
		// This overload fires without a null check on ProgressChanged, unlike the float-only
		// overload.
		ProgressChanged.Fire(this, m_pea);
		return !m_pea.Cancel;
	}

	/// <summary>
	/// Notifies a new progress.
	/// </summary>
	/// <param name="prozent">The new progress.</param>
	/// <returns>Returns true if procession should be canceled.</returns>
	protected bool RaiseProgressChanged(float prozent)
	{
		if (m_pea == null)
			throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

		// Progress is floored to whole percent and only reported when the value changes, which
		// limits events. Example: 12.2 and 12.9 both give 12, so the second call fires nothing.
		prozent = (float)Math.Floor(prozent);
		if (m_pea.Percent == prozent || ProgressChanged == null)
			return true;
		m_pea.Percent = prozent;
		ProgressChanged.Fire(this, m_pea);

		return !m_pea.Cancel;
	}

	/// <summary>
	/// Notifies about a finished progess.
	/// </summary>
	protected void RaiseProgressFinished()
	{
		if (m_pea == null)
			throw new InvalidProgramException("BeginProgress wurde nicht aufgerufen");

		m_pea.Finished = true;
		ProgressChanged.Fire(this, m_pea);

	}
	#endregion

	/// <summary>
	/// Gets whether a voronoi export is available for the logical layer.
	/// </summary>
	protected bool IsVoronoiExportAvailable
	{
		get
		{
			// Voronoi export is offered only for layers that are neither area nor area text
			// layers.
			return !(m_ll is ILogicalAreaLayer) && !(m_ll is ILogicalAreatextLayer);
		}
	}

	/// <summary>
	/// Gibt einen VoronoiProvider für die logische Ebene zurück.
	/// </summary>
	/// <returns></returns>
	protected IVoronoiCellProvider GetVoronoiProvider()
	{
		// Border layers build cells from lines; all other layers are treated as point sets.
		if (m_ll is ILogicalBorderLayer)
		{
			return new LinesVoronoiMaskProvider(m_ll);
		}
		else
		{
			return new PointsetVoronoiMaskProvider(m_ll);
		}
	}

	/// <summary>
	/// Hook called when the nearby layers have changed.
	/// </summary>
	protected virtual void OnLayersNearbyChanged()
	{
	}

	/// <summary>
	/// See <see cref="ICompoundContextDependent.LayersNearby"/>
	/// </summary>
	public IEnumerable<ILogicalLayer> LayersNearby
	{
		get
		{
			return m_layersNearby;
		}
		set
		{
			m_layersNearby = value;
			OnLayersNearbyChanged();
		}
	}
}
