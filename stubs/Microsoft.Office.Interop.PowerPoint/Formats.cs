// Stand-in for Microsoft.Office.Interop.PowerPoint.ShapeRange/FillFormat/ColorFormat/LineFormat of the PowerPoint
// interop assembly: fills and lines written as DrawingML through DocumentFormat.OpenXml.
using System;
using DocumentFormat.OpenXml;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// A range of shapes; here the slide background, whose fill can be set.
    /// </summary>
    public class ShapeRange
    {
        private readonly FillFormat m_Fill;

        internal ShapeRange(FillFormat fill)
        {
            m_Fill = fill;
        }

        public FillFormat Fill => m_Fill;
    }

    /// <summary>
    /// An Office colour: RGB is an OLE colour (0x00BBGGRR).
    /// </summary>
    public class ColorFormat
    {
        private readonly Action<int> m_Changed;
        private int m_Rgb;

        internal ColorFormat(int rgb, Action<int> changed)
        {
            m_Rgb = rgb;
            m_Changed = changed;
        }

        public int RGB
        {
            get { return m_Rgb; }
            set
            {
                m_Rgb = value;
                m_Changed?.Invoke(value);
            }
        }

        internal static string ToHex(int oleColor)
        {
            int r = oleColor & 0xFF;
            int g = (oleColor >> 8) & 0xFF;
            int b = (oleColor >> 16) & 0xFF;
            return string.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
        }
    }

    /// <summary>
    /// Fill of a shape or background: a solid colour or a two-colour gradient. A solid fill shows
    /// the fore colour, or the back colour while only that one was given.
    /// </summary>
    public class FillFormat
    {
        private readonly Func<OpenXmlCompositeElement> m_Container;
        private int? m_Fore;
        private int? m_Back;
        private MsoGradientStyle? m_Gradient;

        internal FillFormat(Func<OpenXmlCompositeElement> container)
        {
            m_Container = container;
        }

        public ColorFormat ForeColor => new ColorFormat(m_Fore ?? 0xFFFFFF, c => { m_Fore = c; Apply(); });

        public ColorFormat BackColor => new ColorFormat(m_Back ?? 0xFFFFFF, c => { m_Back = c; Apply(); });

        /// <summary>
        /// A linear gradient from the fore to the back colour in the direction of Style; Variant
        /// 1 starts with the fore colour, 2 with the back colour.
        /// </summary>
        public void TwoColorGradient(MsoGradientStyle Style, int Variant)
        {
            m_Gradient = Style;
            m_Variant = Variant;
            Apply();
        }

        private int m_Variant = 1;

        private void Apply()
        {
            var container = m_Container();
            foreach (var old in container.ChildElements)
            {
                if (old is A.SolidFill || old is A.GradientFill || old is A.NoFill || old is A.PatternFill || old is A.BlipFill || old is A.GroupFill)
                {
                    old.Remove();
                    break;
                }
            }

            OpenXmlElement fill;
            if (m_Gradient.HasValue)
            {
                string first = ColorFormat.ToHex(m_Fore ?? 0xFFFFFF);
                string second = ColorFormat.ToHex(m_Back ?? 0x000000);
                if (m_Variant == 2)
                {
                    string t = first;
                    first = second;
                    second = t;
                }

                int angle;
                switch (m_Gradient.Value)
                {
                    case MsoGradientStyle.msoGradientHorizontal:
                        angle = 5400000;
                        break;
                    case MsoGradientStyle.msoGradientDiagonalUp:
                        angle = 18900000;
                        break;
                    case MsoGradientStyle.msoGradientDiagonalDown:
                        angle = 2700000;
                        break;
                    default:
                        angle = 0;
                        break;
                }

                fill = new A.GradientFill(
                    new A.GradientStopList(
                        new A.GradientStop(new A.RgbColorModelHex { Val = first }) { Position = 0 },
                        new A.GradientStop(new A.RgbColorModelHex { Val = second }) { Position = 100000 }),
                    new A.LinearGradientFill { Angle = angle, Scaled = true }) { RotateWithShape = true };
            }
            else
            {
                fill = new A.SolidFill(new A.RgbColorModelHex { Val = ColorFormat.ToHex(m_Fore ?? m_Back ?? 0xFFFFFF) });
            }

            container.InsertAt(fill, 0);
        }
    }

    /// <summary>
    /// Outline of a shape: width in points and colour.
    /// </summary>
    public class LineFormat
    {
        private readonly Func<A.Outline> m_Outline;

        internal LineFormat(Func<A.Outline> outline)
        {
            m_Outline = outline;
        }

        public float Weight
        {
            get
            {
                var ln = m_Outline();
                return ln.Width == null ? 0.75f : ln.Width.Value / 12700f;
            }
            set { m_Outline().Width = (int)Math.Round(value * 12700); }
        }

        public ColorFormat ForeColor => new ColorFormat(0, c =>
        {
            var ln = m_Outline();
            ln.RemoveAllChildren<A.NoFill>();
            ln.RemoveAllChildren<A.SolidFill>();
            ln.InsertAt(new A.SolidFill(new A.RgbColorModelHex { Val = ColorFormat.ToHex(c) }), 0);
        });
    }
}
