/*
 * Picks the pen for each border of a layer: it finds the areas on the border's left and right
 * side, passes their IDs as strings to the delegate given at construction, and copies the returned
 * pen into one reused pen. The base style's ElementFilter decides whether the border is drawn.
 */
using System;

using BriveVik.Maps.Layout.Styles;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.Filtered
{
	class MelraniaAggregatedBorderPainterExStyle : MelraniaDrawFilteredBorderStyle
	{
		public MelraniaAggregatedBorderPainterExStyle(AggregatedBorderInfoDelegateEx abp)
		{
			m_abp = abp;
			this.AcceptPretest = PretestFlags.Grenzen;
		}

		public override bool Begin(MGeoEbene pEbene, MGeoTemplate pTemplate)
		{
			bool ret = base.Begin(pEbene, pTemplate);
			return ret;
		}

		public override bool PrepareFor(uint grenze, out Pen p, out Brush br)
		{
			p = null;
			br = null;
			bool binfo = false;
			// A side without an area yields NullIndex and reaches the filter and the delegate as
			// null; the border passes the filter if either side's ID is contained.
			uint gil = this.Ebene.GetGrenzInfoKeyLeft(grenze);
			string infoLeft = (gil == MGeographie.NullIndex) ? null : this.Ebene.IndexToAreaID(gil).ToString();
			if (this.ElementFilter == null || this.ElementFilter.Contains(infoLeft))
				binfo = true;

			uint gir = this.Ebene.GetGrenzInfoKeyRight(grenze);
			string infoRight = (gir == MGeographie.NullIndex) ? null : this.Ebene.IndexToAreaID(gir).ToString();
			if (this.ElementFilter == null || this.ElementFilter.Contains(infoRight))
				binfo = true;

			ushort nType = Ebene.GetGrenzInfoTyp(grenze);


			// Types above 20 return true with p still null, and the delegate is never asked.
			if (nType > 20)
			{
				return true;
			}

			Pen pNew = m_abp(infoLeft, infoRight);
			if (pNew == null)
				return false;

			// Every call hands out the same m_pen and overwrites its previous colour, width and
			// dash style.
			m_pen.Color = pNew.Color;
			m_pen.Width = pNew.Width;
			m_pen.DashStyle = pNew.DashStyle;
			p = m_pen;

			if (this.ElementFilter == null)
				return true;


			return binfo;
		}

		private AggregatedBorderInfoDelegateEx m_abp;

		private Pen m_pen = new Pen(Color.Black);
	}
}
