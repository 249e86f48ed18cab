/*
 * Plays decoded metafile records onto an IGraphics, turning each callback into a draw, fill,
 * transform, clip or state call. OnBegin must come first: it saves the graphics state and prepends
 * a mapping from the content rectangle to the destination points, and the resulting transform
 * becomes the base for every record transform. Record transforms are kept in
 * _currentExternalTransform and reapplied on top of that base; after a state restore or a
 * container end they are recomputed from the graphics. Pens and solid brushes are recoloured in
 * place through the image attributes' remap table before drawing, and OnEnd restores the state
 * saved by OnBegin.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.MetafileSupport
{
	internal class DefaultEmfDecoderCallback : IEmfDecoderCallback
	{
		public DefaultEmfDecoderCallback(IGraphics g, DrawImageArgsF drawImageArgsF)
		{
			if (g == null)
			{
				throw new ArgumentNullException(nameof(g));
			}
			if (drawImageArgsF == null)
			{
				throw new ArgumentNullException(nameof(drawImageArgsF));
			}

			Graphics = g;
			DrawImageArgs = drawImageArgsF;
		}

		public IGraphics Graphics { get; private set; }
		public DrawImageArgsF DrawImageArgs { get; private set; }

		/// <summary>
		/// Saved states keyed by the record's save index; the dictionary is created on the first
		/// save, and saving again under the same index replaces the earlier state.
		/// </summary>
		private Dictionary<int, GraphicsState> graphicsStates;
		/// <summary>
		/// Containers keyed by stack index, kept in the same way as the saved states.
		/// </summary>
		private Dictionary<int, GraphicsContainer> graphicsContainers;

		/// <summary>
		/// Graphics transform right after OnBegin; metafile transforms are expressed relative to
		/// it.
		/// </summary>
		public Matrix IdentityTransform { get; private set; }
		public Matrix IdentityTransformInverted { get; private set; }

		public bool UseGdiCompatibility { get; set; }

		#region private methods
		#region OnXXX

		/// <summary>
		/// Transform set by the metafile's own records; the graphics transform is this matrix
		/// prepended to IdentityTransform.
		/// </summary>
		private Matrix _currentExternalTransform = Matrix.Identity;

		private GraphicsState SavedState { get; set; }

		private void AdaptBrush(Brush b)
		{
			if (b == null)
			{
				return;
			}

			if (DrawImageArgs?.ImageAttributes != null)
			{
				ColorMap[] remapTable = DrawImageArgs.ImageAttributes.GetRemapTable();
				// Entries are checked in order against the current color, so with entries A to B
				// and then B to C, a solid brush of A ends as C. Only a SolidBrush is recoloured,
				// and it is changed in place.
				for (int i = 0; i < remapTable.Length; ++i)
				{
					{
						// try cast to SolidBrush
						if (b is SolidBrush solidBrush)
						{
							if (solidBrush.Color.IsSameARGB(remapTable[i].OldColor))
							{
								solidBrush.Color = remapTable[i].NewColor;
							}
							continue;
						}
					}
				}
			}
		}
		private void AdaptPen(Pen p)
		{
			if (p == null)
			{
				return;
			}

			if (DrawImageArgs?.ImageAttributes != null)
			{
				ColorMap[] remapTable = DrawImageArgs.ImageAttributes.GetRemapTable();
				// Uses the same in-order matching as brushes; the caller's Pen object keeps the
				// new color and any widened width.
				for (int i = 0; i < remapTable.Length; ++i)
				{
					if (p.Color.IsSameARGB(remapTable[i].OldColor))
					{
						p.Color = remapTable[i].NewColor;
					}
				}
			}

			// Keeps thin lines visible: with a scale of 0.5, a 1-unit pen is 0.5 device
			// units wide and is widened to 2 units so it draws at 1.
			if (UseGdiCompatibility)
			{
				// Uses the square root of the absolute determinant, so rotation and mirroring do not change the scale.
				Matrix t = Graphics.Transform;
				float scale = (float)Math.Sqrt(Math.Abs(t.M11 * t.M22 - t.M12 * t.M21));

				float width = p.Width * scale;
				// Checking scale > 0 avoids a division by zero when the transform collapses the
				// plane.
				if (scale > 0 && width < 1.0f)
				{
					p.Width = 1.0f / scale;
				}
			}
		}

		private void Adapt(Pen p, Brush b)
		{
			AdaptPen(p);
			AdaptBrush(b);
		}

		#endregion
		#endregion

		#region IEmfDecoderCallback Members

		public void OnBegin(RectangleF contentRectanglePixel, RectangleF outputRectangleMm)
		{
			// Restored in OnEnd, so the caller's transform, clip and other state come back after
			// playback.
			SavedState = Graphics.Save();

			Matrix newTransformFromRecordingPageToScreen = 
				new ParallelogramF(contentRectanglePixel).GetTransformation(new ParallelogramF(DrawImageArgs.DestinationPoints));
			// Prepending makes metafile coordinates pass through the content-to-destination
			// mapping before the caller's existing transform.
			Graphics.MultiplyTransform(newTransformFromRecordingPageToScreen, MatrixOrder.Prepend);

			IdentityTransform = Graphics.Transform;
			// Null when IdentityTransform is null; otherwise it is used to pull record transforms
			// back out of the graphics transform.
			IdentityTransformInverted = IdentityTransform?.Inverted();
		}

		public void OnEnd()
		{
			if (SavedState != null)
			{
				Graphics.Restore(SavedState);
			}
		}

		public void OnNewRecord(EmfPlusRecordType recType)
		{
		}

		private void ApplyCurrentExternalTransform()
		{
			if (IdentityTransform == null)
			{
				return;
			}

			// Cloned so the base stays unchanged; the record transform is applied first, so a
			// record scale of 2 doubles units before the destination mapping.
			Matrix m = IdentityTransform.Clone();
			m.Multiply(_currentExternalTransform, MatrixOrder.Prepend);
			Graphics.Transform = m;
		}

		private void CalcCurrentExternalTransformFromGraphics()
		{
			_currentExternalTransform = Graphics.Transform.Clone();
			_currentExternalTransform.Multiply(IdentityTransformInverted, MatrixOrder.Append);
		}

		public void OnSetTransform(Matrix m)
		{
			// Cloned so later OnMultiplyTransform calls do not change the caller's matrix.
			_currentExternalTransform = m.Clone();
			ApplyCurrentExternalTransform();
		}

		public void OnMultiplyTransform(Matrix m, MatrixOrder mo)
		{
			// Changes the stored record transform in place, then rebuilds the graphics transform
			// from the base.
			_currentExternalTransform.Multiply(m, mo);
			ApplyCurrentExternalTransform();
		}

		public void OnEllipse(Pen p, Brush b, RectangleF frt)
		{
			Adapt(p, b);

			// The fill is drawn before the outline so the outline lies on top; a null pen or brush
			// skips its part.
			if (b != null)
				Graphics.FillEllipse(b, frt);

			if (p != null)
				Graphics.DrawEllipse(p, frt);
		}

		public void OnPie(Pen p, Brush b, RectangleF frt, float startAngle, float sweep)
		{
			Adapt(p, b);

			if (b != null)
				Graphics.FillPie(b, frt.X, frt.Y, frt.Width, frt.Height, startAngle, sweep);

			if (p != null)
				Graphics.DrawPie(p, frt, startAngle, sweep);
		}

		public void OnRectangle(Pen p, Brush b, RectangleF frt)
		{
			Adapt(p, b);

			if (b != null)
				Graphics.FillRectangle(b, frt);

			if (p != null)
				Graphics.DrawRectangle(p, frt);
		}

		public void OnPolyline(Pen p, PointF[] points)
		{
			Adapt(p, null);

			if (p != null)
				Graphics.DrawLines(p, points);
		}

		public void OnBezier(Pen p, PointF[] points)
		{
			Adapt(p, null);

			if (p != null)
				Graphics.DrawBeziers(p, points);
		}

		public void OnPolygon(Pen p, Brush b, PointF[] points)
		{
			Adapt(p, b);

			if (b != null)
				Graphics.FillPolygon(b, points);

			if (p != null)
				Graphics.DrawPolygon(p, points);
		}

		public void OnPath(Pen p, Brush b, IGraphicsPath path)
		{
			Adapt(p, b);

			if (b != null && path != null)
				Graphics.FillPath(b, path);

			if (p != null && path != null)
				Graphics.DrawPath(p, path);
		}

		public void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, string text)
		{
			Adapt(null, b);

			if (b != null && f != null)
				Graphics.DrawString(text, f, b, frt, sf);
		}

		private static PointF InternalGetTopLeftCharPosFromGlyphPos(PointF p, Font f)
		{
			// Moves the point up by the font size, so (10, 30) with size 12 gives (10, 18),
			// because DrawString places text by its top-left corner.
			return new PointF(p.X, p.Y - f.Size);
		}

		public void OnChars(Brush b, Font f, GlyphPosition[] glyphPositions, Matrix matrix)
		{
			if (b == null || f == null || glyphPositions == null)
			{
				return;
			}

			// Only a null or identity text matrix is handled; any other matrix throws
			// NotImplementedException.
			if (matrix != null && !matrix.IsIdentity)
			{
				throw new NotImplementedException();
			}

			for (var i = 0; i < glyphPositions.Length; ++i)
			{
				// Make the quick translation only
				// (using low-level glyph property=Glyph)
				if (glyphPositions[i].Glyph == 0)
				{
					Graphics.DrawString(
						new string(glyphPositions[i].Char, 1),
						f,
						b,
						InternalGetTopLeftCharPosFromGlyphPos(glyphPositions[i].Position, f));
				}
				else
				{
					// Glyph indices other than zero are not drawn; they throw instead.
					throw new NotImplementedException();
				}
			}
		}

		public void OnImage(IImage img, PointF[] dstPoints, RectangleF srcPoints, ImageAttributes attribs)
		{
			if (img != null && dstPoints != null)
			{
				// The attributes go straight to DrawImage; the remapping done by Adapt is not
				// applied here.
				Graphics.DrawImage(img, dstPoints, srcPoints, GraphicsUnit.Pixel, attribs);
			}
		}

		//  Support for the graphics state stack:
		//  Push/Pop analog
		public void OnSaveState(int saveIndex)
		{
			if (graphicsStates == null)
			{
				graphicsStates = new Dictionary<int, GraphicsState>();
			}

			graphicsStates[saveIndex] = Graphics.Save();
		}

		public void OnRestoreState(int saveIndex)
		{
			if (graphicsStates == null)
			{
				// A restore with no earlier save, or with an index that was never saved or is
				// already restored, throws.
				throw new InvalidOperationException("Invalid call to OnRestoreState");
			}
			if (!graphicsStates.TryGetValue(saveIndex, out GraphicsState gs))
			{
				throw new InvalidOperationException("Invalid call to OnRestoreState");
			}

			Graphics.Restore(gs);
			// Removed so the same index cannot be restored twice without a new save.
			graphicsStates.Remove(saveIndex);

			// Restoring changes Graphics.Transform, so the stored record transform is rebuilt from
			// it to keep later multiply records consistent.
			CalcCurrentExternalTransformFromGraphics();
		}

		public void OnBeginContainer(int stackIndex, RectangleF srcRect, RectangleF destRect, GraphicsUnit pageUnit)
		{
			if (graphicsContainers == null)
			{
				graphicsContainers = new Dictionary<int, GraphicsContainer>();
			}
			GraphicsContainer c;
			// Both rectangles empty means no mapping; otherwise srcRect, measured in pageUnit, is
			// mapped onto destRect.
			if (srcRect.IsEmpty && destRect.IsEmpty)
			{
				c = Graphics.BeginContainer();
			}
			else
			{
				c = Graphics.BeginContainer(destRect, srcRect, pageUnit);
			}
			graphicsContainers[stackIndex] = c;
		}

		public void OnEndContainer(int stackIndex)
		{
			if (graphicsContainers == null)
			{
				throw new InvalidOperationException("Invalid call to OnRestoreState");
			}
			if (!graphicsContainers.TryGetValue(stackIndex, out GraphicsContainer c))
			{
				throw new InvalidOperationException("Invalid call to OnRestoreState");
			}

			Graphics.EndContainer(c);
			graphicsContainers.Remove(stackIndex);

			// As after a restore, ending the container resets the transform, so the record
			// transform is recomputed.
			CalcCurrentExternalTransformFromGraphics();
		}

		public void OnSetClip(IRegion rgn, int rgnId, CombineMode cm)
		{
			// rgnId is not used; the region is combined with the current clip according to cm.
			Graphics.SetClip(rgn, cm);
		}

		public void OnComment(string s)
		{
		}

		public bool OnError(EmfPlusRecordType recType, ErrorInfo errorInfo)
		{
			return false;
		}
		#endregion
	}
}
