/*
 * Two windowless legend elements. LegendErrorElement draws an error text in red, centered inside a
 * red-bordered transparent box whose size follows its font. It is shown only when drawing with
 * DrawAction.Zeichnen. Verlauf fills its bounds with a vertical color gradient through the
 * representative colors of a classification's classes, from top to bottom.
 */
using BriveVik.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Classify;
using BriveVik.Common.Conversion;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Geometry;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    internal class LegendErrorElement : WindowlessComponent, ISubordinateComponent, ITextualElement
    {
        public LegendErrorElement()
        {
            Fill = PredefinedBrushes.Transparent;
            Border = new Pen(Color.Red, 0.0F);
        }

        private bool m_bInResize;

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);
            // Guards against reentry. AdaptLocation may resize the element again and so call
            // OnResize, and the flag stops that recursion after one pass.
            if (m_bInResize)
                return;
            m_bInResize = true;
            AdaptLocation();
            m_bInResize = false;
        }

        private string _errorText = "Fehler";

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                if (value == ErrorText)
                    return;
                _errorText = value;
                Invalidate();
            }
        }

        protected override bool IsInvisible(PaintArgs e)
        {
            // Hidden for every draw action other than Zeichnen; otherwise the base rule applies.
            if (e.DrawAction != DrawAction.Zeichnen)
                return true;
            return base.IsInvisible(e);
        }

        private static StringFormat _stringFormat;

        static LegendErrorElement()
        {
            // The clone is changed so the shared GenericTypographic format keeps its own
            // alignment, and one instance serves all error elements.
            _stringFormat = (StringFormat) StringFormat.GenericTypographic.Clone();
            _stringFormat.Alignment = StringAlignment.Center;
            _stringFormat.LineAlignment = StringAlignment.Center;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            TextPaint.Draw(e.Graphics, ErrorText, Font, TextBrush, Viewport.Bounds, _stringFormat);
        }

        private Brush _TextBrush = Brushes.Red;

        public Brush TextBrush
        {
            get { return _TextBrush; }
            set
            {
                if (value == TextBrush)
                    return;
                _TextBrush = value;
                Invalidate();
            }
        }

        private Font _Font = SystemFonts.DefaultFont;

        public Font Font
        {
            get { return _Font; }
            set
            {
                if (value == Font)
                    return;
                _Font = value;
                // The box size depends on the font, so the location is adapted before repainting.
                AdaptLocation();
                Invalidate();
            }
        }


        public override ParallelogramF GetCorrectedLocation(ParallelogramF par)
        {
            if (Font == null)
                return base.GetCorrectedLocation(par);
            ParallelogramF p = (ParallelogramF) par.Clone();
            // Font size 10 gives a 200 by 70 box at the same position; without a font, the base
            // correction applies.
            p.Width = Font.Size*20;
            p.Height = Font.Size*7;
            return p;
        }
    }

    public class Verlauf : WindowlessComponent, ISubordinateComponent
    {
        public Klassifizierung Klassifizierung
        {
            get { return m_klass; }
            set { m_klass = value; }
        }

        private Klassifizierung m_klass;

        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);
            // Nothing is drawn without a classification or for a classless one. With fewer than
            // two classes the loop does not run.
            if (m_klass == null || m_klass.Klassenlos)
                return;
            RectangleF r = Location.Bounds;

            for (int i = 0; i < m_klass.Count - 1; i++)
            {
                Color c1 = m_klass[i].farbe.GetRepresentativeColor();
                Color c2 = m_klass[i + 1].farbe.GetRepresentativeColor();

                // n classes give n-1 equal bands. For 3 classes and height 100, bands start at 0
                // and 50, each 50 high, blending class i into class i+1.
                float fTop = r.Top + i/(float) (m_klass.Count - 1)*r.Height;
                float fLen = r.Height/(m_klass.Count - 1);
                RectangleF r2 = new RectangleF(r.Left, fTop, r.Width, fLen);
                // Angle 90 runs the gradient downward, and each brush is disposed after its band
                // is filled.
                BriveVik.Drawing.Drawing2D.LinearGradientBrush lgb =
                    new BriveVik.Drawing.Drawing2D.LinearGradientBrush(r2, c1, c2, 90);
                e.Graphics.FillRectangle(lgb, r2);
                lgb.Dispose();
                lgb = null;
            }
        }
    }
}
