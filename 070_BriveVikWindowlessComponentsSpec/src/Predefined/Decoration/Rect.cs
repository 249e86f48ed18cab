/*
 * Draws a map decoration shaped as a circle, square or other RectElementAppearance, or as a
 * user-defined polygon, inside the component's Location bounds. GetPath builds the outline, and
 * drawing, shadow, hit testing, mask export and icon rendering all derive from it. Changing the
 * appearance clears the cached path and the user shape, and for circle or square it also refits
 * Location. RectExtensions moves polygons in and out, mirroring them when the component sits under
 * a GeographicArea.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Mouse.SelectionMode;
using BriveVik.WindowlessComponents.Special.Properties;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
	/// <summary>
	/// Fügt einen Kreis oder eine ähnliche Form in die Karte ein.
	/// </summary>
	[DefaultResourceClass(typeof(Resources))]
	public class Rect : WindowlessComponent, IIconProvider, IInvariantMaskProvider, ISizeModeProperties
	{
		static Rect()
		{
			// Registers the type once, before any instance exists, so property-grid metadata from
			// the attributes below is available for Rect.
			LtPropertySpecTypeDescriptionProvider.Register(typeof(Rect));
		}

		public Rect() : base()
		{
			// Border and Fill come from virtual factories, so subclasses can change the defaults;
			// by default these are a black pen and a gray solid brush.
			Caption = Resources.GeometrischeForm_Objekt_Defname;
			Border = GetInitialBorder();
			Fill = GetInitialFill();
		}

		protected virtual Brush GetInitialFill()
		{
			return new SolidBrush(Color.Gray);
		}

		protected virtual Pen GetInitialBorder()
		{
			return new Pen(Color.Black);
		}

		protected override bool ClipAtLocation
		{
			get { return false; }
		}

		public override SizeMode SizeMode
		{
			get { return m_rectElementAppearance.GetSizeMode(); }
		}

		protected void RaiseIconChanged()
		{
			// Raises an Image change so that icons rendered by GetIcon are refreshed after a
			// change to the appearance.
			RaiseChanged(ChangeCategory.Image);
		}

		public override Pen Border
		{
			set
			{
				base.Border = value;
				RaiseIconChanged();
			}
		}

		[CategoryRes("Darstellung")]
		[LTPropertyRes("Fuellung", Condition = "AllowUserEditAppearance")]
		public override Brush Fill
		{
			get { return base.Fill; }
			set
			{
				base.Fill = value;
				RaiseIconChanged();
			}
		}

		private RectElementAppearance m_rectElementAppearance;
		[CategoryRes("Darstellung")]
		[LTPropertyRes("Form")]
		[TypeConverter(typeof(RectElementAppearanceTypeConverter))]
		public RectElementAppearance RectElementAppearance
		{
			get { return m_rectElementAppearance; }
			set
			{
				// The change is raised before the field is assigned, so listeners get the old and
				// new values while the old one is still current.
				RaisePropertyChanged("RectElementAppearance", m_rectElementAppearance, value);
				m_rectElementAppearance = value;
				// Drops the cached path so the next GetPath call rebuilds it for the new shape.
				m_CurrentPath = null;
				Invalidate();

				if (m_rectElementAppearance != RectElementAppearance.UserDefinedPolygon)
				{
					// A stored user shape only survives while the appearance stays
					// UserDefinedPolygon.
					m_userDefinedShape = null;
				}

				RectangleF idealRect = new RectangleF(0, 0, 1, 1);
				// Circle and square replace Location with the 1x1 unit rectangle fitted
				// isotropically into the current bounds, so both keep equal proportions.
				if (RectElementAppearance == RectElementAppearance.Circle || RectElementAppearance == RectElementAppearance.Quadrat)
				{
					if (Location != null)
						Location = new ParallelogramF(idealRect.IsotropicFit(Location.Bounds));
				}

				RaiseIconChanged();
			}
		}

		private PolyPolygonF m_userDefinedShape;
		public PolyPolygonF UserDefinedShape
		{
			get { return m_userDefinedShape; }
			set { m_userDefinedShape = value; }
		}

		protected void InternalDrawForm(IGraphics g, RectangleF frt)
		{
			InternalDrawForm(g, frt, Border);
		}

		protected virtual Brush GetFillBrush()
		{
			return Fill;
		}

		protected void InternalFillForm(IGraphics g, RectangleF frt)
		{
			Brush fillBrush = GetFillBrush();
			// A null brush means no fill is drawn at all.
			if (fillBrush == null)
				return;

			using PrepareBrushInplaceScope pb = new(fillBrush);
			// The brush is prepared here against the form rectangle, and the overload prepares it
			// again against the graphics and the path.
			pb.PrepareForDrawing(g, frt);
			InternalFillForm(g, frt, pb.Brush);
		}

		protected virtual void InternalDrawForm(IGraphics g, RectangleF frt, Pen p)
		{
			using (IGraphicsPath path = GetPath(frt, g.DrawingFactory))
				g.DrawPath(p, path);
		}

		protected virtual void InternalFillForm(IGraphics g, RectangleF frt, Brush b)
		{
			using (IGraphicsPath path = GetPath(frt, g.DrawingFactory))
			{
				using
					(PrepareBrushInplaceScope pb = new PrepareBrushInplaceScope(b))
				{
					pb.PrepareForDrawing(g);
					pb.PrepareForDrawing(path);
					g.FillPath(pb.Brush, path);
				}
			}
		}

		protected override void internalDrawBorder(PaintArgs e)
		{
			BeforeDrawBorder(e);
			try
			{
				// The try/finally ensures AfterDrawBorder runs even if the path drawing throws.
				InternalDrawForm(e.Graphics, GetScaledFormBounds(e.Graphics));
			}
			finally { AfterDrawBorder(e); }
		}

		protected override void internalDrawFill(PaintArgs e)
		{
			InternalFillForm(e.Graphics, GetScaledFormBounds(e.Graphics));
		}

		protected override bool SignatureScaleAdaptionAffectsLocation()
		{
			return true;
		}

		protected IGraphicsPath m_CurrentPath;

		protected virtual IGraphicsPath GetPath(RectangleF frt, IDrawingFactory fact)
		{
			if (fact == null)
				throw new ArgumentNullException("fact");

			IGraphicsPath path = fact.CreateGraphicsPath();

			// A user-defined appearance with no shape yields the empty path created above.
			if (RectElementAppearance == RectElementAppearance.UserDefinedPolygon)
			{
				if (UserDefinedShape != null)
				{
					path.Dispose();
					path = UserDefinedShape.GetPath(fact);
					// Maps the shape's own bounding box onto frt, so the polygon stretches to the
					// current form bounds.
					Matrix mat = UserDefinedShape.BoundingBox.GetTransformation(frt);
					path.Transform(mat);
				}
			}
			else
			{
				RectElementAppearance.AddToGraphicsPath(frt, path);
			}
			// Keeps a reference to the last path built; callers still own the returned path and
			// dispose it.
			this.m_CurrentPath = path;
			return m_CurrentPath;
		}

		public IGraphicsPath GetPath(IDrawingFactory fact)
		{
			return GetPath(GetFormBounds(null), fact);
		}

		protected virtual RectangleF GetFormBounds(IGraphics g)
		{
			RectangleF bounds = Location.Bounds;

			var rect = new RectangleF(0, 0, 1, 1);
			// In Normal size mode the form fills only the unit rectangle fitted into Location, not
			// the full bounds.
			if (SizeMode == SizeMode.Normal)
				bounds = rect.IsotropicFit(bounds);
			return bounds;
		}

		protected RectangleF GetScaledFormBounds(IGraphics g)
		{
			float scale = this.GetSignatureScaleAdaption();
			RectangleF result = GetFormBounds(g);
			// The bounds are scaled only when the signature-scale adaption is not 1; for example,
			// 2 doubles them via RectangleFExtensions.Scale.
			if (scale != 1)
				return BriveVik.Drawing.RectangleFExtensions.Scale(result, scale);
			return result;
		}

		public override bool HitTest(HitTestArgs args)
		{
			// Location accuracy is left to the base class, which tests the Location alone and not
			// the drawn shape.
			if (args.Accuracy == HitTestAccuracy.Location)
				return base.HitTest(args);

			if (args.IgnoreWindowlessComponent(this))
			{
				return false;
			}

			args.Transform(this, TransformMethod.Local);
			try
			{
				using (IGraphicsPath p = GetPath(GetScaledFormBounds(null), Control.DrawingFactory))
				{
					// The pick tolerance is ten times the default width when that is valid,
					// otherwise 10 units taken through the inverse transform; a visible border
					// widens it to at least the border width.
					float tolerance = args.DefaultSizeValid ? args.DefaultSize.Width * 10 : InverseCompositeTransform.TransformSize(10f);
					if (IsBorderVisible)
						tolerance = Math.Max(tolerance, Border.Width);
					using (Pen pen = new Pen(Color.Black, tolerance))
					{
						if (Fill != null)
						{
							// For a mostly transparent fill (alpha below 128) the path is widened
							// into an outline band, so only clicks near the edge hit; if widening
							// throws, the error is logged and the full shape is tested.
							if (Fill.GetRepresentativeColor().A < 128)
							{
								try
								{
									p.Widen(pen);
								}
								catch (Exception exc)
								{
									Common.Logging.TraceHelper.TraceError(exc, true);
								}
							}
						}
						Matrix mat = CompositeTransform;
						p.Transform(mat);
						// Both the path and the point go through CompositeTransform so the region
						// test compares them in the same space.
						PointF point = mat.TransformPoint(args.Point);
						using (IRegion rgn = Control.DrawingFactory.CreateRegion(p))
						{
							return rgn.IsVisible(point);
						}
					}
				}
			}
			finally
			{
				// Undoes args.Transform on every exit path, including the early returns inside the
				// try.
				args.Retransform();
			}
		}

		protected override void internalDrawShadow(PaintArgs e)
		{
			if (!IsShadowVisible)
				return;
			// The vertical offset takes the sign of Elements[3], so a transform that flips that
			// axis also flips the shadow offset.
			float sign = Math.Sign(e.Graphics.Transform.Elements[3]);
			RectangleF bounds = GetScaledFormBounds(e.Graphics);
			bounds.Offset(m_shadowPen.Width, m_shadowPen.Width * sign);
			var clipState = GraphicsStateHelper.SaveClip(e.Graphics);
			using (IGraphicsPath clipPath = GetPath(GetScaledFormBounds(e.Graphics), e.Graphics.DrawingFactory))
			using (IRegion clipRegion = e.Graphics.DrawingFactory.CreateRegion(clipPath))
				e.Graphics.ExcludeClip(clipRegion);
			using var pen = (Pen)m_shadowPen.Clone();
			pen.Width = Border.Width;
			using var shadowBrush = new SolidBrush(m_shadowPen.Color);
			InternalFillForm(e.Graphics, bounds, shadowBrush);
			InternalDrawForm(e.Graphics, bounds, pen);
			// Restores the clip saved before the exclusion; later drawing would be clipped without
			// this step.
			GraphicsStateHelper.RestoreClip(e.Graphics, clipState);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Appearance is written first and the user shape last; ReadXml expects the appearance
			// first.
			helper.WriteEnumValue<RectElementAppearance>("RectElementAppearance", RectElementAppearance);
			helper.WriteBaseClass(base.WriteXml);
			if (UserDefinedShape != null)
			helper.WritePolygon("UserDefinedShape", UserDefinedShape);
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// Applied through the property setter, so a non-polygon appearance clears any user
			// shape before the elements are read.
			this.RectElementAppearance = helper.GetEnumValue<RectElementAppearance>("RectElementAppearance");
			// The handler is registered before ReadElements so the shape element is caught while
			// the base elements are parsed.
			helper.AddReadPolygonHandler("UserDefinedShape", (poly => UserDefinedShape = poly));
			helper.ReadElements(base.ReadXml);
		}

		#region IIconProvider Members

		public IImage GetIcon(IconProviderArgs args)
		{
			IBitmap bm = Control.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
			using (IGraphics g = Control.DrawingFactory.CreateGraphics(bm))
			{
				g.PageUnit = GraphicsUnit.Pixel;
				
				// Leaves a 2-pixel margin; a 32x32 icon draws into (2,2,28,28).
				RectangleF target = new RectangleF(2, 2, args.Size.Width - 4, args.Size.Height - 4);
				
				if (SizeMode == SizeMode.Normal)
					target = Location.Bounds.IsotropicFit(target);
				ParallelogramF p = new ParallelogramF(target);
				// Maps Location onto the icon target, so the normal begin and end draw paint the
				// component at icon size.
				Matrix mat = Location.GetTransformation(p);
				g.Transform = mat;
				PaintArgs pa = new PaintArgs(g, DrawAction.Default);
				internalBeginDraw(pa);
				internalEndDraw(pa);
			}
			return bm;
		}
		
		public static IImage GetStaticIcon(IconProviderArgs args)
		{
			return IconHelper.GeticonFromXamlDef(typeof(Rect).FullName, Resources.GeometrischeFormXaml, args.Size, args.BackColor);
		}

		#endregion

		#region IInvariantMaskProvider Members

		public IMask GetMask()
		{
			using (IGraphicsPath path = GetPath(GetScaledFormBounds(null), Control.DrawingFactory))
			{
				// The mask uses the scaled form bounds, takes the caption as its source name, and
				// uses the nearest GeographicArea's projection, or null when there is none.
				SimpleMask mask = new SimpleMask(new PolyPolygonF(path), null);
				mask.DefinedBy = Caption;
				GeographicArea area = this.FindTypedParent<GeographicArea>();
				mask.ProjectionSettings = area?.ProjectionSettings;
				return mask;
			}
		}

		bool IInvariantMaskProvider.CanGetMaskEfficient()
		{
			return true;
		}

		#endregion

		#region ISizeModeProperties Members

		SizeModeProperties ISizeModeProperties.GetSizeModeProperties()
		{
			if (Fill != null)
			{
				// Only a fully transparent fill (alpha 0) gives ClientAreaNormal; a null fill or
				// any visible fill gives ClientAreaMoveable.
				if (Fill.GetRepresentativeColor().A == 0)
					return SizeModeProperties.ClientAreaNormal;
			}
			return SizeModeProperties.ClientAreaMoveable;
		}

		#endregion
		

	}

	public static class RectExtensions
	{
		public static void SetPolygon(this Rect rect, PolyPolygonF polyPolygon)
		{
			// Under a GeographicArea the polygon is mirrored about its bounding-box centre;
			// GetPolygon applies the same mirror on the way out, so the two round-trip.
			bool inSlotsCoordinates = rect.FindTypedParent<GeographicArea>() != null;
			if (inSlotsCoordinates)
			{
				PointF center = polyPolygon.BoundingBox.GetCenter();
				Matrix mat = Mirroring.GetMirrorMatrix(center);
				polyPolygon = polyPolygon.Transform(mat);
			}
			rect.CustomSignatureScalingController = null;
			// The shape is stored before the appearance is set; the UserDefinedPolygon setter
			// keeps it, and Location is set to the polygon's bounding box so GetPath maps it back
			// one to one.
			rect.UserDefinedShape = polyPolygon;
			rect.Location = new ParallelogramF(polyPolygon.BoundingBox);
			rect.RectElementAppearance = RectElementAppearance.UserDefinedPolygon;
		}

		private static PolyPolygonF GetPolyPolygonF(Rect rect)
		{
			using IGraphicsPath path = rect.GetPath(rect.Control.DrawingFactory);
			PolyPolygonF poly = new PolyPolygonF(path);
			return poly;
		}

		public static PolyPolygonF GetPolygon(this Rect rect)
		{
			bool calcRealPosition = rect.FindTypedParent<GeographicArea>() != null;
			// Built from GetPath with unscaled form bounds, so any signature-scale adaption is not
			// included.
			PolyPolygonF poly = GetPolyPolygonF(rect);
			if (calcRealPosition)
			{
				PointF center = poly.BoundingBox.GetCenter();
				Matrix mat = Mirroring.GetMirrorMatrix(center);
				poly = poly.Transform(mat);
			}
			return poly;
		}
	}
}
