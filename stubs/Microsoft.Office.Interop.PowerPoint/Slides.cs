// Stand-in for Microsoft.Office.Interop.PowerPoint.Slides/_Slide/Slide of the PowerPoint interop assembly: slides of
// a presentation package built through DocumentFormat.OpenXml.
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The slides of a presentation.
    /// </summary>
    public class Slides
    {
        private readonly _Presentation m_Pres;

        internal Slides(_Presentation pres)
        {
            m_Pres = pres;
        }

        public int Count
        {
            get
            {
                var list = m_Pres.Part.Presentation.SlideIdList;
                return list == null ? 0 : list.Elements<P.SlideId>().Count();
            }
        }

        /// <summary>
        /// Inserts a new slide at the 1-based Index. The title-and-text and title-and-chart
        /// layouts get a title placeholder and a body or chart placeholder.
        /// </summary>
        public Slide Add(int Index, PpSlideLayout Layout)
        {
            var presPart = m_Pres.Part;
            var pres = presPart.Presentation;

            long w = pres.SlideSize != null ? pres.SlideSize.Cx.Value : 12192000;
            long h = pres.SlideSize != null ? pres.SlideSize.Cy.Value : 6858000;

            string shapes = string.Empty;
            if (Layout == PpSlideLayout.ppLayoutText || Layout == PpSlideLayout.ppLayoutChart)
            {
                shapes = NewPresentation.PlaceholderXml(2, "Titel 1", "title", 0, w / 20, h / 25, w * 9 / 10, h * 4 / 25)
                    + NewPresentation.PlaceholderXml(3, Layout == PpSlideLayout.ppLayoutText ? "Textplatzhalter 2" : "Diagrammplatzhalter 2",
                        Layout == PpSlideLayout.ppLayoutText ? "body" : "chart", 1, w / 20, h * 6 / 25, w * 9 / 10, h * 17 / 25);
            }

            var slidePart = presPart.AddNewPart<SlidePart>();
            slidePart.Slide = new P.Slide(NewPresentation.SlideXml(shapes));
            slidePart.AddPart(FindLayout(presPart, Layout));

            var list = pres.SlideIdList;
            if (list == null)
            {
                list = new P.SlideIdList();
                pres.SlideIdList = list;
            }

            var ids = list.Elements<P.SlideId>().ToList();
            uint newId = ids.Count == 0 ? 256u : ids.Max(s => s.Id.Value) + 1;
            var slideId = new P.SlideId { Id = newId, RelationshipId = presPart.GetIdOfPart(slidePart) };

            // An Index below 1 or past Count + 1 is clamped here to the first or last position,
            // whereas PowerPoint's Slides.Add raises an error for such an index.
            int pos = Math.Max(0, Math.Min(Index - 1, ids.Count));
            if (pos < ids.Count)
                list.InsertBefore(slideId, ids[pos]);
            else
                list.Append(slideId);

            return new Slide(slidePart);
        }

        private static SlideLayoutPart FindLayout(PresentationPart presPart, PpSlideLayout layout)
        {
            P.SlideLayoutValues wanted;
            switch (layout)
            {
                case PpSlideLayout.ppLayoutText:
                    wanted = P.SlideLayoutValues.Text;
                    break;
                case PpSlideLayout.ppLayoutChart:
                    wanted = P.SlideLayoutValues.Chart;
                    break;
                // Every other PpSlideLayout falls back to the blank layout, or to the master's
                // first layout when none is blank, so the new slide gets no placeholders, unlike
                // PowerPoint, which uses the layout asked for.
                default:
                    wanted = P.SlideLayoutValues.Blank;
                    break;
            }

            var master = presPart.SlideMasterParts.First();
            var layouts = master.SlideLayoutParts.ToList();
            var match = layouts.FirstOrDefault(l => l.SlideLayout.Type != null && l.SlideLayout.Type.Value == wanted);
            return match ?? layouts.First();
        }
    }

    /// <summary>
    /// One slide.
    /// </summary>
    public class _Slide
    {
        private readonly SlidePart m_Part;

        internal _Slide(SlidePart part)
        {
            m_Part = part;
        }

        internal SlidePart Part => m_Part;

        internal P.CommonSlideData SlideData => m_Part.Slide.CommonSlideData;

        public Shapes Shapes => new Shapes(this);

        public string Name
        {
            // An unnamed slide reads as an empty string in this stub, whereas PowerPoint gives
            // every slide a generated name.
            get { return SlideData.Name?.Value ?? string.Empty; }
            set { SlideData.Name = value; }
        }

        /// <summary>
        /// True while the slide shows the master's background; false gives the slide its own
        /// background (white until <see cref="Background"/>'s fill is set).
        /// </summary>
        public MsoTriState FollowMasterBackground
        {
            get { return SlideData.Background == null ? MsoTriState.msoTrue : MsoTriState.msoFalse; }
            set
            {
                if (value == MsoTriState.msoFalse || value == MsoTriState.msoTriStateMixed)
                {
                    if (SlideData.Background == null)
                    {
                        var props = new P.BackgroundProperties(
                            new A.SolidFill(new A.RgbColorModelHex { Val = "FFFFFF" }),
                            new A.EffectList());
                        SlideData.InsertAt(new P.Background(props), 0);
                    }
                }
                else
                {
                    SlideData.Background?.Remove();
                }
            }
        }

        /// <summary>
        /// The slide's own background; its fill applies once <see cref="FollowMasterBackground"/>
        /// is false.
        /// </summary>
        public ShapeRange Background => new ShapeRange(new FillFormat(() =>
        {
            var bg = SlideData.Background;
            if (bg == null)
            {
                FollowMasterBackground = MsoTriState.msoFalse;
                bg = SlideData.Background;
            }
            return bg.BackgroundProperties;
        }));

        internal uint NextShapeId()
        {
            uint max = 1;
            foreach (var nv in m_Part.Slide.Descendants<P.NonVisualDrawingProperties>())
            {
                if (nv.Id != null && nv.Id.Value > max)
                    max = nv.Id.Value;
            }
            return max + 1;
        }
    }

    public sealed class Slide : _Slide
    {
        internal Slide(SlidePart part)
            : base(part)
        {
        }
    }
}
