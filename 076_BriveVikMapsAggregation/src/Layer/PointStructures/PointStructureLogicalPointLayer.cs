/*
 * Draws the points of a point structure as symbols taken from a punctiform style, and answers
 * picking, masks and icon requests for the same layer. Draw and GetPickedKeys both size the symbol
 * through GetRealSymbolSize, so the hit area follows the drawn marker size. Before drawing, points
 * are mirrored around the parent placement's center. The default style is the shared state: its
 * setter requires an IPunctiformStyle, reapplies scale dependence and raises change events, and
 * XML reading, copying and projection changes all go through it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Reflection;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Aggregation.Elements.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;

namespace BriveVik.Maps.Aggregation.Layer.PointStructures
{
	[DefaultResourceClass(typeof(Layer_PointStructures_Resources))]
	public class PointStructureLogicalPointLayer : PointStructureLogicalLayer, ILogicalPointLayer
	{
		/// <summary>
		/// When set, Draw strokes each element's mask outline after the symbols; it is stored as an
		/// XML attribute, not in the style.
		/// </summary>
		private bool m_bShowVoronoiBorders = false;

		/// <summary>
		/// A static constructor runs once, before the first instance is created or a static member
		/// is used, so the type is registered with the description provider by then.
		/// </summary>
		static PointStructureLogicalPointLayer()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(PointStructureLogicalPointLayer));
		}

		/// <summary>
		/// Starts as a BasicPunctiformStyle; after that the DefaultStyle setter only accepts
		/// IPunctiformStyle values.
		/// </summary>
		private IPunctiformStyle m_defStyle = new BasicPunctiformStyle();

		public PointStructureLogicalPointLayer()
		{
			// Applied here, in the style setter and after ReadXml, so every style the layer holds
			// is scale dependent.
			MakeStyleScaleDependent();
		}

		#region ILogicalLayer Member

		public override string ToString()
		{
			string name = (PointStructure == null) ? string.Empty : PointStructure.GetEntityName(EntityNameArgs.Full);
			return string.Format("{0} - {1}", name, Layer_PointStructures_Resources.Punkte);
		}

		#endregion

		#region IPickSupport

		protected override IEnumerable<object> GetPickedKeys(PickArgs pickArgs)
		{
			if (PointStructure == null)
				return new object[0];

			// The pick point comes in projected coordinates and is taken back to the structure's
			// coordinates unless the projection is the identity.
			PointF point = pickArgs.Point;
			if (!IsProjectionIdentity)
				point = ProjectionObject.Retransform(point);

			BasicPunctiformStyle bpoints = m_defStyle as BasicPunctiformStyle;

			// Eine etwas größere Mindestfläche verwenden
			RectangleF rect = new RectangleF(point, GetRealSymbolSize(pickArgs.StylingContext));
			// Centers the query rectangle on the point: a 10x10 symbol at (100,50) queries (95,45)
			// to (105,55).
			rect.Offset(-rect.Width / 2, -rect.Height / 2);

			return PointStructure.GetPointsInRect(rect).Cast<object>();
		}

		#endregion

		#region All

		protected override ILayerElement CreateElement(object key)
		{
			PointStructureLogicalPointElement elem = new PointStructureLogicalPointElement(this, key);
			return elem;
		}

		public override Type ElementType
		{
			get { return typeof(PointStructureLogicalPointElement); }
		}

		/// <summary>
		/// Lazily yields only points that are not empty and belong to at least partly visible
		/// elements, in Elements order.
		/// </summary>
		private IEnumerable<PointF> GetPointsToDraw()
		{
			foreach (ILayerElement elem in Elements)
			{
				PointF pt = elem.RepresentativePoint;
				if (!pt.IsEmpty && GetPartiallyVisible(elem.Key))
					yield return pt;
			}
		}

		#endregion

		#region Zeichnen

		/// <summary>
		/// Height is the style size converted to output units, or the raw size when there is no
		/// styling context. Width is that height times the image's aspect ratio, so size 8 with a
		/// 20x10 image gives 16x8. A style that is not punctiform asserts and gives an empty size.
		/// </summary>
		internal SizeF GetRealSymbolSize(IStylingContext stylingContext)
		{
			IPunctiformStyle pstyle = DefaultStyle as IPunctiformStyle;
			if (pstyle == null)
			{
				Trace.Assert(false);
				return SizeF.Empty;
			}

			float width_faktor = 1f;
			BasicPunctiformStyle bpoints = DefaultStyle as BasicPunctiformStyle;
			if (bpoints != null)
				width_faktor = bpoints.TransparentImage.Size.Width / (float)bpoints.TransparentImage.Size.Height;

			float add_size = stylingContext != null ? stylingContext.ToOutputSize(pstyle.Size, pstyle.Unit) : pstyle.Size;

			return new SizeF((add_size * width_faktor), add_size);
		}

		public override void Draw(DrawArgs drawArgs)
		{
			// Stored before any early return, so the last context is kept even when nothing is
			// drawn.
			LastStylingContext = drawArgs.StylingContext;

			if (!IsVisibleScaleDependent(drawArgs.StylingContext, m_defStyle))
				return;

			// Drawing needs a BasicPunctiformStyle; this cast throws for any other punctiform
			// style.
			BasicPunctiformStyle bpoints = (BasicPunctiformStyle)DefaultStyle;

			if (ParentPlacement.IsEmpty)
				return;

			BitmapReplacementCache brc = new BitmapReplacementCache();

			IGraphics graphics = drawArgs.Graphics;

			// The same mirror set on the graphics around the placement center is applied to every
			// point. EndMirror runs in the finally block, so the graphics are restored even when
			// drawing throws.
			Mirroring mirror = new Mirroring();
			mirror.BeginMirror(graphics, ParentPlacement.GetCenter());

			try
			{
				PointF[] pts_mirrorred = GetPointsToDraw().Select(pt => mirror.TransformPoint(pt)).ToArray();

				// Solid brushes use the batched path: one color, one size, every point in one
				// DrawImages call, with bitmaps cached in brc and disposed in finally. Other
				// brushes draw each symbol on its own.
				if (bpoints.Brush is SolidBrush)
				{
					Color crMarker = CommonBrush.GetRepresentativeColor(bpoints.Brush);

					TransparentImageDrawArgs tpargsMarker = new TransparentImageDrawArgs(graphics, GetRealSymbolSize(drawArgs.StylingContext), pts_mirrorred, crMarker);
					tpargsMarker.AutoCalcShouldConvertToBitmaps();
					tpargsMarker.BitmapReplacementCache = brc;

					bpoints.TransparentImage.DrawImages(tpargsMarker);
				}
				else
				{
					foreach (PointF pt in pts_mirrorred)
						AggregationPointLayer.DrawSymbolWithBrush(drawArgs, pt, bpoints, bpoints.Brush, null);
				}
			}
			finally
			{
				mirror.EndMirror(graphics);

				if (brc != null)
					brc.ClearAndDisposeBitmaps();
			}

			// Runs after EndMirror, so the borders are drawn without the mirror.
			if (ShowVoronoiBorders)
				DrawVoronoiBorders(graphics);
		}

		/// <summary>
		/// Adds only the biggest polygon of each element's mask to one path, each polygon as its
		/// own figure, and strokes the path once in blue. Elements whose mask is missing or has no
		/// polygons are skipped.
		/// </summary>
		private void DrawVoronoiBorders(IGraphics g)
		{
			IGraphicsPath gp = g.DrawingFactory.CreateGraphicsPath();

			foreach (ILayerElement elem in Elements)
			{
				IMask mask = PointStructure.GetMask(new object[] { elem.Key });

				if (mask == null || mask.Mask == null || mask.Mask.PolygonCount == 0)
					continue;

				gp.StartFigure();
				gp.AddPolygon(mask.Mask.BiggestPolygon.Points);
			}

			g.DrawPath(Pens.Blue, gp);
			gp.Dispose();
		}

		#endregion

		#region IPointLayerSettings Member

		protected override void CopyProperties(PointStructureLogicalLayer layerCopyTo)
		{
			base.CopyProperties(layerCopyTo);
			((PointStructureLogicalPointLayer)layerCopyTo).DefaultStyle = (IStyle)((ICloneable)DefaultStyle).Clone();
		}
		#endregion

		public IStyle DefaultStyle
		{
			get
			{
				// Runs on every read, so subclass adjustments in InitStyle are reapplied even to a
				// style changed from outside.
				InitStyle(m_defStyle);
				return m_defStyle;
			}
			set
			{
				if (!(value is IPunctiformStyle))
					throw new ArgumentException("Style must be an IPunctiformStyle");

				// Setting the same instance again is a no-op and raises no events.
				if (value == m_defStyle)
					return;

				IStyle st_old = m_defStyle;

				m_defStyle = (value as IPunctiformStyle);

				MakeStyleScaleDependent();

				// The old and new styles go out with the property-change event, then listeners
				// hear about scale-dependent styles, then the layer is invalidated.
				RaiseComponentPropertyChanged("DefaultStyle", st_old, m_defStyle);
				RaiseScaleDependentStylesChanged(ScaleDependentStylesChangedArgsReason.Unknown);
				RaiseInvalidated();
			}
		}

		protected override IStyle GetDefaultStyle() { return DefaultStyle; }
		protected override void SetDefaultStyle(IStyle st) { DefaultStyle = st; }

		/// <summary>
		/// Die Icon-Methode liefert ein Bild, das in der aktuellen Symbolform und -farbe in
		/// der jeweiligen Größe gezeichnet wird.
		/// </summary>
		/// <returns>Instanz eines Bildobjektes</returns>
		public IImage GetIcon(IconProviderArgs args)
		{
			BasicPunctiformStyle style = DefaultStyle as BasicPunctiformStyle;
			if (style == null)
				return null;

			Color crMarker = CommonBrush.GetRepresentativeColor(style.Brush);

			IBitmap bmImage = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);

			IGraphics graphics = args.DrawingFactory.CreateGraphics(bmImage);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Size gsz = args.Size;
			// Draws one pixel inside the bitmap, so a 16x16 icon gets a 15x15 symbol centered at
			// (7.5, 7.5). The caller receives the bitmap.
			gsz.Width--; gsz.Height--;

			TransparentImageDrawArgs tpargsMarker = new TransparentImageDrawArgs(graphics, gsz, new PointF(gsz.Width / 2f, gsz.Height / 2f), crMarker);
			style.TransparentImage.DrawImages(tpargsMarker);

			graphics.Dispose();

			return bmImage;
		}

		#region Serialize

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// Attributes are read first, while the reader is still on the start element; child
			// elements come after.
			ShowVoronoiBorders = helper.GetAttribute("ShowVoronoiBorders", ShowVoronoiBorders);

			ProjectionSettings = helper.ReadSpatialReference("ProjectionSettings");

			helper.ReadElements(base.ReadXml);

			// IStyle
			DefaultStyle = helper.Read("DefaultStyle", DefaultStyle) as IStyle;
			MakeStyleScaleDependent();
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// Written in the same order ReadXml reads: attribute, spatial reference, base class,
			// then the style.
			helper.WriteAttributeString("ShowVoronoiBorders", ShowVoronoiBorders);

			helper.WriteSpatialReference("ProjectionSettings", ProjectionSettings);

			helper.WriteBaseClass(base.WriteXml);

			// IStyle
			helper.Write("DefaultStyle", DefaultStyle);
		}
		#endregion

		public bool ShowVoronoiBorders
		{
			get
			{
				return m_bShowVoronoiBorders;
			}
			set
			{
				m_bShowVoronoiBorders = value;
			}
		}

		#region ISimpleMaskable Member

		public IMask GetMask(System.Collections.IEnumerable enumObjects)
		{
			// Returns null when no point structure is attached; otherwise the structure builds the
			// mask for the given keys.
			if (PointStructure != null)
				return PointStructure.GetMask(enumObjects);

			return null;
		}

		#endregion

		#region ISpatialReferenceSupport-Implementierung

		protected override void OnProjectionChanged(SpatialReference htFrom, SpatialReference htTo, float scaleX, float scaleY)
		{
			base.OnProjectionChanged(htFrom, htTo, scaleX, scaleY);

			// After the base class handles the projection change, the symbol style is rescaled by
			// the same X and Y factors.
			if (DefaultStyle != null)
				DefaultStyle.Scale(scaleX, scaleY);
		}
		#endregion
	}
}
