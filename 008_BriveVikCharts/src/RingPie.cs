/*
 * Draws a ring by painting an ordinary pie through SimplePie.PaintChart while a clip region
 * excludes an inner ellipse, then outlining that ellipse with the border pen. PaintChart builds
 * the clip region and stores it in m_rgnClip before calling the base. BeforeDrawPie applies that
 * region after saving the old clip in m_gsOld, and AfterDrawPie restores it. RingWithPercent is
 * the share of the radius that the ring covers.
 */
using MathEx = System.MathEx;
using BriveVik.Charts.Internal;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Charts
{
	[DefaultResourceClass(typeof (Charts))]
	public class RingPie : SimplePie
	{
		static RingPie()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (RingPie));
			TypeIconProviders.Register(typeof(RingPie), args => GetTypeIcon(args));
		}

		/// <summary>
		/// Provides the icon for this type.
		/// </summary>
		/// <param name="args"></param>
		/// <returns></returns>
		public static IImage GetTypeIcon(IconProviderArgs args)
		{
			return ResourceLoader.LoadBitmap("Resources/Ring.gif", typeof (RingPie), args.DrawingFactory);
		}

		/// <summary>
		/// Returns the Property for the Caption to be displayed in the GUI
		/// </summary>
		public static string Caption
		{
			get { return Charts.Ringdiagramme; }
		}

		private float m_RingWidthPercent = 33.0f;

		/// <summary>
		/// Gets or sets the width of the Pie. 
		/// Param range: 0..50
		/// </summary>
		[LTPropertyRes("GroesseDesRingsInProzDesGesCharts")]
		public float RingWithPercent
		{
			get { return this.m_RingWidthPercent; }
			set
			{
				if (this.m_RingWidthPercent == value) return;
				this.RaisePropertyChangingEvent("RingWithPercent");
				this.m_RingWidthPercent = value;
				this.RaisePropertyChangedEvent("RingWithPercent");
			}
		}

		/// <summary>
		/// Labels sit in the middle of the ring: at 33 percent the ring covers the outer 0.33 of
		/// the radius, so its middle lies at 1 - 33/200 = 0.835.
		/// </summary>
		protected override float GetLabelOriginPercentDistance(int nChartPart, float fSegmentAngleWidth, float fSegmentMidAngle)
		{
			return 1.0f - (this.m_RingWidthPercent/200f);
		}

		protected override void AfterDrawPie(IGraphics g)
		{
			GraphicsStateHelper.RestoreClip(g, this.m_gsOld);
			this.m_gsOld = null;
		}

		private IGraphicsStateEx m_gsOld;

		private IRegion m_rgnClip; 

		/// <summary>
		/// Saves the current clip into m_gsOld before applying the ring clip prepared in
		/// PaintChart; AfterDrawPie restores it and clears m_gsOld.
		/// </summary>
		protected override void BeforeDrawPie(IGraphics g)
		{
			this.m_gsOld = GraphicsStateHelper.SaveClip(g);
			g.Clip = this.m_rgnClip;
		}

		/// <summary>
		/// Paints the actual Chart
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptCenter"></param>
		/// <param name="data"></param>
		/// <param name="paintArgs"></param>
		/// <returns></returns>
		protected override RectangleF PaintChart(
			IGraphics g, PointF ptCenter, double?[] data, 
			PaintChartDrawArgs paintArgs)
		{
			if (CheckAllNull(data)) return RectangleF.Empty;
			float size = GetChartSize(data);
			if (!MathEx.IsFinite(size))
				return RectangleF.Empty;
			// A zero size draws the placeholder pie; a null graphics returns the square bounds
			// without drawing, for measuring.
			if (size == 0)
			{
				return Paint0Pie(g, ptCenter);
			}
			RectangleF rectBounds = new RectangleF(ptCenter.X - size/2,
				ptCenter.Y - size/2, size, size);
			if (g == null) return rectBounds;

			Pen pen = GetRealPen(this.BorderPen, paintArgs);

			// Ring thickness per side: for size 100 and 33 percent it is 16.5, leaving an inner
			// circle 67 wide.
			float ringSizeDec = size*this.m_RingWidthPercent/200.0f;

			// now assign region to subtract from rendering
			IGraphicsPath path = g.DrawingFactory.CreateGraphicsPath();
			path.AddEllipse(rectBounds.Left + ringSizeDec, rectBounds.Top + ringSizeDec,
				rectBounds.Height - 2*ringSizeDec, rectBounds.Width - 2*ringSizeDec);
			// The region starts from the current clip with the inner ellipse cut out, so the base
			// pie leaves the centre empty.
			this.m_rgnClip = g.Clip;
			this.m_rgnClip.Exclude(path);

			var result = base.PaintChart(g, ptCenter, data, paintArgs);

			// The inner edge is outlined after the base pie, then the path is disposed.
			g.DrawPath(pen, path);
			path.Dispose();
			return result;
		}

	}
}
