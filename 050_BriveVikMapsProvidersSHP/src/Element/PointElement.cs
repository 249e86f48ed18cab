/*
 * Specializes the base element for point features, whose shape and bounds depend on a symbol size
 * rather than a bare extent. Shape uses the layer default width, while output shape and bounds use
 * the size of the first punctiform style converted to output units around the feature's point.
 * Picking and boundary drawing are handed to the PointLayer when the element belongs to one, and
 * the type registers itself with the dynamic property description provider.
 */
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers.SHP.Element.Properties;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.OGRWrapper.Geometries;
using System.Linq;

namespace BriveVik.Maps.Providers.SHP.Element;

[DefaultResourceClass(typeof(Element_Resources))]
public class PointElement : BaseElement, IElementPoint, ILayerElement, IRectBound, IPolygonBound, IOutputBoundsSupport, IBoundaryPainter, ICustomPickTest
{
	private readonly PointLayer m_pl;

	/// <summary>
	/// Runs once per type, before first use, so property descriptions for point elements are
	/// available.
	/// </summary>
	static PointElement()
	{
		ShpElementDynamicPropertyDescriptionProvider.Register(typeof(PointElement));
	}

	public PointElement(PointLayer pl, FeatureID featureID) : base(pl, featureID)
	{
		this.m_pl = pl;
	}

	protected override PolyPolygonF? InternalGetGeometry()
	{
		float width = this.GetDefaultWidth();

		using var geometry = this.GetGeometry();
		return geometry.GetShape(new SizeF(width, width));
	}

	/// <summary>
	/// Uses the styles at the last scale and falls back to size 0 when no punctiform style applies.
	/// </summary>
	protected override PolyPolygonF? InternalGetOutputShape(OutputBoundsArgs args)
	{
		var style = this.GetCurrentStyles().OfType<IPunctiformStyle>().FirstOrDefault();
		var size = 0f;
		if (style is not null)
		{
			size = args.StylingContext.ToOutputSize(style.Size, style.Unit);
		}

		using var geometry = this.GetGeometry();
		return geometry.GetShape(new SizeF(size, size));
	}

	#region ICustomPickTest Members

	/// <summary>
	/// Uses the point layer's scale-aware test when available, otherwise plain containment in the
	/// shape.
	/// </summary>
	bool ICustomPickTest.IsPicked(CustomPickTestArgs e)
	{
		if ((this.Layer is PointLayer layer) && layer is not null)
		{
			return layer.IsPickedScaled(this, e.Point, e.StylingContext);
		}
		else
		{
			return this.Shape.Contains(e.Point);
		}
	}

	#endregion

	/// <summary>
	/// Builds a square centred on the representative point, e.g. a point at (100, 50) with a
	/// 10-unit icon gives (95, 45, 10, 10); without an icon the size is 0, and an empty point gives
	/// an empty rectangle.
	/// </summary>
	protected override RectangleF InternalGetOutputBounds(OutputBoundsArgs args)
	{
		var icon = this.GetStyles(args.StylingContext).OfType<IPunctiformStyle>().FirstOrDefault();

		using var geometry = this.GetGeometry();
		var repr = geometry.GetRepresentativePoint();
		if (repr.IsEmpty)
		{
			return RectangleF.Empty;
		}

		var size = icon == null ? 0 : (float?)args.StylingContext.ToOutputSize(icon.Size, icon.Unit);
		return new RectangleF(repr.X - size.Value / 2, repr.Y - size.Value / 2, size.Value, size.Value);

	}

	/// <summary>
	/// Hides the base Name to add a setter that discards any value, so the name stays read-only in
	/// effect.
	/// </summary>
	public new string? Name
	{
		get => base.Name;
		set
		{
		}
	}

	public bool UseDrawBoundary => true;

	public void DrawBoundary(DrawSelectionArgs e)
	{
		(this.Layer as PointLayer)?.DrawSingleBoundary(e, this);
	}
}
