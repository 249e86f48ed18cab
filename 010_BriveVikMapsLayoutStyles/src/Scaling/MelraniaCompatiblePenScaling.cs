using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Layout.Styles.Scaling
{
	/// <summary>
	/// Methoden zum skalieren der Liniendikken bei einer Änderung des Kartenmaßstabs
	/// 
	/// Die hier angewendeten Verfahren sind bewusst möglichst kompatibel an das alte MELRANIA62 gehalten,
	/// da ich nicht exakt weiß, in wie weit das händisch geprüft wurde.
	/// </summary>
	public static class MelraniaCompatiblePenScaling
	{
		#region Minimum Line Width Changes
		/// <summary>
		/// 1/2 
		/// </summary>
		private const float s_fLineZoomExponent = 0.5f;

		/// <summary>
		/// 1
		/// </summary>
		private const float s_fLineZoomFaktor = 1f;
		#endregion

		#region Private Methods - MELRANIA compatible page to device transform

		/// <summary>
		/// Measures how many device units one page unit covers along X, by transforming two points
		/// 10 units apart and dividing their distance by 10.
		/// </summary>
		private static float GetPageToDeviceTransform(IGraphics graphics)
		{
			PointF[] points = { new PointF(0.0f, 0.0f), new PointF(10.0f, 10.0f) };
			graphics.TransformPoints(CoordinateSpace.Device, CoordinateSpace.Page, points);
			return (points[1].X - points[0].X) / 10.0f;
		}
		#endregion

		#region Scaling

		/// <summary>
		/// Combines the absolute X scale of the world transform with the page-to-device factor, so
		/// the width is judged in device pixels at g.DpiY.
		/// </summary>
		public static float Scale(IGraphics g, float f)
		{
			// keine Ahnung warum, aber das entspricht viel eher dem MELRANIA62 Algo...
			float fPageToDeviceTransform = GetPageToDeviceTransform(g);

			return Scale(Math.Abs(g.Transform.Elements[0]) * fPageToDeviceTransform, g.DpiY, f);
		}

		/// <summary>
		/// Width in mm on the map to width in mm as drawn: the square root caps thick lines, and
		/// Min keeps widths up to 1 mm unchanged. Example: 4 mm gives 2 mm, 0.25 mm stays 0.25 mm.
		/// </summary>
		public static float ScaleMelraniaLikeCore(float fMm)
		{
			// Die Sache scheint bei MELRANIA recht kompliziert, wir vereinfachen das wie folgt:
			double fScreenMm = Math.Pow((double)fMm, (double)s_fLineZoomExponent) * s_fLineZoomFaktor;
			return (float)Math.Min(fMm, fScreenMm);
		}

		/// <summary>
		/// Cache from mm width to scaled mm width, shared across threads and guarded by locking on
		/// the dictionary itself.
		/// </summary>
		private static Dictionary<float, float> s_berechneteSkals = new Dictionary<float, float>();

		/// <summary>
		/// Converts f to mm, applies ScaleMelraniaLikeCore, and converts back. Example: transform
		/// 1, dpi 96, f 4 px gives 1.058 mm, then 1.029 mm, then about 3.89 px.
		/// </summary>
		public static float Scale(float fScaleTransform, float dpi, float f)
		{
			// A zero width must stay zero. It also skips the division by fScaleTransform at the
			// end.
			if (f == 0) // hardcoded exceptional case!
				return 0f;

			f *= fScaleTransform;

			float fScaleMeasurInch = f / (dpi);

			// in Millimeter
			float skal = fScaleMeasurInch * 25.4f;

			// Strichstärken von MELRANIA plotbarer Skal angleichen 
			float fStrichstaerkeMm;
			// The lookup and the insert happen under one lock, so two threads cannot interleave on
			// the dictionary.
			lock (s_berechneteSkals)
			{
				if (!s_berechneteSkals.TryGetValue(skal, out fStrichstaerkeMm))
				{
					fStrichstaerkeMm = ScaleMelraniaLikeCore(skal);
					// um einen Speicherüberlauf zu verhindern, wird hier auf einfache Art aufgeräumt...
					if (s_berechneteSkals.Count > 50)
						s_berechneteSkals.Clear();
					s_berechneteSkals[skal] = fStrichstaerkeMm;
				}
			}

			// skalierung wieder auf pixel zurückrechnen
			fScaleMeasurInch = fStrichstaerkeMm / 25.4f;
			f = fScaleMeasurInch * dpi;
			// Divides out the transform again, because the pen width is later multiplied by the
			// same transform when drawing.
			f /= fScaleTransform;

			return f;
		}
		#endregion

		#region ScalePen

		/// <summary>
		/// Ändert p
		/// </summary>
		public static void ScalePen(IGraphics g, Pen p)
		{
			// Changes the width of the pen passed in, so the caller's pen is altered.
			p.Width = Scale(g, p.Width);
		}

		public static void ScalePen(float fScaleTransform, float dpi, Pen p)
		{
			p.Width = Scale(fScaleTransform, dpi, p.Width);
		}

		/// <summary>
		/// Gibt eine Kopie der Pen mit skalierter Breite wieder
		/// </summary>
		public static Pen ScalePenCp(IGraphics g, Pen p)
		{
			// Works on a clone, so the caller's pen keeps its width. The caller owns the returned
			// pen.
			Pen ret = (Pen)p.Clone();
			ScalePen(g, ret);
			return ret;
		}

		public static Pen ScalePenCp(float fScaleTransform, float dpi, Pen p)
		{
			Pen ret = (Pen)p.Clone();
			ScalePen(fScaleTransform, dpi, ret);
			return ret;
		}
		#endregion
	}
}
