/*
 * Holds an offscreen bitmap together with the key it was rendered for: filename, tida, output size
 * and line style hash. Equals and GetHashCode use all four. BeginCreateBitmap returns a graphics
 * whose device coordinates land inside the bitmap. The caller draws on it, then EndCreateBitmap
 * releases it and can copy the bitmap to the target. DrawBitmap repeats that copy later, and
 * Dispose frees the bitmap so IsCreated turns false.
 */
using System;
using System.Diagnostics;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage.Internal
{
	[DebuggerDisplay("IsCreated={IsCreated()}, filename={filename}, outputSize={outputSize}, " +
	                 "tida={tida}, Type={GetType()}")]
	internal class _ReplacementBitmap : IDisposable
	{
		public bool IsCreated
		{
			get
			{
				return replacementBitmap != null;
			}
		}

		public string filename;
		public TransparentImageDrawAttributesSrc tida; // weil tida dem eigentlichen bild die größe vorgeben kann! (size) und brush
		public Size outputSize;
		public int lineStyleHash;
		public IBitmap replacementBitmap;
		private IGraphics m_tmpGraphics;

		public override bool Equals(object obj)
		{
			_ReplacementBitmap x = (_ReplacementBitmap)obj;
			if (!filename.Equals(x.filename)) return false;

			// object.Equals allows either tida to be null.
			if (!object.Equals(tida, x.tida)) return false;
			if (outputSize != x.outputSize) return false;
			if (lineStyleHash != x.lineStyleHash) return false;
			return true;
		}

		public override int GetHashCode()
		{
			int erg = 0;
			if (filename != null) erg ^= filename.GetHashCode();
			if (tida != null) erg ^= tida.GetHashCode();
			erg ^= outputSize.Width.GetHashCode();
			erg ^= outputSize.Height.GetHashCode();
			erg ^= lineStyleHash;
			return erg;
		}

		public void Dispose()
		{
			if (replacementBitmap != null) replacementBitmap.Dispose();
			replacementBitmap = null;
		}

		public IGraphics BeginCreateBitmap(IGraphics grfx, Rectangle rtPixOutput)
		{
			// The bitmap takes the output rectangle's size and the target's DPI. It is cleared to
			// transparent so unpainted pixels leave the target untouched.
			replacementBitmap = grfx.DrawingFactory.CreateBitmap(rtPixOutput.Width, rtPixOutput.Height, grfx);
			replacementBitmap.SetResolution(grfx.DpiX, grfx.DpiY);
			m_tmpGraphics = grfx.DrawingFactory.CreateGraphics(replacementBitmap);
			m_tmpGraphics.Clear(Color.Transparent);
			m_tmpGraphics.CopySettingsFrom(grfx);
			m_tmpGraphics.ResetClip();
			// The clip is reset, then a translation by minus the rectangle's location is appended.
			// With the rectangle at (100,50), device point (120,60) lands at (20,10).
			m_tmpGraphics.TranslateTransform(-rtPixOutput.Left, -rtPixOutput.Top, MatrixOrder.Append);
			return m_tmpGraphics;
		}

		/// <summary>
		/// This requires a prior BeginCreateBitmap, because it disposes the graphics that call
		/// created.
		/// </summary>
		public void EndCreateBitmap(IGraphics grfx, Rectangle rtPixOutput, bool drawImage)
		{
			m_tmpGraphics.Dispose();
			m_tmpGraphics = null;

			if (drawImage)
			{
				DrawBitmap(grfx, rtPixOutput);
			}
		}

		public void DrawBitmap(IGraphics grfx, Rectangle rtPixOutput)
		{
			if (replacementBitmap == null) return;
			Matrix mx = grfx.Transform;
			// The bitmap is drawn at its pixel location with an identity transform and
			// nearest-neighbour sampling, so pixels copy one to one. Both the transform and the
			// interpolation mode are restored afterwards.
			grfx.ResetTransform();
			InterpolationMode im = grfx.InterpolationMode;
			grfx.InterpolationMode = InterpolationMode.NearestNeighbor;
			grfx.DrawImage(replacementBitmap, rtPixOutput.Location);
			grfx.InterpolationMode = im;
			grfx.Transform = mx;
		}
	}
}
