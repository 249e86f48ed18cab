// Stand-in for Microsoft.Office.Interop.PowerPoint.Shapes/Shape/Placeholders and their formats of the PowerPoint
// interop assembly: pictures and placeholders of a slide, written through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The shapes on a slide.
    /// </summary>
    public class Shapes
    {
        private readonly _Slide m_Slide;

        internal Shapes(_Slide slide)
        {
            m_Slide = slide;
        }

        private P.ShapeTree Tree => m_Slide.SlideData.ShapeTree;

        public int Count => Tree.ChildElements.Count(e => e is P.Shape || e is P.Picture || e is P.GroupShape || e is P.GraphicFrame || e is P.ConnectionShape);

        public Placeholders Placeholders => new Placeholders(m_Slide);

        /// <summary>
        /// Embeds the picture file (EMF, WMF, PNG, JPEG, GIF, BMP, TIFF) at the given position in
        /// points. A width or height of -1 takes the picture's own size. A linked picture is
        /// embedded all the same.
        /// </summary>
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument,
            float Left, float Top, float Width = -1, float Height = -1)
        {
            var pic = PictureFile.Load(FileName);

            if (Width < 0 && Height < 0)
            {
                Width = pic.WidthPt;
                Height = pic.HeightPt;
            }
            else if (Width < 0)
            {
                Width = Height * pic.WidthPt / pic.HeightPt;
            }
            else if (Height < 0)
            {
                Height = Width * pic.HeightPt / pic.WidthPt;
            }

            SlidePart part = m_Slide.Part;
            ImagePart imagePart = part.AddImagePart(pic.PartType);
            using (var ms = new MemoryStream(pic.Data))
                imagePart.FeedData(ms);

            uint id = m_Slide.NextShapeId();
            var element = new P.Picture(NewPresentation.PictureXml((int)id, "Grafik " + (id - 1), part.GetIdOfPart(imagePart),
                ToEmu(Left), ToEmu(Top), ToEmu(Width), ToEmu(Height)));
            Tree.Append(element);

            return new Shape(m_Slide, element, pic.WidthPt, pic.HeightPt);
        }

        internal static long ToEmu(float pt)
        {
            return (long)Math.Round(pt * NewPresentation.EmuPerPoint);
        }
    }

    /// <summary>
    /// The placeholders of a slide (1-based, in the order of the slide).
    /// </summary>
    public class Placeholders
    {
        private readonly _Slide m_Slide;

        internal Placeholders(_Slide slide)
        {
            m_Slide = slide;
        }

        private List<P.Shape> Items => m_Slide.SlideData.ShapeTree.Elements<P.Shape>()
            .Where(s => s.NonVisualShapeProperties?.ApplicationNonVisualDrawingProperties?.PlaceholderShape != null)
            .ToList();

        public int Count => Items.Count;

        public Shape this[int Index] => new Shape(m_Slide, Items[Index - 1], 0, 0);
    }

    /// <summary>
    /// One shape on a slide: a picture or a placeholder. Positions and sizes are in points.
    /// </summary>
    public class Shape
    {
        private readonly _Slide m_Slide;
        private readonly OpenXmlCompositeElement m_Element;
        private readonly float m_OriginalWidth;
        private readonly float m_OriginalHeight;

        internal Shape(_Slide slide, OpenXmlCompositeElement element, float originalWidth, float originalHeight)
        {
            m_Slide = slide;
            m_Element = element;
            m_OriginalWidth = originalWidth;
            m_OriginalHeight = originalHeight;
        }

        internal OpenXmlCompositeElement Element => m_Element;

        private P.ShapeProperties ShapeProperties
        {
            get
            {
                var sp = m_Element.GetFirstChild<P.ShapeProperties>();
                if (sp == null)
                {
                    sp = new P.ShapeProperties();
                    m_Element.AppendChild(sp);
                }
                return sp;
            }
        }

        private A.Transform2D Transform
        {
            get
            {
                var sp = ShapeProperties;
                // In PowerPoint, a placeholder without its own transform takes its position and
                // size from its layout and reports those values. Here it reads as 0, and the first
                // read writes a zero transform into the slide.
                if (sp.Transform2D == null)
                    sp.Transform2D = new A.Transform2D(new A.Offset { X = 0, Y = 0 }, new A.Extents { Cx = 0, Cy = 0 });
                return sp.Transform2D;
            }
        }

        private P.NonVisualDrawingProperties DrawingProperties => m_Element.Descendants<P.NonVisualDrawingProperties>().First();

        public float Left
        {
            get { return Transform.Offset.X.Value / (float)NewPresentation.EmuPerPoint; }
            set { Transform.Offset.X = Shapes.ToEmu(value); }
        }

        public float Top
        {
            get { return Transform.Offset.Y.Value / (float)NewPresentation.EmuPerPoint; }
            set { Transform.Offset.Y = Shapes.ToEmu(value); }
        }

        public float Width
        {
            get { return Transform.Extents.Cx.Value / (float)NewPresentation.EmuPerPoint; }
            set { Transform.Extents.Cx = Shapes.ToEmu(value); }
        }

        public float Height
        {
            get { return Transform.Extents.Cy.Value / (float)NewPresentation.EmuPerPoint; }
            set { Transform.Extents.Cy = Shapes.ToEmu(value); }
        }

        public string Name
        {
            get { return DrawingProperties.Name?.Value ?? string.Empty; }
            set { DrawingProperties.Name = value; }
        }

        public string AlternativeText
        {
            get { return DrawingProperties.Description?.Value ?? string.Empty; }
            set { DrawingProperties.Description = value; }
        }

        /// <summary>
        /// Keeps the proportions when the picture is resized in PowerPoint.
        /// </summary>
        public MsoTriState LockAspectRatio
        {
            get
            {
                var locks = m_Element.Descendants<A.PictureLocks>().FirstOrDefault();
                return locks?.NoChangeAspect != null && locks.NoChangeAspect.Value ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            }
            set
            {
                var locks = m_Element.Descendants<A.PictureLocks>().FirstOrDefault();
                // Only picture locks are looked at. On a shape without them the new value is
                // dropped and the getter gives msoFalse, whereas PowerPoint locks the aspect ratio
                // of any shape.
                if (locks != null)
                    locks.NoChangeAspect = value == MsoTriState.msoTrue || value == MsoTriState.msoCTrue;
            }
        }

        /// <summary>
        /// Scales the width by Factor, of the picture's own size (RelativeToOriginalSize) or of
        /// the current width, keeping the point given by fScale in place.
        /// </summary>
        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft)
        {
            float old = Width;
            // When the original size is unknown (0, as for shapes from Placeholders),
            // RelativeToOriginalSize falls back to the current width. PowerPoint accepts msoTrue
            // only for pictures and OLE objects and raises an error otherwise.
            float baseWidth = IsTrue(RelativeToOriginalSize) && m_OriginalWidth > 0 ? m_OriginalWidth : old;
            float now = baseWidth * Factor;
            Width = now;
            Left = Left + Shift(old - now, fScale);
        }

        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, MsoScaleFrom fScale = MsoScaleFrom.msoScaleFromTopLeft)
        {
            float old = Height;
            float baseHeight = IsTrue(RelativeToOriginalSize) && m_OriginalHeight > 0 ? m_OriginalHeight : old;
            float now = baseHeight * Factor;
            Height = now;
            Top = Top + Shift(old - now, fScale);
        }

        private static bool IsTrue(MsoTriState s)
        {
            return s == MsoTriState.msoTrue || s == MsoTriState.msoCTrue;
        }

        private static float Shift(float diff, MsoScaleFrom from)
        {
            switch (from)
            {
                case MsoScaleFrom.msoScaleFromMiddle:
                    return diff / 2;
                case MsoScaleFrom.msoScaleFromBottomRight:
                    return diff;
                default:
                    return 0;
            }
        }

        public PictureFormat PictureFormat
        {
            get
            {
                var blipFill = m_Element.GetFirstChild<P.BlipFill>();
                if (blipFill == null)
                    throw new InvalidOperationException("The shape is not a picture.");
                return new PictureFormat(blipFill, m_OriginalWidth > 0 ? m_OriginalWidth : Width, m_OriginalHeight > 0 ? m_OriginalHeight : Height);
            }
        }

        public LineFormat Line => new LineFormat(() =>
        {
            var sp = ShapeProperties;
            var ln = sp.GetFirstChild<A.Outline>();
            if (ln == null)
            {
                ln = new A.Outline();
                sp.Append(ln);
            }
            return ln;
        });

        /// <summary>
        /// PowerPoint ungroups an inserted metafile into drawing objects; the stand-in keeps
        /// every picture whole and refuses.
        /// </summary>
        public ShapeRange Ungroup()
        {
            throw new InvalidOperationException("This shape cannot be ungrouped here: pictures stay whole.");
        }

        public void Delete()
        {
            m_Element.Remove();
        }

        public PlaceholderFormat PlaceholderFormat
        {
            get
            {
                var ph = m_Element.Descendants<P.PlaceholderShape>().FirstOrDefault();
                if (ph == null)
                    throw new InvalidOperationException("The shape is not a placeholder.");
                return new PlaceholderFormat(ph);
            }
        }

        public TextFrame TextFrame
        {
            get
            {
                var sp = m_Element as P.Shape;
                if (sp == null)
                    throw new InvalidOperationException("The shape has no text.");
                if (sp.TextBody == null)
                    sp.TextBody = new P.TextBody(new A.BodyProperties(), new A.ListStyle(), new A.Paragraph());
                return new TextFrame(sp.TextBody);
            }
        }
    }

    /// <summary>
    /// Cropping of a picture, in points of its own size.
    /// </summary>
    public class PictureFormat
    {
        private readonly P.BlipFill m_BlipFill;
        private readonly float m_Width;
        private readonly float m_Height;

        internal PictureFormat(P.BlipFill blipFill, float width, float height)
        {
            m_BlipFill = blipFill;
            m_Width = width;
            m_Height = height;
        }

        private A.SourceRectangle Rect
        {
            get
            {
                var rect = m_BlipFill.SourceRectangle;
                if (rect == null)
                {
                    rect = new A.SourceRectangle();
                    m_BlipFill.SourceRectangle = rect;
                }
                return rect;
            }
        }

        private static int ToPercent(float pt, float size)
        {
            return size <= 0 ? 0 : (int)Math.Round(pt / size * 100000);
        }

        private static float FromPercent(Int32Value v, float size)
        {
            return v == null ? 0 : v.Value * size / 100000f;
        }

        public float CropLeft
        {
            get { return FromPercent(m_BlipFill.SourceRectangle?.Left, m_Width); }
            set { Rect.Left = ToPercent(value, m_Width); }
        }

        public float CropTop
        {
            get { return FromPercent(m_BlipFill.SourceRectangle?.Top, m_Height); }
            set { Rect.Top = ToPercent(value, m_Height); }
        }

        public float CropRight
        {
            get { return FromPercent(m_BlipFill.SourceRectangle?.Right, m_Width); }
            set { Rect.Right = ToPercent(value, m_Width); }
        }

        public float CropBottom
        {
            get { return FromPercent(m_BlipFill.SourceRectangle?.Bottom, m_Height); }
            set { Rect.Bottom = ToPercent(value, m_Height); }
        }
    }

    /// <summary>
    /// Kind of a placeholder.
    /// </summary>
    public class PlaceholderFormat
    {
        private readonly P.PlaceholderShape m_Ph;

        internal PlaceholderFormat(P.PlaceholderShape ph)
        {
            m_Ph = ph;
        }

        public PpPlaceholderType Type
        {
            get
            {
                // Only title, body, chart, centered title and subtitle map to their own values.
                // Every other kind, such as date, footer, slide number or picture, reports 7
                // (ppPlaceholderObject), whereas PowerPoint returns a distinct value for each
                // kind.
                var t = m_Ph.Type == null ? P.PlaceholderValues.Object : m_Ph.Type.Value;
                if (t == P.PlaceholderValues.Title)
                    return PpPlaceholderType.ppPlaceholderTitle;
                if (t == P.PlaceholderValues.Body)
                    return PpPlaceholderType.ppPlaceholderBody;
                if (t == P.PlaceholderValues.Chart)
                    return PpPlaceholderType.ppPlaceholderChart;
                if (t == P.PlaceholderValues.CenteredTitle)
                    return (PpPlaceholderType)3;
                if (t == P.PlaceholderValues.SubTitle)
                    return (PpPlaceholderType)4;
                // ppPlaceholderObject
                return (PpPlaceholderType)7;
            }
        }
    }

    public class TextFrame
    {
        private readonly P.TextBody m_Body;

        internal TextFrame(P.TextBody body)
        {
            m_Body = body;
        }

        public TextRange TextRange => new TextRange(m_Body);
    }

    /// <summary>
    /// The text of a shape; each line is a paragraph.
    /// </summary>
    public class TextRange
    {
        private readonly P.TextBody m_Body;

        internal TextRange(P.TextBody body)
        {
            m_Body = body;
        }

        public string Text
        {
            get { return string.Join("\r", m_Body.Elements<A.Paragraph>().Select(p => string.Concat(p.Descendants<A.Text>().Select(t => t.Text)))); }
            set
            {
                m_Body.RemoveAllChildren<A.Paragraph>();
                foreach (var line in (value ?? string.Empty).Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None))
                {
                    m_Body.Append(new A.Paragraph(new A.Run(new A.RunProperties { Language = "de-DE" }, new A.Text(line))));
                }
            }
        }
    }
}
