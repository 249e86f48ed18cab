// Stand-in for Microsoft.Office.Interop.Word.Shapes/Shape/CanvasShapes/LineFormat/ColorFormat of the Word interop
// assembly: pictures placed on the pages of a document held in memory.
using System;
using System.Reflection;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// The floating shapes of a document. A picture lands on the page of the section its anchor
    /// range stands for (the last section without an anchor); positions are from the page's top
    /// left corner.
    /// </summary>
    public class Shapes
    {
        private readonly Document m_Doc;

        internal Shapes(Document doc)
        {
            m_Doc = doc;
        }

        public Shape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Left,
            ref object Top, ref object Width, ref object Height, ref object Anchor)
        {
            var section = GetSection(Anchor);
            var pic = Place(FileName, 0, 0, Left, Top, Width, Height);
            section.Pictures.Add(pic);
            return new Shape(pic);
        }

        /// <summary>
        /// A drawing canvas: the pictures added to its <see cref="Shape.CanvasItems"/> are placed
        /// relative to it. The canvas itself is not written to the file.
        /// </summary>
        public Shape AddCanvas(float Left, float Top, float Width, float Height, ref object Anchor)
        {
            return new Shape(new CanvasShapes(GetSection(Anchor), Left, Top), Width, Height);
        }

        private Section GetSection(object anchor)
        {
            if (anchor is Range r && r.Document == m_Doc)
                return m_Doc.SectionAt(r.Start);
            return m_Doc.SectionList[m_Doc.SectionList.Count - 1];
        }

        internal static PictureModel Place(string fileName, float originX, float originY, object left, object top, object width, object height)
        {
            var file = PictureFile.Load(fileName);
            float w = ToFloat(width, -1);
            float h = ToFloat(height, -1);
            if (w < 0 && h < 0)
            {
                w = file.WidthPt;
                h = file.HeightPt;
            }
            else if (w < 0)
            {
                w = h * file.WidthPt / file.HeightPt;
            }
            else if (h < 0)
            {
                h = w * file.HeightPt / file.WidthPt;
            }

            return new PictureModel
            {
                File = file,
                Left = originX + ToFloat(left, 0),
                Top = originY + ToFloat(top, 0),
                Width = w,
                Height = h,
                Name = System.IO.Path.GetFileNameWithoutExtension(fileName)
            };
        }

        private static float ToFloat(object value, float missing)
        {
            if (value == null || value == Missing.Value)
                return missing;
            return Convert.ToSingle(value);
        }
    }

    /// <summary>
    /// The pictures of a drawing canvas.
    /// </summary>
    public class CanvasShapes
    {
        private readonly Section m_Section;
        private readonly float m_Left;
        private readonly float m_Top;

        internal CanvasShapes(Section section, float left, float top)
        {
            m_Section = section;
            m_Left = left;
            m_Top = top;
        }

        /// <summary>
        /// Places a picture at Left/Top from the canvas' top left corner.
        /// </summary>
        public Shape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Left,
            ref object Top, ref object Width, ref object Height)
        {
            var pic = Shapes.Place(FileName, m_Left, m_Top, Left, Top, Width, Height);
            m_Section.Pictures.Add(pic);
            return new Shape(pic);
        }
    }

    /// <summary>
    /// A placed picture or a drawing canvas.
    /// </summary>
    public class Shape
    {
        private readonly PictureModel m_Picture;
        private readonly CanvasShapes m_Canvas;
        private float m_CanvasWidth;
        private float m_CanvasHeight;

        internal Shape(PictureModel picture)
        {
            m_Picture = picture;
        }

        internal Shape(CanvasShapes canvas, float width, float height)
        {
            m_Canvas = canvas;
            m_CanvasWidth = width;
            m_CanvasHeight = height;
        }

        public float Width
        {
            get { return m_Picture != null ? m_Picture.Width : m_CanvasWidth; }
            set
            {
                if (m_Picture != null)
                    m_Picture.Width = value;
                else
                    m_CanvasWidth = value;
            }
        }

        public float Height
        {
            get { return m_Picture != null ? m_Picture.Height : m_CanvasHeight; }
            set
            {
                if (m_Picture != null)
                    m_Picture.Height = value;
                else
                    m_CanvasHeight = value;
            }
        }

        public string Name
        {
            get { return m_Picture != null ? m_Picture.Name : string.Empty; }
            set
            {
                if (m_Picture != null)
                    m_Picture.Name = value;
            }
        }

        /// <summary>
        /// The pictures of a drawing canvas; null for a picture.
        /// </summary>
        public CanvasShapes CanvasItems => m_Canvas;

        public LineFormat Line => new LineFormat(m_Picture);

        /// <summary>
        /// Word ungroups an inserted metafile into drawing objects; the stand-in keeps every
        /// picture whole and refuses.
        /// </summary>
        public ShapeRange Ungroup()
        {
            throw new InvalidOperationException("This shape cannot be ungrouped here: pictures stay whole.");
        }
    }

    /// <summary>
    /// Shapes that came out of an ungrouped shape (never made by the stand-in).
    /// </summary>
    public class ShapeRange
    {
        private ShapeRange()
        {
        }
    }

    /// <summary>
    /// Outline of a picture: width in points and colour.
    /// </summary>
    public class LineFormat
    {
        private readonly PictureModel m_Picture;

        internal LineFormat(PictureModel picture)
        {
            m_Picture = picture;
        }

        public float Weight
        {
            get { return m_Picture == null ? 0 : m_Picture.LineWeight; }
            set
            {
                if (m_Picture != null)
                    m_Picture.LineWeight = value;
            }
        }

        public ColorFormat ForeColor => new ColorFormat(m_Picture);
    }

    /// <summary>
    /// An Office colour: RGB is an OLE colour (0x00BBGGRR).
    /// </summary>
    public class ColorFormat
    {
        private readonly PictureModel m_Picture;

        internal ColorFormat(PictureModel picture)
        {
            m_Picture = picture;
        }

        public int RGB
        {
            get { return m_Picture?.LineColor ?? 0; }
            set
            {
                if (m_Picture != null)
                {
                    m_Picture.LineColor = value;
                    // Word shows a line as soon as it has a colour: 0.75 pt unless a width is set.
                    if (m_Picture.LineWeight <= 0)
                        m_Picture.LineWeight = 0.75f;
                }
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
}
