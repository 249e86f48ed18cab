/*
 * Fills an area with a path gradient that runs from the first color at the centre to the remaining
 * colors at the edge, or the other way round when the flow starts at the border. The constructors
 * store the colors, bounds, wrap mode and flow flags, then CreateBrush() builds a rectangle or an
 * enclosing ellipse path and passes it to CreateBrush(path), which sets up the inner
 * PathGradientBrush. GetNewBrushForPath copies these settings and rebuilds the gradient on any
 * given path, and ToGDI converts the inner brush for drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using Extensions = BriveVik.Drawing.Winforms.Extensions;

namespace BriveVik.Common.Graphics.Brushes
{
    public class RadialGradientBrush : Brush, IRegisteredBrush
    {
		private PathGradientBrush m_innerBrush;
		private RectangleF m_frtEllipse;
		private WrapMode m_wrapMode;

		private static Color[] s_defFarben = new[] {Color.Green, Color.Transparent};
		private List<Color> m_farben = new List<Color>(s_defFarben);

        /// <summary>
        /// The code tests only three bits: 256 selects a rectangle path, 1 reverses the colors and
        /// 512 sets a wider focus. Names with the same value are aliases, so Flattened and
        /// RectangularStartAtCenter also select the rectangular path.
        /// </summary>
        [Flags]
        public enum FlowDirections : short
        {
            Elliptical = 0,
            Rectangular = 256,
            StartAtCenter = 0,
            StartAtBorder = 1,
            LinearGradient = 0,
            Flattened = 256,
            FlattenedMore = 512,
            EllipticalStartAtCenter = 0,
            EllipticalStartAtBorder = 1,
            RectangularStartAtCenter = 256,
            RectangularStartAtBorder = 257,
        }

        public RadialGradientBrush(RectangleF frtEllipse, Color[] c)
            : this(frtEllipse, c, WrapMode.Clamp, 0)
        { }

        private FlowDirections m_flowDirection;
        public RadialGradientBrush(RectangleF frtEllipse, Color[] c, WrapMode wm, FlowDirections flowDirection)
            : base(false)
        {
            // At least two colors are required, because the first becomes the centre color and the
            // others the surround colors; with one color the surround array would be empty.
            if (c.Length < 2)
                throw new ArgumentException("c muss mind. 2 Farben umfassen", "c");
            m_farben.Clear();
            m_farben.AddRange(c);
            m_frtEllipse = frtEllipse;
            m_wrapMode = wm;
            m_flowDirection = flowDirection;
            CreateBrush();
        }

        public Color[] Colors
        {
            get { return m_farben.ToArray(); }
        }
        public Color CenterColor
        {
            get { return m_farben[0]; }
        }
        public WrapMode WrapMode
        {
            get { return m_wrapMode; }
        }
        public Color BorderColor
        {
            get { return m_farben[m_farben.Count - 1]; }
        }
        public RectangleF Rectangle
        {
            get { return m_frtEllipse; }
        }

        public FlowDirections FlowDirection
        {
            get { return m_flowDirection; }
        }
        

        public override object Clone()
        {
            return new RadialGradientBrush(Rectangle, Colors, WrapMode, FlowDirection);
        }

        public Brush GetNewBrushForPath(IGraphicsPath gp)
        {
			// Clone has already built a brush for the stored rectangle. That brush is disposed and
			// replaced by one shaped by gp, and Rectangle then reports the bounds of gp.
			RadialGradientBrush result =(RadialGradientBrush)this.Clone();
			if (result.m_innerBrush != null) result.m_innerBrush.Dispose();
			result.CreateBrush(gp);
			result.m_frtEllipse = gp.GetBounds();
			return result;
        }

        private bool CreateBrush()
        {
            // An empty or negative size gets a small triangle brush as a placeholder, so
            // m_innerBrush is not left null; the constructor ignores the false result.
            if (m_frtEllipse.Width <= 0 || m_frtEllipse.Height <= 0)
            {
                m_innerBrush = new PathGradientBrush(new[] { new PointF(0, 0), new PointF(0, 1), new PointF(1, 1) });
                return false;
            }
            IGraphicsPath grp = Factories.Instance.CreateGraphicsPath();
            if ((FlowDirection & FlowDirections.Rectangular) == FlowDirections.Rectangular)
            {
                grp.AddRectangle(m_frtEllipse);
            }
            else
            {
                RectangleF _inflate = m_frtEllipse;

                // Inflating each side by size·(√2−1)/2 scales the ellipse by √2 about the same
                // centre, so it passes through the rectangle's corners and the gradient covers the
                // whole rectangle. For example, a 100×50 rectangle grows by 20.7 and 10.4 per side
                // and gives a 141.4×70.7 ellipse.
                double f = Math.Sqrt(2d) - 1d;

                _inflate.Inflate((float)(m_frtEllipse.Width * f / 2d), (float)(m_frtEllipse.Height * f / 2d));
                grp.AddEllipse(_inflate);
            }
            return CreateBrush(grp);
        }

        private bool CreateBrush(IGraphicsPath gp)
        {
            List<Color> tempColors = m_farben;
            // A reversed copy keeps m_farben in its original order. With [Green, Transparent], the
            // centre becomes Transparent and the edge Green.
            if ((FlowDirection & FlowDirections.StartAtBorder) == FlowDirections.StartAtBorder)
            {
                tempColors = new List<Color>(m_farben);
                tempColors.Reverse();
            }
            PathGradientBrush pgb = new PathGradientBrush(gp);
            pgb.CenterPoint = gp.GetBounds().GetCenter();
            pgb.CenterColor = tempColors[0];
            // Every color after the first becomes a surround color, in list order.
            Color[] c = new Color[tempColors.Count - 1];
            Array.Copy(tempColors.ToArray(), 1, c, 0, c.Length);
            pgb.SurroundColors = c;
            pgb.WrapMode = m_wrapMode;
            // A rectangular path always gets a 0.5 focus, and this takes precedence over
            // FlattenedMore, whose 0.8 focus applies only to ellipses. Otherwise the focus keeps
            // its default.
            if ((FlowDirection & FlowDirections.Rectangular) == FlowDirections.Rectangular)
            {
                pgb.FocusScales = new PointF(0.5f, 0.5f);
            }
            else if ((FlowDirection & FlowDirections.FlattenedMore) == FlowDirections.FlattenedMore)
            {
                pgb.FocusScales = new PointF(.8f, .8f);
            }

            m_innerBrush = pgb;
            return true;
        }

        public override void Dispose()
        {
            if (m_innerBrush != null) m_innerBrush.Dispose();
            base.Dispose();
        }

        public BriveVik.Drawing.Brush FromGDI()
        {
            throw new NotImplementedException();
        }

        public System.Drawing.Brush ToGDI()
        {
            base.Changed();
            m_innerBrush.Changed();
            return Extensions.ToGDI(m_innerBrush, true);
        }
    }
}
