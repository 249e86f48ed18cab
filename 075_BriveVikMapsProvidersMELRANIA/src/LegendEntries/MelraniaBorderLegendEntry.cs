using System;
using BriveVik.BrinoVik;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.Scaling;
using BriveVik.Maps.Providers.MELRANIA.Layer;

namespace BriveVik.Maps.Providers.MELRANIA.LegendEntries
{
	/// <summary>
	/// Legend entry of one border style (Grenzdarstellung) of a border layer: its legend text and a
	/// horizontal line in its pen.
	/// </summary>
	public class MelraniaBorderLegendEntry : IGeographicLegendEntry, IComparable
	{
		private readonly MelraniaAreaBorderLayer m_layer;
		private readonly ushort m_grenzdarstellungID;

		public MelraniaBorderLegendEntry(MelraniaAreaBorderLayer layer, ushort grenzdarstellungID)
		{
			m_layer = layer;
			m_grenzdarstellungID = grenzdarstellungID;
		}

		private MGrenzdarstellung Grenzdarstellung
		{
			get { return m_layer.Template == null ? null : m_layer.Template.GetGrenzdarstellung(m_grenzdarstellungID); }
		}

		public object ID
		{
			get { return m_grenzdarstellungID; }
		}

		public string Text
		{
			get
			{
				MGrenzdarstellung gd = Grenzdarstellung;
				return gd == null ? "" : gd.Legendentext;
			}
		}

		/// <summary>
		/// Draws a horizontal line across the middle three fifths of frt, in the border style's
		/// pen scaled like the layer's own drawing.
		/// </summary>
		public void Draw(DrawArgs drawArgs, RectangleF frt, float fScale)
		{
			MGrenzdarstellung gd = Grenzdarstellung;
			if (gd == null || gd.LineStyle == null)
				return;

			IGraphics g = drawArgs.Graphics;
			float fY = frt.Top + frt.Height / 2;
			float fXA = frt.Left + frt.Width / 5;
			float fXE = frt.Left + frt.Width * 4 / 5;

			Pen pen = MelraniaCompatiblePenScaling.ScalePenCp(g, gd.LineStyle);
			g.DrawLine(pen, fXA, fY, fXE, fY);
		}

		/// <summary>
		/// Orders entries by the ID of their border style.
		/// </summary>
		public int CompareTo(object obj)
		{
			MelraniaBorderLegendEntry a = obj as MelraniaBorderLegendEntry;
			if (a == null)
				throw new ArgumentException("obj muss MelraniaBorderLegendEntry sein.");
			return m_grenzdarstellungID.CompareTo(a.m_grenzdarstellungID);
		}
	}
}
