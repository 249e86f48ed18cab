/*
 * Draws a legend sample for a line style or an area style, and orders legend entries by the
 * style's hash code. Draw saves the graphics state and then draws one of two samples: a horizontal
 * line for a linear style, or an ellipse polygon from GetElliptic for an areal style. The state is
 * restored afterwards even when drawing throws, and the exception itself is discarded.
 */
using System;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Layout.Styles.LegendEntries
{
	public class StyleBasedLegendEntry : IGeographicLegendEntry, IComparable
	{
		private Styles.IStyle m_style;
		private string m_description;

		public StyleBasedLegendEntry(IStyle style, string description)
		{
			m_style = style;
			m_description = description;
		}

		/// <summary>
		/// Only these two kinds of style get a sample in Draw; any other style draws nothing.
		/// </summary>
		public static bool IsStyleSupported(IStyle style)
			=> style is Styles.ILinearStyle || style is Styles.IArealStyle;

		#region IGeographicLegendEntry Members

		public object ID => m_style.GetHashCode();

		public string Text
		{
			get { return m_description; }
		}

		/// <summary>
		/// Takes 20 points at 18° steps around the ellipse inscribed in frt and repeats the first
		/// one as the 21st to close the ring. Example: frt (0,0,10,4) has center (5,2), so point 0
		/// is (10,2) and point 5, at 90°, is (5,4).
		/// </summary>
		public static PointF[] GetElliptic(RectangleF frt)
		{
			PointF[] poly = new PointF[21];
			PointF center = frt.GetCenter();
			for (int i = 0; i < 20; i++)
			{
				double alpha = 2.0 * Math.PI * i / 20.0;
				float x = center.X + (float)(frt.Width / 2f * Math.Cos(alpha));
				float y = center.Y + (float)(frt.Height / 2f * Math.Sin(alpha));
				poly[i] = new PointF(x, y);
			}
			poly[20] = poly[0];
			return poly;
		}

		public void Draw(DrawArgs drawArgs, RectangleF frt, float fScale)
        {
			GraphicsState gstate = drawArgs.Graphics.Save();
			try
			{
				if (m_style == null)
					return;

				// The sample spans the middle three fifths of frt. Example: frt (0,0,100,50) gives
				// a line from x 20 to x 80 at y 25, or an ellipse in (20,10,60,30).
				float yPos = (float)(frt.Top + frt.Height / 2);
				float left = (float)(frt.Left + frt.Width / 5);
				float right = (float)(frt.Left + frt.Width * 4 / 5);

				if (m_style is ILinearStyle)
				{
					((ILinearStyle)m_style).DrawLine(drawArgs.Graphics, drawArgs.StylingContext, new PointF(left, yPos), new PointF(right, yPos));
				}
				else if (m_style is IArealStyle)
				{
					float top = (float)(frt.Top + frt.Height / 5);
					float bottom = (float)(frt.Top + frt.Height * 4 / 5);
					PointF[] poly = GetElliptic(new RectangleF(left, top, right - left, bottom - top));
					((IArealStyle)m_style).DrawPolygon(drawArgs.Graphics, drawArgs.StylingContext, poly);
				}
            }
			catch
			{
			}
			finally
			{
				// restore old graphics state
				drawArgs.Graphics.Restore(gstate);
			}
        }
		#endregion

		#region IComparable Members

		/// <summary>
		/// Throws unless obj is another StyleBasedLegendEntry. Two different styles with equal hash
		/// codes compare as 0.
		/// </summary>
		public int CompareTo(object obj)
		{
			StyleBasedLegendEntry entr = obj as StyleBasedLegendEntry;
			if (entr == null)
				throw new Exception("Fehler bei CompareTo: obj muss ShpBorderLegendEntry sein.");

			return m_style.GetHashCode().CompareTo(entr.m_style.GetHashCode());
		}
		#endregion
	}
}
