/*
 * Draws a text label centered on a point and returns its bounds, taking the font from the
 * font-list classification and the height from GetSymbolSize. Without a supplied graphics it only
 * measures, using a desktop graphics, and returns the bounds without drawing. An unrotated
 * transform is folded into the coordinates so the text is drawn in device space, and it is
 * restored afterwards. The effect type, effect width and box settings configure a shadow or halo
 * and a background box.
 */
namespace BriveVik.Maps.Analysis.Common
{
	using BriveVik.Classify;
	using BriveVik.Common.Graphics.Text;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;
	using BriveVik.Drawing.Winforms;
	using BriveVik.Maps.Analysis.Layers;

	public partial class TextuelleSymbolanalyseImplementation
	{
		protected virtual SizelessFont GetSymbolFont(IDrawObjectDataProvider dodp)
		{
			Klassifizierung fontKlassifizierung = this.GetKlassifizierungByEditedFeature(EditedFeature.FontList, EditedFeatureMatchMode.Contained);
			Werteklasse fontWklasse = fontKlassifizierung.Analyse(dodp.WertForm);
			SizelessFont font = fontWklasse.Tag as SizelessFont;

			// A class whose tag is not a SizelessFont falls back to the default instance.
			if (font == null)
			{
				font = SizelessFont.DefaultInstance;
			}
			return font;
		}
		public RectangleF DrawTextualSymbol(AnalysisPaintArgs paintArgs, PointF pt, IDrawObjectDataProvider dodp, string text, DrawObjectAspects aspects)
		{
			// Without the DrawObject flag nothing is drawn and the result is a zero-size rectangle
			// at the point.
			if ((aspects & DrawObjectAspects.DrawObject) != DrawObjectAspects.DrawObject)
			{
				return new RectangleF(pt, SizeF.Empty);
			}
			float height = GetSymbolSize(dodp);
			// A zero or negative size yields RectangleF.Empty.
			if (height <= 0)
			{
				return RectangleF.Empty;
			}
			SizelessFont font = GetSymbolFont(dodp);

			Matrix tf = null;
			IGraphics graphics = paintArgs.Graphics;
			var shadowWidth = CmShadowWidth;
			if (graphics == null)
			{
				graphics = Desktop.GetGraphics();
			}
			else if (!graphics.Transform.IsRotated(0.0001f))
			{
				tf = graphics.Transform;
				graphics.ResetTransform();
				height = tf.TransformSize(height);
				shadowWidth = tf.TransformSize(shadowWidth);
				pt = pt.TransformPoint(tf);
			}
			Font drawingFont = font.CreateFont(height, GraphicsUnit.World);

			var s = graphics.MeasureString(text, drawingFont, int.MaxValue, StringFormat.GenericTypographic);
			if (paintArgs.Graphics == null)
			{
				graphics.Dispose();
			}
			// Centered on pt; e.g. a 40 by 12 measurement at (100, 50) gives the rectangle (80,
			// 44, 40, 12).
			RectangleF drawing = new RectangleF(pt.X - s.Width / 2, pt.Y - s.Height / 2, s.Width, s.Height);
			var ret = drawing;
			if (tf != null)
			{
				// Mapped through the inverse so the returned bounds are in the caller's world
				// coordinates.
				ret = ret.TransformRect(tf.Inverted());
			}
			if (paintArgs.Graphics == null)
			{
				drawingFont.Dispose();
				return ret;
			}
			Brush br = GetSymbolBrush(dodp);
			StringFormat sfmt = (StringFormat)StringFormat.GenericTypographic.Clone();
			sfmt.FormatFlags |= StringFormatFlags.NoClip;
			sfmt.LineAlignment = StringAlignment.Near;
			sfmt.Alignment = StringAlignment.Center;

			DrawStringFitRectArgs dsArgs = new DrawStringFitRectArgs();

			dsArgs.StringFormat = sfmt;
			dsArgs.Font = drawingFont;
			dsArgs.TargetRectangle = drawing;
			dsArgs.Brush = br;
			s_stcSolidBrush.Color = ShadowColor;

			bool hasBox = DrawString.IsVisible(BoxFill) || DrawString.IsVisible(m_boxPen);
			var boxInflate = 0.0f;
			if (hasBox)
			{
				// The box grows by 1.1 times the effect width; e.g. width 2 inflates it by 2.2,
				// leaving room for the shadow or halo.
				boxInflate = shadowWidth * 1.1f;
			}
			// A shadow or halo is added only when the width is nonzero; both use the shared brush
			// colored with ShadowColor just above.
			if (shadowWidth != 0 && m_textEffekt == TextEffect.Shadow)
			{
				DrawStringShadowArgs ds = new DrawStringShadowArgs();
				ds.Brush = s_stcSolidBrush;
				ds.ShadowWidth = shadowWidth;
				dsArgs.ShadowArgs = ds;
			}
			else if (shadowWidth != 0 && m_textEffekt == TextEffect.Halo)
			{
				DrawStringHaloArgs dh = new DrawStringHaloArgs();
				dh.Brush = s_stcSolidBrush;
				dh.HaloWidth = shadowWidth;
				dsArgs.HaloArgs = dh;
			}

			if (hasBox)
			{
				DrawStringBackgroundBoxArgs db = new DrawStringBackgroundBoxArgs();
				db.Brush = BoxFill;
				db.Pen = m_boxPen;
				db.Inflate = boxInflate;
				dsArgs.BackgroundBoxArgs = db;
			}
			DrawString.Draw(paintArgs.Graphics, text, dsArgs);
			drawingFont.Dispose();

			if (tf != null)
			{
				// Restores the transform reset earlier so the caller's graphics is left as it was.
				graphics.Transform = tf;
			}
			return ret;
		}
		protected override bool ShowShadowProperties
		{
			get
			{
				return false;
			}
		}
	}
}
