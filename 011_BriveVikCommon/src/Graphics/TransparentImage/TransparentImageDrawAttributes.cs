/*
 * Supplies the parameter object for drawing a TransparentImage at one or several midpoints and the
 * builder of ImageAttributes that realize each ColorizeMode. It also adds an extension that draws
 * an image with any brush. DrawImages creates a TransparentImageDrawAttributesSrc for each
 * colorized draw and passes it to the colorized and bitmap caches, which is why that class defines
 * equality on color and mode. TryDrawImageWithBrush sends solid brushes and images without a
 * vector form to DrawImages, and paints hard-coded vector images directly with the prepared brush.
 */
using System;
using BriveVik.Common.Graphics.TransparentImage.HardcodedImages;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Common.Graphics.TransparentImage
{
	public class TransparentImageDrawArgs
	{
		/// <summary>
		/// AdaptOutputRatio starts as true, so DrawImagesHardcoded fits the size to the image's
		/// ratio unless a caller turns it off.
		/// </summary>
		public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, System.Collections.Generic.IEnumerable<PointF> outputMidpoints, Color color, bool shouldConvertToBitmaps)
		{
			this.Graphics   = g;
			this.OutputSize = outputSize;
			this.OutputMidpoints   = outputMidpoints;
			this.Color      = color;
			this.ShouldConvertToBitmaps = shouldConvertToBitmaps;
			this.AdaptOutputRatio = true;
		}

		/// <summary>
		/// Wraps a single midpoint in a one-element array, so every draw path can iterate
		/// OutputMidpoints.
		/// </summary>
		public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, PointF outputMidpoint, Color color, bool shouldConvertToBitmaps) :
			this(g, outputSize, new[] { outputMidpoint}, color, shouldConvertToBitmaps)
		{
		}

		public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, PointF outputMidpoint, Color color) :
			this(g, outputSize, outputMidpoint, color, false)
		{
		}

		public IGraphics Graphics
		{
			get;
			set;
		}

		public SizeF OutputSize
		{
			get;
			set;
		}

		public System.Collections.Generic.IEnumerable<PointF> OutputMidpoints
		{
			get;
			set;
		}

		public Color Color
		{
			get;
			set;
		}

		public bool ShouldConvertToBitmaps
		{ 
			get;
			set;
		}

		public bool AdaptOutputRatio
		{ 
			get;
			set;
		}

		/// <summary>
		/// Requests bitmap conversion only for FastDiscreteArea output; without Graphics the
		/// current setting stays.
		/// </summary>
		public void AutoCalcShouldConvertToBitmaps()
		{
			if (this.Graphics == null)
				return;
			GraphicsTechnology gt = this.Graphics.GetTechnology();
			this.ShouldConvertToBitmaps = (gt == GraphicsTechnology.FastDiscreteArea);
		}
	}

	public class TransparentImageDrawAttributesSrc : IDisposable
	{
		public Color color;
		public Color colorTransparent;
		public ColorizeMode colMode;
		public ImageAttributes ia;

		public TransparentImageDrawAttributesSrc(Color color, ColorizeMode colMode, Color colorTransparent)
		{
			this.color = color;
			this.colMode = colMode;
			this.colorTransparent = colorTransparent;
		}

		/// <summary>
		/// Built on first access and kept in ia until Dispose, so later changes to color or mode do
		/// not affect attributes already built; NoColorize yields attributes without any
		/// adjustment.
		/// </summary>
		public ImageAttributes ImageAttributes
		{
			get
			{
				if(ia != null)
					return ia;

				ia = new ImageAttributes();

				if(this.colMode != ColorizeMode.NoColorize)
				{			// Gefaerbte Zeichnung

					// Remaps only the key color to the drawing color and leaves every other color
					// as it is.
					if(colMode ==ColorizeMode.ReplaceOne)	// Nur an bestimmten Stellen färben
					{
						ColorMap[] remap = new ColorMap[1];
						remap[0] = new ColorMap();
						remap[0].OldColor = colorTransparent;
						remap[0].NewColor = color;
						ia.SetRemapTable(remap);
					}
					else if(colMode ==ColorizeMode.ColorizeAll)				// Alle Farben dunkler machen
					{
						// Blends each channel 60 % original with 40 % target through the
						// translation row. Example: target red (255,0,0) turns a white pixel into
						// (1.0, 0.6, 0.6) and a black one into (0.4, 0, 0).
						ColorMatrix cm	= new ColorMatrix();
						cm.Matrix00		= 0.6f;
						cm.Matrix11		= 0.6f;
						cm.Matrix22		= 0.6f;
						cm.Matrix33		= 1;
						cm.Matrix44		= 1;
						cm.Matrix40		= (float)(color.R)/255.0f*0.4f;
						cm.Matrix41		= (float)(color.G)/255.0f*0.4f;
						cm.Matrix42		= (float)(color.B)/255.0f*0.4f;
						ia.SetColorMatrix(cm , ColorMatrixFlag.Default , ColorAdjustType.Default);
					}
					else if(colMode ==ColorizeMode.ColorizeArea)				// Alle Farben durch die Füllfarbe ersetzen
					{
						// Zeroes the source channels so that every pixel takes the target RGB, and
						// scales its alpha by the target alpha; a target with A = 128 roughly
						// halves each pixel's opacity.
						ColorMatrix cm	= new ColorMatrix();
						cm.Matrix00		= 0;
						cm.Matrix11		= 0;
						cm.Matrix22		= 0;
						cm.Matrix33		= (float)color.A/255.0f;
						cm.Matrix44		= 1;
						cm.Matrix40		= (float)(color.R)/255.0f;
						cm.Matrix41		= (float)(color.G)/255.0f;
						cm.Matrix42		= (float)(color.B)/255.0f;
						cm.Matrix43		= 0f;
						ia.SetColorMatrix(cm , ColorMatrixFlag.Default , ColorAdjustType.Default);
					}

				}
				return ia;
			}
		}
		/// <summary>
		/// Equality and hash use color and mode only, not the key color.
		/// </summary>
		public override bool Equals(object obj)
		{
			TransparentImageDrawAttributesSrc tr = (TransparentImageDrawAttributesSrc)obj;
			return this.color==tr.color &&	this.colMode==tr.colMode;
		}
		public override int GetHashCode()
		{
			return this.color.GetHashCode()^ this.colMode.GetHashCode();
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the cached attributes; a later ImageAttributes access builds new ones.
		/// </summary>
		public void Dispose()
		{
			if(this.ia != null)
			{
				((CachedObject)this.ia).Dispose();
				this.ia = null;
			}
		}

		#endregion
	}

	/// <summary>
	/// Hilfsroutinen, die die Logik für TransparentImage zentralisieren
	/// </summary>
	public static class TransparentImageHelper
	{
		/// <summary>
		/// Returns the rectangle centered on pt with the requested size, even when nothing is drawn
		/// because the image, graphics or brush is null.
		/// </summary>
		public static RectangleF TryDrawImageWithBrush(this TransparentImage ti, IGraphics g, SizeF size, PointF pt, Brush br)
		{
			RectangleF r = RectangleOps.GetCenteredRect(pt, size);

			if (ti == null || g == null || br == null)
				return r;


			SolidBrush brushSolid = br as SolidBrush;
			IHardcodedGraphicsOutput hgo = ti.GetAsHardcodedGraphicsOutput();

			// Solid brushes, and images without a hard-coded form, go through DrawImages with one
			// representative color of the brush.
			if (brushSolid != null || hgo == null)
			{
				return ti.DrawImages(new TransparentImageDrawArgs(g, size, pt,
				                                                 CommonBrush.GetRepresentativeColor(br), false));
			}

			// Fits size inside the requested box using hgo.Ratio (width over height). Example: 100
			// x 100 with Ratio 2 gives 100/2 = 50 < 100, so the size becomes 100 x 50.
			if (size.Width / hgo.Ratio < size.Height)
				size.Height = size.Width / hgo.Ratio;
			else
				size.Width = size.Height * hgo.Ratio;

			// The brush is prepared for the full rectangle r before the hard-coded shape is drawn
			// with it; the scope is disposed afterwards.
			using (PrepareBrushInplaceScope brushscope = new PrepareBrushInplaceScope(br))
			{				
				brushscope.PrepareForDrawing(g, r);
				hgo.Draw(g, size, pt, brushscope.Brush, null);
			}

			return r;
		}
	}
}
