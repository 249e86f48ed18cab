// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): reads a .docx file through
// DocumentFormat.OpenXml into the in-memory document (text with simple formatting, sections' page setup).
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    internal static class DocxReader
    {
        public static void Read(string filename, Document doc)
        {
            byte[] bytes = File.ReadAllBytes(filename);
            using (var ms = new MemoryStream(bytes))
            using (var package = WordprocessingDocument.Open(ms, false))
            {
                var body = package.MainDocumentPart?.Document?.Body;
                doc.SectionList.Clear();
                var section = new Section(doc, new PageSetup());
                doc.SectionList.Add(section);
                if (body == null)
                    return;

                // Descendants also walks into tables and other containers, so their paragraphs
                // land as plain paragraphs of the section, while Word keeps them in their tables.
                foreach (var para in body.Descendants<W.Paragraph>())
                {
                    section.Paragraphs.Add(ReadParagraph(para));

                    // A paragraph with section properties ends its section.
                    var sectPr = para.ParagraphProperties?.SectionProperties;
                    if (sectPr != null)
                    {
                        ApplySection(sectPr, section.PageSetup);
                        section = new Section(doc, section.PageSetup.Clone());
                        doc.SectionList.Add(section);
                    }
                }

                var lastSectPr = body.Elements<W.SectionProperties>().LastOrDefault();
                if (lastSectPr != null)
                    ApplySection(lastSectPr, section.PageSetup);
            }
        }

        private static ParagraphModel ReadParagraph(W.Paragraph para)
        {
            var model = new ParagraphModel();
            foreach (var run in para.Descendants<W.Run>())
            {
                var text = new StringBuilder();
                foreach (var child in run.ChildElements)
                {
                    if (child is W.Text t)
                        text.Append(t.Text);
                    else if (child is W.TabChar)
                        text.Append('\t');
                    else if (child is W.Break || child is W.CarriageReturn)
                        text.Append('\v');
                }
                // Runs with no text, tab or break, such as one holding only a picture, are
                // dropped, so pictures in the file never reach the document.
                if (text.Length == 0)
                    continue;

                var rp = run.RunProperties;
                model.Runs.Add(new RunModel
                {
                    Text = text.ToString(),
                    Bold = IsOn(rp?.Bold),
                    Italic = IsOn(rp?.Italic),
                    Underline = rp?.Underline != null && (rp.Underline.Val == null || rp.Underline.Val.Value != W.UnderlineValues.None),
                    HalfPoints = rp?.FontSize?.Val != null && int.TryParse(rp.FontSize.Val.Value, out int hp) ? hp : 0
                });
            }
            return model;
        }

        private static bool IsOn(W.OnOffType value)
        {
            return value != null && (value.Val == null || value.Val.Value);
        }

        private static void ApplySection(W.SectionProperties sectPr, PageSetup ps)
        {
            var size = sectPr.GetFirstChild<W.PageSize>();
            if (size?.Width != null)
                ps.PageWidth = size.Width.Value / 20f;
            if (size?.Height != null)
                ps.PageHeight = size.Height.Value / 20f;

            var margin = sectPr.GetFirstChild<W.PageMargin>();
            if (margin != null)
            {
                if (margin.Left != null)
                    ps.LeftMargin = margin.Left.Value / 20f;
                if (margin.Right != null)
                    ps.RightMargin = margin.Right.Value / 20f;
                if (margin.Top != null)
                    ps.TopMargin = System.Math.Abs(margin.Top.Value) / 20f;
                if (margin.Bottom != null)
                    ps.BottomMargin = System.Math.Abs(margin.Bottom.Value) / 20f;
            }
        }
    }
}
