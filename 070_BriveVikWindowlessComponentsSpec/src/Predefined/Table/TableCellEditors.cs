/*
 * Paints and sizes the cells of a windowless table, plus two design-time helpers: a type editor
 * that paints a small preview of a frame style, and a converter that shows column size modes as
 * resource texts. A cell finds its table through Parent and asks that table for its font, brush,
 * margins, alignment and border pen. Cells draw text in device pixels with a shared StringFormat.
 * Content cells read their value through a PropertyDescriptor on a Component. When the matching
 * type editor can paint, it draws into a rectangle eight times larger, which an appended transform
 * shrinks back; otherwise formatted text is drawn. Preferred sizes come from measuring the text in
 * a cached 24-pixel font and scaling the result to the table font, and header cells can rotate
 * their text by the table's header angle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.TypeEditors.Attributes;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors.Attributes;
using PreferredDisplaySizeAttribute = BriveVik.Common.TypeEditors.Attributes.PreferredDisplaySizeAttribute;
using EditorServiceHelper = BriveVik.Common.Controls.TypeEditors.Helper.EditorServiceHelper;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined.Table.Internal;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using Matrix=BriveVik.Drawing.Drawing2D.Matrix;
using Font=BriveVik.Drawing.Font;
using SystemFonts = BriveVik.Drawing.SystemFonts;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
	{
	/// <summary>
	/// Paints a preview of a CellFrameStyles value as a two-by-two grid of cells. Black strokes
	/// stand for the cell content, and brown lines show the frame parts that the style includes.
	/// </summary>
	public class CellFrameStylesEditor : LTTypeEditor
		{
		public CellFrameStylesEditor()
			{
			}

		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
			{
			// None means the editor opens no dialog or drop-down; it only paints a preview.
			return LTTypeEditorEditStyle.None;
			}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
			{
			return true;
			}

		public override void PaintValue(PaintValueEventArgs e)
			{
			base.PaintValue(e);

			// A null value leaves only what the base painted.
			if (e.Value==null) return;

			CellFrameStyles theFrameStyle=(CellFrameStyles)e.Value;
			// The brown pen is created here and disposed in the finally block; Pens.Black is
			// shared, so it is not disposed.
			Pen penLine=new Pen(Color.Brown, 1.6f);
			// The graphics state is saved so that the clip, translation and smoothing set below do
			// not leak into the caller's drawing.
			var gs=e.Graphics.Save();
			try
				{
				e.Graphics.IntersectClip(e.Bounds);
				// The content is inset by one pixel and the size is reduced by three, so that
				// lines at 0 and at the full width stay inside the bounds.
				e.Graphics.TranslateTransform(e.Bounds.X+1, e.Bounds.Y+1);
				e.Graphics.SmoothingMode=SmoothingMode.AntiAlias;

				// Example: bounds of 20x14 give nWidth 17 and nHeight 11, so fX is about 2.83 and
				// fY is 2.75. Vertical lines then fall at x 0, 8.5 and 17, and horizontal lines at
				// y 0, 5.5 and 11.
				float nWidth=e.Bounds.Width-3;
				float nHeight=e.Bounds.Height-3;

				float fX=nWidth/6;
				float fY=nHeight/4;

				Pen penCell=Pens.Black;

				// Short black strokes at one and three quarters of the height, inside each cell
				// column, mark the cell content.
				e.Graphics.DrawLine(penCell, 1*fX, fY, 2*fX, fY);
				e.Graphics.DrawLine(penCell, 1*fX, 3*fY, 2*fX, 3*fY);

				e.Graphics.DrawLine(penCell, 4*fX, fY, 5*fX, fY);
				e.Graphics.DrawLine(penCell, 4*fX, 3*fY, 5*fX, 3*fY);

				// These styles get the left, middle and right vertical lines.
				if (theFrameStyle==CellFrameStyles.DrawAllFrames
					|| theFrameStyle==CellFrameStyles.VerticalLinesOnly
					|| theFrameStyle==CellFrameStyles.VerticalLinesOnlyWithBoundary)
					{
					e.Graphics.DrawLine(penLine, 0*fX, 0, 0*fX, 4*fY);
					e.Graphics.DrawLine(penLine, 3*fX, 0, 3*fX, 4*fY);
					e.Graphics.DrawLine(penLine, 6*fX, 0, 6*fX, 4*fY);
					}

				// These styles get the top, middle and bottom horizontal lines.
				switch (theFrameStyle)
					{
					case CellFrameStyles.DrawAllFrames:
					case CellFrameStyles.HorizontalLinesOnly:
					case CellFrameStyles.HorizontalLinesOnlyWithBoundary:
					e.Graphics.DrawLine(penLine, 0, 0*fY, 6*fX, 0*fY);
					e.Graphics.DrawLine(penLine, 0, 2*fY, 6*fX, 2*fY);
					e.Graphics.DrawLine(penLine, 0, 4*fY, 6*fX, 4*fY);
					break;
					}

				// The outer boundary; for DrawAllFrames these lines repeat ones already drawn. A
				// value matched by none of the cases shows only the black strokes.
				switch (theFrameStyle)
					{
					case CellFrameStyles.DrawAllFrames:
					case CellFrameStyles.VerticalLinesOnlyWithBoundary:
					case CellFrameStyles.HorizontalLinesOnlyWithBoundary:
					e.Graphics.DrawLine(penLine, 0*fX, 0, 0*fX, 4*fY);
					e.Graphics.DrawLine(penLine, 6*fX, 0, 6*fX, 4*fY);
					e.Graphics.DrawLine(penLine, 0, 0*fY, 6*fX, 0*fY);
					e.Graphics.DrawLine(penLine, 0, 4*fY, 6*fX, 4*fY);
					break;
					}
				}
			finally
				{
				e.Graphics.Restore(gs);
				penLine.Dispose();
				}
			}
		}

	/// <summary>
	/// Darstellung von <see cref="ColumnSizeModes"/>
	/// </summary>
	public class ColumnSizeModeConverter : KlartextTypeConverter
		{
		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public ColumnSizeModeConverter() : base(
			new object[]
				{
				ColumnSizeModes.AllCells,
				ColumnSizeModes.AllCellsExceptHeader,
				ColumnSizeModes.Headers,
				ColumnSizeModes.UserDefined
				},
			new string[] 
				{ 
				Table_Internal_Resources.ColumnSizeModeAllCells,
				Table_Internal_Resources.ColumnSizeModeAllCellsExceptHeader,
				Table_Internal_Resources.ColumnSizeModeHeaders,
				Table_Internal_Resources.ColumnSizeModeUserDefined
				}
			)
			{
			}
		}

	/// <summary>
	/// Objekt einer Zelle
	/// </summary>
	public class TableCellElement : WindowlessComponent, ITemporaryComponent, ISubordinateComponent
		{
		/// <summary>
		/// Bit flags. internalDrawBorder tests three combinations by equality and draws them as one
		/// polyline, and checks bit by bit for every other value.
		/// </summary>
		internal enum BorderPaintParts:short
			{
			None=0,
			Top=1,
			Left=2,
			Bottom=4,
			Right=8,
			All=Top|Left|Bottom|Right
			}

		/// <summary>
		/// One instance is shared by all cells; DrawString overwrites its Alignment before each
		/// draw.
		/// </summary>
		static StringFormat s_sfCells;
		/// <summary>
		/// A cache that GetPreferredSize rebuilds whenever the table font's family or style differs
		/// from it.
		/// </summary>
		static Font s_measurementFont;

		static TableCellElement()
			{
			// The format is cloned so that the changes below do not alter the shared
			// GenericTypographic instance.
			s_sfCells=(StringFormat)StringFormat.GenericTypographic.Clone();
			s_sfCells.Trimming=StringTrimming.None;
			s_sfCells.LineAlignment=StringAlignment.Center;
			// NoWrap keeps cell text on one line unless it contains explicit breaks. NoClip stops
			// the layout rectangle from cutting the text, so only the graphics clip limits it.
			s_sfCells.FormatFlags=StringFormatFlags.FitBlackBox|StringFormatFlags.NoWrap|StringFormatFlags.NoClip;
			}

		public TableCellElement()
			{
			PreventParentChanged=1;
			// By default a cell draws all four edges.
			BorderPaintPart=BorderPaintParts.All;
			}

		protected override void CreateCustomSignatureScalingController()
			{
			}

		protected override void CreateCustomVisibilityController()
			{
			}

		public override bool Deleted
			{
			get
				{
				// The flag is read from and written to m_deleted directly.
				return m_deleted;
				}
			set
				{
				m_deleted=value;
				}
			}

		protected override void InitLayout()
			{
			}

		/// <summary>
		/// Liefert die Tabelle, in der diese Zelle liegt
		/// </summary>
		public TableElement Tabelle
			{
			get
				{
				// Null when the cell has no parent or the parent is not a TableElement, so most
				// members check for null first.
				return Parent as TableElement;
				}
			}

		public override ParallelogramF Location
			{
			get
				{
				return base.Location;
				}
			set
				{
				// Inside a table, the location becomes the axis-aligned bounds of the given
				// parallelogram, grown to at least the minimum size. Outside a table, the value is
				// stored unchanged.
				if (value!=null && Tabelle!=null)
					{
					RectangleF r=value.Bounds;
					r.Size=GetMinimumSize(r.Size);
					base.Location=new ParallelogramF(r);
					}
				else
					base.Location=value;
				}
			}

		protected virtual SizeF GetMinimumSize(SizeF s)
			{
			// Example: table font size 10 with margins of 2 gives a minimum width of 14. The
			// height is at least one line of the font height plus both margins.
			s.Width=Math.Max(s.Width, GetMinimumWidth(Tabelle));
			s.Height=Math.Max(s.Height, GetPreferredHeight(Tabelle, null));

			return s;
			}

		public virtual ColumnStyle GetColumnStyle()
			{
			// Without a table, the column style comes from the descriptor itself; with one, the
			// table resolves it.
			return Tabelle==null ? GetPropertyDescriptor().GetColumnStyle() : Tabelle.GetColumnStyle(this.GetPropertyDescriptor());
			}

		public virtual StringAlignment GetAlignment(ColumnStyle colStyle)
			{
			// Base cells use the column style's implicit text alignment; subclasses ask the table
			// instead.
			return colStyle.TextAlignmentImplicit.ToStringAlignment();
			}

		protected bool IsCellVisible(PaintArgs e)
			{
			// Both rectangles are compared in the graphics coordinates that are current during
			// painting.
			return e.Graphics.ClipBounds.IntersectsWith(Location.Bounds);
			}

		protected virtual float GetTextRotationAngle()
			{
			return 0;
			}

		/// <summary>
		/// Wird von Subklassen ?berschrieben und liefert den <see cref="System.ComponentModel.PropertyDescriptor"/> 
		/// des Feldes zur?ck, in dem sich der angezeigte Inhalt befindet
		/// </summary>
		/// <returns>Der <see cref="System.ComponentModel.PropertyDescriptor"/> des Feldes bzw. 
		/// <c>null</c></returns>
		protected virtual PropertyDescriptor GetPropertyDescriptor()
			{
			return null;
			}

		protected virtual TableElement.FontStyles GetFontStyle()
			{
			return TableElement.FontStyles.Inhalt;
			}

		/// <summary>
		/// Requires a table; the font comes from the table for this cell's font style and
		/// descriptor.
		/// </summary>
		protected Font GetPixelSizeFont(ColumnStyle colStyle)
			{
			return Tabelle.GetPixelFont(colStyle, GetFontStyle(), GetPropertyDescriptor());
			}

		protected Brush GetTextBrush(ColumnStyle colStyle)
			{
			return Tabelle.GetTextBrush(colStyle, GetFontStyle(), GetPropertyDescriptor());
			}

		protected void DrawString(PaintArgs e, string sZellwert, float fAngle=0)
			{
			// The transform is saved so that it can be reset to device pixels and then restored in
			// the outer finally block.
			var gsOld=e.Graphics.SaveTransform(true);

			try
				{
				// From here on, coordinates are pixels: the cell location is mapped with the saved
				// matrix, and the table supplies a pixel-sized font.
				e.Graphics.ResetTransform();

				Rotation r=new Rotation(fAngle);

				ColumnStyle colStyle=GetColumnStyle();
				Font fPixelSize=GetPixelSizeFont(colStyle);
				// Without a font nothing is drawn; the outer finally block still restores the
				// transform.
				if (fPixelSize==null) return;

				try
					{
					RectangleF rect=Location.Transform(gsOld.Matrix).Bounds;

					// The negative margin shrinks the rectangle on every side; for example, 100x20
					// with a 3-pixel margin becomes 94x14.
					float fMargin=-Tabelle.GetCellPixelMargins(gsOld.Matrix);
					rect.Inflate(fMargin, fMargin);

					s_sfCells.Alignment=GetAlignment(colStyle);

					var pntRotation=rect.GetCenter();
					// Rotation turns around the centre of the text rectangle. At angle 0, neither
					// the graphics rotation nor the rectangle transform below changes anything.
					r.StartRotation(e.Graphics, pntRotation);

					rect=rect.TransformRect(Rotation.GetRotationMatrix(pntRotation, fAngle));

					e.Graphics.DrawString(
						sZellwert,
						fPixelSize,
						GetTextBrush(colStyle),
						rect,
						s_sfCells);
					}
				finally
					{
					// The rotation is undone even if drawing throws, before the saved transform is
					// restored.
					r.EndRotation(e.Graphics);
					}
				}
			finally
				{
				e.Graphics.RestoreTransform(gsOld);
				}
			}

		/// <summary>
		/// Recomputed on every paint in BeginViewport.
		/// </summary>
		bool m_bClipAtLocation=true;
		protected override bool ClipAtLocation
			{
			get
				{
				return m_bClipAtLocation;
				}
			}

		protected override void BeginViewport(PaintArgs e)
			{
			// Clipping to the cell location is requested only while the cell intersects the
			// current clip. The value is set before base.BeginViewport runs.
			m_bClipAtLocation=IsCellVisible(e);

			base.BeginViewport(e);
			}

		protected override void EndViewport(PaintArgs e)
			{
			base.EndViewport(e);
			}

		protected void SetBackground(Brush b)
			{
			// Subclasses call this just before base.internalDrawFill, so the brush follows the
			// table's current settings on every paint.
			m_fillStyle=b;
			}

		internal BorderPaintParts BorderPaintPart { get; set; }

		protected override void internalDrawBorder(PaintArgs e)
			{
			// The border pen is refreshed from the table on every paint and becomes null outside a
			// table.
			m_borderStyle=Tabelle==null ? null : Tabelle.InnerBorders;
			// The corner order follows from the edges drawn below: 0 top-left, 1 top-right, 2
			// bottom-right, 3 bottom-left.
			PointF[] pts=Location.Corners;

			if (BorderPaintPart==BorderPaintParts.All)
				{
				e.Graphics
					.Draw(Location, m_borderStyle);
				}
			else
				{
				// Combined edges are drawn as one polyline so that their corners join. For
				// example, Top|Left runs from bottom-left to top-left to top-right.
				if (BorderPaintPart==(BorderPaintParts.Top|BorderPaintParts.Left))
					{
					e.Graphics
						.DrawLines(m_borderStyle, new PointF[] { pts[3], pts[0], pts[1] } );
					}
				else if (BorderPaintPart==(BorderPaintParts.Top|BorderPaintParts.Left|BorderPaintParts.Right))
					{
					e.Graphics
						.DrawLines(m_borderStyle, new PointF[] { pts[3], pts[0], pts[1], pts[2] } );
					}
				else if (BorderPaintPart==(BorderPaintParts.Top|BorderPaintParts.Left|BorderPaintParts.Bottom))
					{
					e.Graphics
						.DrawLines(m_borderStyle, new PointF[] { pts[1], pts[0], pts[3], pts[2] } );
					}
				else
					{
					// Every other combination draws edge by edge; None draws nothing.
					if ((BorderPaintPart & BorderPaintParts.Top)!=0) e.Graphics.DrawLine(m_borderStyle, pts[0], pts[1]);
					if ((BorderPaintPart & BorderPaintParts.Bottom)!=0) e.Graphics.DrawLine(m_borderStyle, pts[2], pts[3]);
					if ((BorderPaintPart & BorderPaintParts.Right)!=0) e.Graphics.DrawLine(m_borderStyle, pts[1], pts[2]);
					if ((BorderPaintPart & BorderPaintParts.Left)!=0) e.Graphics.DrawLine(m_borderStyle, pts[0], pts[3]);
					}
				}
			}

		public virtual float GetPreferredWidth()
			{
			// Example: table font size 10 gives a preferred width of 50. Without a table the
			// result is 1.
			return Tabelle!=null ? (Tabelle.Font.Size*5) : 1;
			}

		public virtual float GetPreferredHeight()
			{
			// Example: font size 10 with margins of 2 gives 14.
			return Tabelle!=null ? (Tabelle.Font.Size+2*Tabelle.CellCoordMargins) : 1;
			}

		public static float GetMinimumWidth(TableElement t)
			{
			return t==null ? 0 : (t.Font.Size*1+2*t.CellCoordMargins);
			}

		public static SizeF GetPreferredSize(TableElement t, string sZellwert)
			{
			// An empty size means nothing was measured; callers turn it into 1.
			if (t==null || sZellwert==null) return SizeF.Empty;

			Font fntZelle=t.Font;

			// Text is measured in a fixed 24-pixel font and then scaled, so only a change of
			// family or style requires a new measurement font.
			if (s_measurementFont==null
				|| s_measurementFont.FontFamily!=fntZelle.FontFamily
				|| s_measurementFont.Style!=fntZelle.Style)
				s_measurementFont=new Font(fntZelle.FontFamily, 24, fntZelle.Style, GraphicsUnit.Pixel);

			// Only the first MaxCharsForColumnSizeCalculation characters are measured in full. The
			// remainder is reduced by FilterIncluding with a newline and appended when that leaves
			// anything.
			if (sZellwert.Length>t.MaxCharsForColumnSizeCalculation)
				{
				string sMeasure=sZellwert.Substring(t.MaxCharsForColumnSizeCalculation).FilterIncluding(new[] { '\n' });
				sZellwert=sZellwert.Substring(0, t.MaxCharsForColumnSizeCalculation);
				if (!String.IsNullOrEmpty(sMeasure)) sZellwert+=sMeasure;
				}

			SizeF sMeasured=(SizeF)System.Windows.Forms.TextRenderer.MeasureText(sZellwert, s_measurementFont.ToGDI(true)).FromGDI();
			// Example: 120x28 measured at 24 pixels with a table font of size 12 scales by 0.5 to
			// 60x14. The 1.05 calibration makes that 63x14.7, and margins of 2 give 67x18.7.
			sMeasured.Width*=fntZelle.Size/s_measurementFont.Size;
			sMeasured.Height*=fntZelle.Size/s_measurementFont.Size;

			const float fCalibration=1.05f;
			sMeasured.Width*=fCalibration;
			sMeasured.Height*=fCalibration;

			sMeasured.Width+=2*t.CellCoordMargins;
			sMeasured.Height+=2*t.CellCoordMargins;

			return sMeasured;
			}

		public static float GetPreferredWidth(TableElement t, string sZellwert)
			{
			var sz=GetPreferredSize(t, sZellwert);

			// A null table or null text yields 1.
			return sz.IsEmpty ? 1 : sz.Width;
			}

		public static float GetPreferredHeight(TableElement t, string sZellwert)
			{
			if (t==null) return 1;

			// With no text, the height is one line of the table font's height plus both margins,
			// and nothing is measured.
			if (sZellwert==null) return t.Font.Height+2*t.CellCoordMargins;

			var szMesured=GetPreferredSize(t, sZellwert);

			return szMesured.IsEmpty ? 1 : szMesured.Height;
			}
		}

	/// <summary>
	/// Zelle einer Tabelle, die einen im angebundenen Datensatz sichtbaren Inhalt hat
	/// </summary>
	public class TableCellBasicContentElement : TableCellElement, ITypeDescriptorContext
		{
		public TableCellBasicContentElement()
			{
			}

		public PropertyDescriptor PropertyDescriptor { get; set; }

		public override StringAlignment GetAlignment(ColumnStyle colStyle)
			{
			// Alignment depends on both the column style and the descriptor; a table is required.
			return Tabelle.GetStringAlignment(colStyle, PropertyDescriptor);
			}

		protected override void internalDrawBorder(PaintArgs e)
			{
			Pen p=(Tabelle==null) ? null : Tabelle.InnerBorders;

			// A missing or fully transparent pen skips the border entirely, as does an invisible
			// cell.
			if (p==null || p.Color.A==0) return;

			// Ist die Zelle sichtbar?
			if (!IsCellVisible(e)) return;

			base.internalDrawBorder(e);
			}

		protected override PropertyDescriptor GetPropertyDescriptor()
			{
			return PropertyDescriptor;
			}

		#region ITypeDescriptorContext Members
		IContainer ITypeDescriptorContext.Container
			{
			get
				{
				// Null when the control is not an IContainer.
				return Control as IContainer;
				}
			}

		protected virtual object GetInstanceForTypeDescriptorContext()
			{
			// Base cells supply no instance; content cells return their Component.
			return null;
			}

		object ITypeDescriptorContext.Instance
			{
			get
				{
				object o=GetInstanceForTypeDescriptorContext();
				// A DataSourceRow wrapping an ILayerElement is unwrapped so that editors see the
				// layer element; any other value passes through unchanged.
				return (o is DataSourceRow && ((DataSourceRow)o).InnerRow is ILayerElement ? ((DataSourceRow)o).InnerRow : o);
				}
			}

		void ITypeDescriptorContext.OnComponentChanged()
			{
			}

		bool ITypeDescriptorContext.OnComponentChanging()
			{
			// Returning false reports that the component may not be changed, and
			// OnComponentChanged does nothing, so editors get a read-only context.
			return false;
			}

		PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
			{
			get
				{
				return PropertyDescriptor;
				}
			}
		#endregion
		}

	/// <summary>
	/// Zelle einer Tabelle, die einen im angebundenen Datensatz sichtbaren Inhalt hat
	/// </summary>
	public class TableCellContentElement : TableCellBasicContentElement, ITypeDescriptorContextDisplayStyle
		{
		/// <summary>
		/// Holds the paint transform only while a type editor paints. The display-style font and
		/// the Control service use it to size fonts in pixels.
		/// </summary>
		Matrix mxCurrentPaint;

		public TableCellContentElement()
			{
			}

		/// <summary>
		/// The object whose property, read through PropertyDescriptor, gives the cell value.
		/// </summary>
		public object Component { get; set; }

		/// <summary>
		/// Dieser Wert überschreibt als Zellinhalt die Daten aus der Tabelle
		/// </summary>
		/// <seealso cref="OverriddenZellwert"/>
		public string OverriddenZellwert { get; set; }

		internal object GetZellwert()
			{
			// An overriding text takes precedence over the bound data.
			if (OverriddenZellwert!=null) return OverriddenZellwert;

			if (Tabelle==null || PropertyDescriptor==null || Component==null) return null;

			try
				{
				// Exceptions thrown by the property getter are swallowed and yield null, so the
				// cell then draws no content.
				object oWert=PropertyDescriptor.GetValue(Component);
				return oWert;
				}
			catch
				{
				return null;
				}
			}

		internal string GetFormattedZellwert()
			{
			if (OverriddenZellwert!=null) return OverriddenZellwert;

			object oWert=GetZellwert();
			// Null and DBNull both format as an empty string; any other value is formatted by the
			// table.
			if (oWert==null || oWert is DBNull) return string.Empty;

			return Tabelle.FormatValue(PropertyDescriptor, oWert, this);
			}

		private LTTypeEditor GetTypeEditor()
			{
			// An overriding text turns off type-editor painting, so such a cell always draws plain
			// text.
			if (OverriddenZellwert!=null) return null;

			return Tabelle.GetTypeEditor(PropertyDescriptor, this);
			}

		public override string Caption
			{
			get
				{
				// Assignments to Caption are ignored.
				return Tabelle==null || PropertyDescriptor==null || Component==null ? string.Empty : string.Format("Zelle {0}", GetFormattedZellwert());
				}
			set
				{
				}
			}

		protected override void internalDrawContent(PaintArgs e)
			{
			TableElement t=Tabelle;
			if (t==null) return;

			// Sind die Parameter g?ltig?
			if (PropertyDescriptor==null || Component==null) return;

			// Ist die Zelle sichtbar?
			if (!IsCellVisible(e)) return;

			// Wert besorgen
			object oWert=GetZellwert();
			// Only null stops drawing here; DBNull continues, and its formatted text is empty.
			if (oWert==null) return;

			// Gibt es im System des Feldes einen TypeEditor?
			LTTypeEditor teNative=GetTypeEditor();

			if (teNative!=null
				&& teNative.GetPaintValueSupported(this))
				{
				IGraphicsStateEx gsOld=e.Graphics.SaveTransform();
				try
					{
					// The transform is captured before the reset so that font queries made during
					// PaintValue can turn table font sizes into pixels.
					mxCurrentPaint=e.Graphics.Transform;
					e.Graphics.ResetTransform();

					// Scales by one eighth around the cell's pivot; appended below, it shrinks
					// whatever the editor paints.
					Matrix mxBigger=BriveVik.Common.Graphics.Transformation.Scaling.GetScaleMatrix(Location.Pivot, 1f/s_scaleTypeEditorOutput);

					//Verkleinern, um Rahmen um Zelle weitergeben
					ParallelogramF pf=Location.Inflate(-t.CellCoordMargins);
					ParallelogramF pfDst=pf.Transform(mxCurrentPaint);

					e.Graphics.MultiplyTransform(mxBigger, MatrixOrder.Append);
					// The inverse scale enlarges the pixel area eightfold, so the editor paints at
					// eight times the resolution and the appended scale maps the result back onto
					// the cell.
					var rect=new Rectangle(pfDst.Transform(mxBigger.Inverted()).Bounds);
					
					PaintValueEventArgs peve=new PaintValueEventArgs(this, oWert, e.Graphics, rect);

					try
						{
						// If the editor throws, PaintError draws into the same arguments instead.
						teNative.PaintValue(peve);
						// Editor types that the table marks get a frame drawn in the table's text
						// color with a zero-width pen.
						if (TableElement.IsBorderPaintRequired(teNative.GetType()))
							{
							using (var p=new Pen(Tabelle.TextColor, 0))
								{
								e.Graphics.DrawRectangle(p, rect);
								}
							}
						}
					catch
						{
						EditorServiceHelper.PaintError(peve);
						}
					}
				finally
					{
					e.Graphics.RestoreTransform(gsOld);
					}

				// Outside painting, mxCurrentPaint is null, so the display-style font must not be
				// requested then, and the Control service keeps its default font.
				mxCurrentPaint=null;

				// Soll zus?tzlich als Text dargestellt werden?
				if (!AdditionalTextOutputRequiredAttribute.IsAdditionalTextOutputRequired(teNative)) return;
				}

			string sZellwert=GetFormattedZellwert();
			DrawString(e, sZellwert);
			}

		internal bool UseSecondColor { get; set; }

		protected override void internalDrawFill(PaintArgs e)
			{
			// UseSecondColor switches between the table's two cell brushes, for example for
			// alternating rows.
			SetBackground(Tabelle==null ? null : (UseSecondColor ? Tabelle.CellBrush2 : Tabelle.CellBrush));

			base.internalDrawFill(e);
			}

		/// <summary>
		/// The same factor enlarges the paint rectangle and the display-style font, so the two stay
		/// in proportion.
		/// </summary>
		static float s_scaleTypeEditorOutput=8;
		/// <summary>
		/// Static cache keyed by editor type and shared by all cells. A zero entry records that a
		/// type has no preferred display size.
		/// </summary>
		static Dictionary<Type, float> s_cmWidthsOfTypeEditor=new Dictionary<Type, float>();

		private static float GetCmWidthOfTypeEditor(LTTypeEditor te)
			{
			float fWidth;
			if (s_cmWidthsOfTypeEditor.TryGetValue(te.GetType(), out fWidth)) return fWidth;

			Size s=PreferredDisplaySizeAttribute.GetPreferredSize(te.GetType());
			if (!s.IsEmpty)
				{
				float fWidthInCm=s.Width / 38f;   //38 ist die Zahl der Pixel einer Fläche von 1 cm x 1 cm bei Einstellung 'Ziehharmonika'
				s_cmWidthsOfTypeEditor[te.GetType()]=fWidthInCm;
				return fWidthInCm;
				}

			// Zero is cached so that the attribute is looked up only once; callers then fall back
			// to text measurement.
			s_cmWidthsOfTypeEditor[te.GetType()]=0;
			return 0;
			}

		public override float GetPreferredWidth()
			{
			if (Tabelle==null)
				return 1;

			LTTypeEditor teNative=GetTypeEditor();
			if (teNative!=null || Tabelle==null)
				{
				float fCmWidthOfTypeEditor=GetCmWidthOfTypeEditor(teNative);
				if (fCmWidthOfTypeEditor!=0)
					{
					// Example: a preferred width of 76 pixels gives 2 cm, which is then converted
					// into this component's coordinates.
					float fWidthInCoords=LayoutMetricHelper.GetCmDistanceInCoords(fCmWidthOfTypeEditor, (WindowlessComponent)this);
					return fWidthInCoords;
					}
				}

			object oWert=GetZellwert();
			// Values that are not IConvertible, including null, report a width of 0.
			if (!(oWert is IConvertible))
				return 0;

			string sZellwert=GetFormattedZellwert();
			return GetPreferredWidth(Tabelle, sZellwert);
			}

		public override float GetPreferredHeight()
			{
			if (Tabelle==null)
				return 1;

			LTTypeEditor teNative=GetTypeEditor();
			if (teNative!=null)
				{
				// Cells painted by an editor use the base one-line height.
				return base.GetPreferredHeight();
				}

			object oWert=GetZellwert();
			if (!(oWert is IConvertible))
				return 0;

			string sZellwert=GetFormattedZellwert();
			return GetPreferredHeight(Tabelle, sZellwert);
			}

		protected override object GetInstanceForTypeDescriptorContext()
			{
			return Component;
			}

		#region ITypeDescriptorContextDisplayStyle
		Font ITypeDescriptorContextDisplayStyle.Font
			{
			get
				{
				if (Tabelle!=null && ((WindowlessComponent)Tabelle).Fill!=null)
					{
					// The table font size is mapped to pixels through the paint transform and
					// multiplied by 8 to match the enlarged rectangle. For example, size 10 mapped
					// to 12 pixels gives a 96-pixel font.
					float fSizePixels=mxCurrentPaint.TransformSize(Tabelle.Font.Size);

					return new Font(Tabelle.Font.FontFamily, fSizePixels*s_scaleTypeEditorOutput, Tabelle.Font.Style, GraphicsUnit.Pixel);
					}

				// A table without a fill gets the system's small caption font.
				return SystemFonts.SmallCaptionFont;
				}
			}

		Color ITypeDescriptorContextDisplayStyle.ForeColor
			{
			get
				{
				if (Tabelle!=null && Tabelle.TextBrush!=null)
					return Tabelle.TextBrush.GetRepresentativeColor();

				return Color.Black;
				}
			}

		Color ITypeDescriptorContextDisplayStyle.BackColor
			{
			get
				{
				if (Tabelle!=null && ((WindowlessComponent)Tabelle).Fill!=null)
					{
					// Alpha is forced to 255 so that editors get an opaque background.
					Color c=Color.FromArgb(255, ((WindowlessComponent)Tabelle).Fill.GetRepresentativeColor());
					return c;
					}

				return Color.White;
				}
			}

		StringAlignment ITypeDescriptorContextDisplayStyle.Alignment
			{
			get
				{
				return GetAlignment(GetColumnStyle());
				}
			}

		protected override object InternalGetService(Type serviceType)
			{
			if (serviceType==typeof(System.Windows.Forms.Control) && Tabelle!=null)
				{
				// A new Control is built for each request and carries the table's colors; its back
				// color is copied only when fully opaque.
				System.Windows.Forms.Control c=new System.Windows.Forms.Control();

				if (((WindowlessComponent)Tabelle).Fill!=null)
					{
					Color clr=((WindowlessComponent)Tabelle).Fill.GetRepresentativeColor();
					if (clr.A==255) c.BackColor=clr.ToGDI();
					}

				if (Tabelle.TextBrush!=null)
					{
					c.ForeColor=Tabelle.TextBrush.GetRepresentativeColor().ToGDI();
					}

				if (Tabelle.Font!=null && mxCurrentPaint!=null)
					{
					float fSizePixels=mxCurrentPaint.TransformSize(Tabelle.Font.Size);
					c.Font=new System.Drawing.Font(Tabelle.Font.FontFamily.Name, fSizePixels, (System.Drawing.FontStyle)Tabelle.Font.Style, System.Drawing.GraphicsUnit.Pixel);
					}

				return c;
				}

			if (serviceType==typeof(ITypeDescriptorContextDisplayStyle) && Tabelle!=null)
				{
				// This cell answers as its own display-style provider.
				return this;
				}

			return base.InternalGetService(serviceType);
			}
		#endregion
		}

	/// <summary>
	/// Zelle einer Tabelle, die den Spaltenüberschrift enthält
	/// </summary>
	public class TableHeaderCellElement : TableCellBasicContentElement
		{
		public TableHeaderCellElement()
			{
			}

		public override string Caption
			{
			get
				{
				// Assignments to Caption are ignored.
				return string.Format("Überschrift-Zelle {0}", HeaderText);
				}
			set
				{
				}
			}

		public override StringAlignment GetAlignment(ColumnStyle colStyle)
			{
			// Without a table, header text is centered.
			return Tabelle==null ? StringAlignment.Center : Tabelle.GetHeaderCellAlignment(colStyle, GetFontStyle(), GetPropertyDescriptor());
			}

		private float TextAngle
			{
			get
				{
				if (Tabelle!=null) return Tabelle.HeaderAngle;
				return 0;
				}
			}

		/// <summary>
		/// Enthält den Anzeigenamen der Spaltenbeschreibung
		/// </summary>
		public string HeaderText
			{
			get
				{
				return PropertyDescriptor!=null ? PropertyDescriptor.DisplayName.PilcrowToNewline() : string.Empty;
				}
			}

		protected override void internalDrawContent(PaintArgs e)
			{
			TableElement t=Tabelle;
			if (t==null) return;

			// Ist die Zelle sichtbar?
			if (!IsCellVisible(e)) return;

			if (HeaderText==null) return;

			// Header text turns by the table's header angle.
			DrawString(e, HeaderText, TextAngle);
			}

		protected override void internalDrawFill(PaintArgs e)
			{
			SetBackground(Tabelle==null ? null : Tabelle.ColumnHeaderBrush);

			base.internalDrawFill(e);
			}

		public override float GetPreferredWidth()
			{
			if (TextAngle==0)
				return GetPreferredWidth(Tabelle, HeaderText);

			double fAngle=TextAngle*Math.PI/180.0;
			// The width of the rotated text's bounding box is width·cos + height·sin, and the
			// result is at least the base preferred height. Example: at 45°, 60x20 text gives 42.4
			// + 14.1 = 56.6.
			double fWidth=GetPreferredWidth(Tabelle, HeaderText)*Math.Cos(Math.Abs(fAngle));
			double fHeight=GetPreferredHeight(Tabelle, HeaderText)*Math.Sin(Math.Abs(fAngle));

			return Math.Max((float)(fWidth+fHeight), base.GetPreferredHeight());
			}

		public override float GetPreferredHeight()
			{
			if (TextAngle==0)
				{
				// Unrotated headers are measured only when they contain line breaks; single-line
				// headers use the base one-line height.
				return HeaderText!=null && HeaderText.Contains("\n") ? GetPreferredHeight(Tabelle, HeaderText) : base.GetPreferredHeight();
				}

			double fAngle=TextAngle*Math.PI/180.0;
			// Example: at 90°, 60x20 text gives a height of about 60, because the cosine term
			// vanishes.
			double fWidth=GetPreferredWidth(Tabelle, HeaderText)*Math.Sin(Math.Abs(fAngle));
			double fHeight=GetPreferredHeight(Tabelle, HeaderText)*Math.Cos(Math.Abs(fAngle));

			return (float)Math.Max(fWidth+fHeight, base.GetPreferredHeight());
			}

		protected override TableElement.FontStyles GetFontStyle()
			{
			// Selects the header font style, which the table uses to choose the font and the
			// brush.
			return TableElement.FontStyles.Ueberschrift;
			}
		}
	}
