namespace BriveVik.Drawing.SpecialBrushes
{
    using System;
    using System.Collections.Generic;
    using Drawing2D;

    /// <summary>
    /// Beschreibt einen Farbverlaufspinsel im Radialstil.
    /// </summary>
    public class RadialGradientBrush : Brush
    {
        /// <summary>
        /// Rebuilt by every CreateBrush call; Dispose and InnerBrush expect it to be non-null,
        /// which the degenerate-rectangle branch of CreateBrush also ensures.
        /// </summary>
        private BriveVik.Drawing.Drawing2D.PathGradientBrush m_innerBrush;
        private RectangleF m_frtEllipse;
        private WrapMode m_wrapMode;
        private FlowDirections m_flowDirection;
        /// <summary>
        /// Starts as the green-to-transparent default, but every constructor clears it, so it holds
        /// exactly the caller's colours in the caller's order.
        /// </summary>
        private List<Color> m_farben = new List<Color>(s_defFarben);

        /// <summary>
        /// Flags Flow Directions
        /// </summary>
        [Flags]
        public enum FlowDirections : short
        {
            // Basisattribut
            /// <summary>Definiert, dass der FarbVerlauf nach außen hin geht und elliptisch ist</summary>
            Elliptical = 0,

            /// <summary>Definiert, dass der FarbVerlauf nach außen hin geht und rechteckig ist</summary>
            Rectangular = 256,

            // Richtung
            /// <summary>Der Farbverlauf startet vom Zentrum</summary>
            StartAtCenter = 0,

            /// <summary>Der Farbverlauf startet von außen</summary>
            StartAtBorder = 1,

            // Verlauf
            /// <summary>Der Farbverlauf nimmt linear zu/ab</summary>
            LinearGradient = 0,

            /// <summary>Der Farbverlauf nimmt linear zu/ab (wie LinearGradient)</summary>
            Linear = 0,

            /// <summary>Der Farbverlauf ist schnell über ganzen Gradienten verteilt und nimmt bis Ende langsam zu</summary>
            Flattened = 256,

            /// <summary>Der Farbverlauf ist schneller über ganzen Gradienten verteilt und nimmt bis Ende langsam zu</summary>
            FlattenedMore = 512,

            /// <summary>Der elliptische Farbverlauf startet vom Zentrum</summary>
            EllipticalStartAtCenter = 0,

            /// <summary>Der elliptische Farbverlauf startet von außen</summary>
            EllipticalStartAtBorder = 1,

            /// <summary>Der rechteckige Farbverlauf startet vom Zentrum</summary>
            RectangularStartAtCenter = 256,

            /// <summary>Der rechteckige Farbverlauf startet von außen</summary>
            RectangularStartAtBorder = 257
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der RadialGradientBrush Klasse.
        /// </summary>
        /// <param name="frtEllipse">Umrandung der Ellipse</param>
        /// <param name="c">Farbverlauf von innen (erste Farbe) nach außen</param>
        public RadialGradientBrush(RectangleF frtEllipse, Color[] c)
            : this (frtEllipse, c, WrapMode.Clamp, FlowDirections.EllipticalStartAtCenter)
        {
            return;
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der RadialGradientBrush Klasse.
        /// </summary>
        /// <param name="frtEllipse">Umrandung der Ellipse</param>
        /// <param name="c">Farben</param>
        /// <param name="wm">WrapMode</param>
        /// <param name="flowDirection">Richtung des Farbverlaufs</param>
        public RadialGradientBrush(RectangleF frtEllipse, Color[] c, WrapMode wm, FlowDirections flowDirection)
            : base (false)
        {
            // At least two colours are required: the first becomes the centre colour and the rest
            // become the surround colours, so one colour would leave no surround colour.
            if (c.Length < 2)
                throw new ArgumentException ("c muss mind. 2 Farben umfassen", "c");
            // Drop the defaults first so the list holds only the given colours.
            m_farben.Clear();
            m_farben.AddRange(c);
            this.m_frtEllipse = frtEllipse;
            this.m_wrapMode = wm;
            this.m_flowDirection = flowDirection;
            // Must run last because CreateBrush reads the rectangle, wrap mode, flow direction and
            // colours set above.
            CreateBrush();
        }

        /// <summary>
        /// Gets the colors that create the gradient in this <see cref="RadialGradientBrush"/>.
        /// </summary>
        /// <returns>An array of <see cref="Color"/> structures.</returns>
        public Color[] Colors => m_farben.ToArray();

        /// <summary>
        /// Zentrumfarbe
        /// </summary>
        public Color CenterColor => m_farben[0];

        /// <summary>
        /// Gibt den WrapMode der Bitmap an
        /// </summary>
        public WrapMode WrapMode => m_wrapMode;

        /// <summary>
        /// Randfarbe (letzte Farbe des Verlaufs)
        /// </summary>
        public Color BorderColor => m_farben[m_farben.Count - 1];

        /// <summary>
        /// Umrandung der Ellipse
        /// </summary>
        public RectangleF Rectangle => m_frtEllipse;

        /// <summary>
        /// Innerer PathGradientBrush
        /// </summary>
        public PathGradientBrush InnerBrush => m_innerBrush;


        /// <summary>
        /// Signals Changed on this wrapper and then on the inner path gradient brush, which is
        /// exposed separately through InnerBrush.
        /// </summary>
        public void PrepareGetInnerBrush()
        {
            this.Changed();
            m_innerBrush.Changed();
        }

        /// <summary>
        /// Defines colors that grow/shrink from inside out.
        /// </summary>
        public FlowDirections FlowDirection => m_flowDirection;

        /// <summary>
        /// Gets a <see cref="RadialGradientBrush" /> that uses the attributes of existing <see cref="RadialGradientBrush" />.
        /// </summary>
        /// <returns>
        ///     A <see cref="RadialGradientBrush" /> that is a copy of the current object.
        /// </returns>
        public override object Clone()
        {
            // Builds a new inner brush from the public values instead of sharing this one, so
            // disposing either copy leaves the other usable.
            return new RadialGradientBrush(this.Rectangle, this.Colors, this.WrapMode, this.FlowDirection);
        }

        /// <summary>
        /// Returns a clone whose gradient is built on the outline of the given path, with Rectangle
        /// set to the path bounds.
        /// </summary>
        public Brush GetNewBrushForPath(IGraphicsPath gp)
        {
            RectangleF frtSource = new RectangleF(0, 0, 100, 100);
            RectangleF frtTarget = gp.GetBounds();
            var rgb = (RadialGradientBrush)this.Clone();
            rgb.m_innerBrush.Dispose();
            // The path is used as given, so the gradient follows its outline without the ellipse
            // inflation that the rectangle-based overload applies.
            rgb.CreateBrush(gp);
            rgb.m_frtEllipse = gp.GetBounds();
            return rgb;
        }

        private bool CreateBrush()
        {
            // A zero or negative size gets a small placeholder triangle, so the inner brush is
            // never null; false tells the caller no real gradient was built.
            if (m_frtEllipse.Width <= 0 || m_frtEllipse.Height <= 0)
            {
                m_innerBrush = new PathGradientBrush(new PointF[] { new PointF(0.0f, 0.0f), new PointF(0.0f, 1.0f), new PointF(1.0f, 1.0f) });
                return false;
            }

            IGraphicsPath gp = Factories.Instance.CreateGraphicsPath();

            if ((FlowDirection & FlowDirections.Rectangular) == FlowDirections.Rectangular)
            {
                gp.AddRectangle(m_frtEllipse);
            }
            else
            {
                // Inflating each side by (sqrt(2) - 1) / 2 of the size makes the ellipse pass
                // through the rectangle corners. For example, 100 x 60 grows by about 20.7 and
                // 12.4 per side to about 141.4 x 84.9, so the whole rectangle lies inside the
                // gradient.
                RectangleF frtEllipse = m_frtEllipse;
                double dAngle45 = Math.Tan(Math.PI / 4) / Math.Sin(Math.PI / 4);
                // R1 = sqrt(2) * R0; R0 = Height / 2
                // f = R1 - R0 = sqrt(2) * Height / 2 - Height / 2 = Height / 2 *(sqrt(2) - 1)
                frtEllipse.Inflate((float)(m_frtEllipse.Width * (Math.Sqrt(2) - 1) / 2),
                    (float)(m_frtEllipse.Height * (Math.Sqrt(2) - 1) / 2));
                gp.AddEllipse(frtEllipse);
            }
            return CreateBrush(gp);
        }

        private bool CreateBrush(IGraphicsPath gp)
        {
            List<Color> farben = m_farben;
            // Reverses a copy, so m_farben, Colors and Clone keep the caller's order.
            if ((FlowDirection & FlowDirections.StartAtBorder) == FlowDirections.StartAtBorder)
            {
                farben = new List<Color>(m_farben);
                farben.Reverse();
            }

            PathGradientBrush pgBrush = new PathGradientBrush(gp);
            pgBrush.CenterPoint = gp.GetBounds().GetCenter();
            pgBrush.CenterColor = farben[0];
            // Example: {Red, Yellow, Blue} gives centre Red and surround colours {Yellow, Blue}.
            Color[] colors = new Color[farben.Count - 1];
            Array.Copy(farben.ToArray(), 1, colors, 0, colors.Length);
            pgBrush.SurroundColors = colors;
            pgBrush.WrapMode = this.m_wrapMode;
            // The rectangular test comes first, so FlattenedMore changes the focus only for
            // elliptical gradients. With neither flag set, FocusScales keeps the path brush
            // default.
            if ((FlowDirection & FlowDirections.Rectangular) == FlowDirections.Rectangular)
            {
                pgBrush.FocusScales = new PointF(0.5f, 0.5f);
            }
            else if ((FlowDirection & FlowDirections.FlattenedMore) == FlowDirections.FlattenedMore)
            {
                pgBrush.FocusScales = new PointF(0.8f, 0.8f);
            }
            m_innerBrush = pgBrush;
            return true;
        }

        /// <summary>
        /// Freigeben der Ressourcen
        /// </summary>
        public override void Dispose()
        {
            // The inner brush is disposed before the base class.
            m_innerBrush.Dispose();
            base.Dispose();
        }

        private static Color[] s_defFarben = new Color[] { Color.Green, Color.Transparent };
    }
}
