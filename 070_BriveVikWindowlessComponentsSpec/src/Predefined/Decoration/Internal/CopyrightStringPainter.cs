using System;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Internal
{
    using BriveVik.Common.Logging;

	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;
	using TraceHelper = BriveVik.Common.Logging.TraceHelper;

	public static class CopyrightStringPainter
	{
		/// <summary>
		/// Replaces the date placeholders with the current date: "[YYYY]" becomes e.g. "2025",
		/// "[MM]" the two-digit month, "[MMM]" and "[MMMM]" the abbreviated and full month names in
		/// the current culture.
		/// </summary>
		static string ExtractCopyrightMacros(string s)
		{
			s = s.Replace("[YYYY]", DateTime.Now.Year.ToString());
			s = s.Replace("[MM]", DateTime.Now.ToString("MM"));
			s = s.Replace("[MMM]", DateTime.Now.ToString("MMM"));
			s = s.Replace("[MMMM]", DateTime.Now.ToString("MMMM"));
			return s;
		}
		/// <summary>
		/// Text is placed at the bottom-right of bounds and wrapped or trimmed at word boundaries.
		/// An empty or null string draws nothing.
		/// </summary>
		static public void WriteCopyright(IGraphics g, string copyrightString, ParallelogramF bounds)
		{
			if (string.IsNullOrEmpty(copyrightString))
				return;

			var sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.Alignment = StringAlignment.Far;
			sf.LineAlignment = StringAlignment.Far;
			sf.Trimming = StringTrimming.Word;

			// Bounds are converted through the current transform here, before ResetTransform
			// below, so the rectangle is already in the device space the text is drawn in.
			var paraBounds = bounds.Transform(g.Transform).Bounds;

			// Font size is a tenth of an inch in device pixels divided by the page-to-device
			// scale; at 96 dpi and scale 1 that is 9.6, and the halo pen is then 9.6 × 0.4 = 3.84
			// wide.
			var em = 0.1f * g.DpiY;
			var ps = g.GetPageToDeviceScale();
			em /= ps;

			var gs = g.Save();
			g.ResetTransform();
			g.SmoothingMode = SmoothingMode.AntiAlias;

			var ri = g.GetResolutionInformation();
			// Clearing the clip lets the text draw outside whatever region the caller had clipped
			// to.
			g.ResetClip();
			Pen debugPen = null;
			IGraphicsPath gp = null;
			IGraphicsPath gp1 = null;
			try
			{
				debugPen = new Pen(Color.Black, em * 0.4f);
				debugPen.LineJoin = LineJoin.Round;
				var copyrightStringPhysical = ExtractCopyrightMacros(copyrightString);
				var copRect = paraBounds.Scale(0.99f);
				gp = g.DrawingFactory.CreateGraphicsPath();
				gp.AddString(copyrightStringPhysical, new FontFamily("Arial"), (int)FontStyle.Regular, em, copRect, sf);
				// The clone is taken before Widen so the plain glyph outlines survive for the
				// black fill, while gp becomes the widened outline used for the white halo.
				gp1 = (IGraphicsPath)((ICloneable)gp).Clone();
				gp.Widen(debugPen);
				// The white halo is filled first and the black glyphs on top; swapping the two
				// fills would cover the text with white.
				g.FillPath(Brushes.White, gp);
				g.FillPath(Brushes.Black, gp1);
			}

			catch (Exception)
			{
			}
			finally
			{
				// Any exception during drawing is swallowed above, but this still restores the
				// saved state and disposes the paths, pen and format.
				g.Restore(gs);
				(gp1 as IDisposable)?.Dispose();
				(gp as IDisposable)?.Dispose();
				debugPen?.Dispose();
				sf.Dispose();
			}
		}

		static public void WriteCopyright(PaintArgs e, string copyrightString, WindowlessComponent wc)
		{
			// Nothing is drawn if the component's effective visible area is empty.
			var effBounds = wc.GetEffectiveVisibleArea();
			if(effBounds.IsEmpty())
				return; // Copyright ist nicht sichtbar

			// When ScaledPhysicalBounds is empty it is treated as unrestricted and the rectangle
			// is left unclipped.
			var r = effBounds.Bounds;
			var visible = e.ScaledPhysicalBounds;
			if(!visible.IsEmpty)
				r.Intersect(visible);

			TraceHelper.Assert(e.Graphics.IsVisible(r.Center),"Der Bereich, wo das Copyright ausgegeben wird, sollte sichtbar sein.",false);

			// wenn Copyright WIRKLICH zu groß wird, zieht sich alles weitere hoch
			WriteCopyright(e.Graphics, copyrightString, new ParallelogramF(r));
		}

		/// <summary>
		/// Same halo technique as WriteCopyright, but in red, at double size (0.2 inch) and centred
		/// on a random point inside the component's viewport.
		/// </summary>
		static public void WriteDemostring(PaintArgs e, string demoString, WindowlessComponent wc)
		{
			var copyRect = wc.Viewport.Bounds;

			var visible = e.ScaledPhysicalBounds;
			if (!visible.IsEmpty)
				copyRect.Intersect(visible);

			// The viewport rectangle is computed before this check, but nothing is drawn for a
			// null or empty string.
			if (string.IsNullOrEmpty(demoString))
				return;


			var g = e.Graphics;
			var pg = new ParallelogramF(copyRect);

			var sf = (StringFormat)StringFormat.GenericTypographic.Clone();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;

			var paraBounds = pg.Transform(g.Transform).Bounds;

			var em = 0.2f * g.DpiY;
			var ps = g.GetPageToDeviceScale();
			em /= ps;

			var gs = g.Save();
			g.ResetTransform();
			g.SmoothingMode = SmoothingMode.AntiAlias;

			var ri = g.GetResolutionInformation();
			g.ResetClip();

			try
			{
				var debugPen = new Pen(Color.Red, em * 0.4f);
				debugPen.LineJoin = LineJoin.Round;
				var gp = g.DrawingFactory.CreateGraphicsPath();
				// Seeding from the current millisecond makes the text jump to a new spot on most
				// repaints.
				var r = new Random(DateTime.Now.Millisecond);
				// Each coordinate is the rectangle's left or top edge plus a random fraction of
				// its width or height, so the point always lies inside paraBounds.
				var p = new PointF(paraBounds.Left + (float)r.NextDouble() * paraBounds.Width, paraBounds.Top + (float)r.NextDouble() * paraBounds.Height);
				gp.AddString(demoString, new FontFamily("Arial"), (int)FontStyle.Regular, em, p, sf);
				var gp1 = (IGraphicsPath)((ICloneable)gp).Clone();
				gp.Widen(debugPen);
				g.FillPath(Brushes.White, gp);
				g.FillPath(Brushes.Red, gp1);
			}
			catch (Exception)
			{
			}
			finally
			{
				g.Restore(gs);
			}
		}
	}
}
