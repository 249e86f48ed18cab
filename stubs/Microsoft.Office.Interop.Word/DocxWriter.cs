// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): writes a document held in memory as a
// .docx package through DocumentFormat.OpenXml, as Word's SaveAs does.
using System;
using System.IO;
using System.Security;
using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.Word
{
    internal static class DocxWriter
    {
        private const long EmuPerPoint = 12700;

        private const string Ns =
            "xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\" " +
            "xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" " +
            "xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\" " +
            "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" " +
            "xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"";

        /// <summary>
        /// One part of the body per section: its paragraphs, then a paragraph holding its
        /// pictures (anchored to the page, in front of the text), then the section's properties.
        /// </summary>
        public static void Write(Document doc, string filename)
        {
            using (var ms = new MemoryStream())
            {
                using (var package = WordprocessingDocument.Create(ms, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    var main = package.AddMainDocumentPart();
                    var body = new StringBuilder();
                    int drawingId = 1;

                    for (int i = 0; i < doc.SectionList.Count; i++)
                    {
                        var section = doc.SectionList[i];
                        bool last = i == doc.SectionList.Count - 1;

                        foreach (var para in section.Paragraphs)
                            body.Append(ParagraphXml(para, null));

                        var pictures = new StringBuilder();
                        foreach (var pic in section.Pictures)
                        {
                            var imagePart = main.AddImagePart(pic.File.PartType);
                            using (var data = new MemoryStream(pic.File.Data))
                                imagePart.FeedData(data);
                            // Pictures go into one paragraph after the section's text, not into
                            // the paragraph of their anchor range as in Word. Their position on
                            // the page is kept, but the paragraph they are anchored to is not.
                            pictures.Append(DrawingXml(pic, main.GetIdOfPart(imagePart), drawingId++));
                        }

                        string sectPr = SectionPropertiesXml(section.PageSetup);
                        if (last)
                        {
                            body.Append("<w:p>").Append(pictures).Append("</w:p>");
                            body.Append(sectPr);
                        }
                        else
                        {
                            body.Append("<w:p><w:pPr>").Append(sectPr).Append("</w:pPr>").Append(pictures).Append("</w:p>");
                        }
                    }

                    string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><w:document " + Ns + "><w:body>" + body + "</w:body></w:document>";
                    using (var s = main.GetStream(FileMode.Create, FileAccess.Write))
                    {
                        var bytes = Encoding.UTF8.GetBytes(xml);
                        s.Write(bytes, 0, bytes.Length);
                    }
                }

                File.WriteAllBytes(filename, ms.ToArray());
            }
        }

        private static string ParagraphXml(ParagraphModel para, string inner)
        {
            // Runs keep only bold, italic, single underline and size. Word's SaveAs writes every
            // run property, such as font and colour.
            var sb = new StringBuilder("<w:p>");
            foreach (var run in para.Runs)
            {
                sb.Append("<w:r>");
                if (run.Bold || run.Italic || run.Underline || run.HalfPoints > 0)
                {
                    sb.Append("<w:rPr>");
                    if (run.Bold)
                        sb.Append("<w:b/>");
                    if (run.Italic)
                        sb.Append("<w:i/>");
                    if (run.Underline)
                        sb.Append("<w:u w:val=\"single\"/>");
                    if (run.HalfPoints > 0)
                        sb.Append("<w:sz w:val=\"").Append(run.HalfPoints).Append("\"/>");
                    sb.Append("</w:rPr>");
                }

                string[] parts = (run.Text ?? string.Empty).Split('\t');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (i > 0)
                        sb.Append("<w:tab/>");
                    if (parts[i].Length > 0)
                        sb.Append("<w:t xml:space=\"preserve\">").Append(SecurityElement.Escape(parts[i])).Append("</w:t>");
                }
                sb.Append("</w:r>");
            }
            sb.Append(inner).Append("</w:p>");
            return sb.ToString();
        }

        private static long Twips(float pt)
        {
            return (long)Math.Round(pt * 20);
        }

        /// <summary>
        /// Header and footer distances are always 708 twips and the gutter is always 0, whatever
        /// the document set. Word writes the document's own values.
        /// </summary>
        private static string SectionPropertiesXml(PageSetup ps)
        {
            return "<w:sectPr><w:type w:val=\"nextPage\"/>" +
                "<w:pgSz w:w=\"" + Twips(ps.PageWidth) + "\" w:h=\"" + Twips(ps.PageHeight) + "\"" +
                (ps.PageWidth > ps.PageHeight ? " w:orient=\"landscape\"" : "") + "/>" +
                "<w:pgMar w:top=\"" + Twips(ps.TopMargin) + "\" w:right=\"" + Twips(ps.RightMargin) + "\" w:bottom=\"" + Twips(ps.BottomMargin) +
                "\" w:left=\"" + Twips(ps.LeftMargin) + "\" w:header=\"708\" w:footer=\"708\" w:gutter=\"0\"/></w:sectPr>";
        }

        private static long Emu(float pt)
        {
            return (long)Math.Round(pt * EmuPerPoint);
        }

        private static string DrawingXml(PictureModel pic, string relId, int id)
        {
            string name = SecurityElement.Escape(string.IsNullOrEmpty(pic.Name) ? "Grafik " + id : pic.Name);
            long cx = Emu(pic.Width), cy = Emu(pic.Height);
            string line = string.Empty;
            if (pic.LineWeight > 0)
            {
                line = "<a:ln w=\"" + Emu(pic.LineWeight) + "\"><a:solidFill><a:srgbClr val=\"" +
                    ColorFormat.ToHex(pic.LineColor ?? 0) + "\"/></a:solidFill></a:ln>";
            }

            return "<w:r><w:drawing><wp:anchor distT=\"0\" distB=\"0\" distL=\"0\" distR=\"0\" simplePos=\"0\" relativeHeight=\"" + (251658240 + id) +
                "\" behindDoc=\"0\" locked=\"0\" layoutInCell=\"1\" allowOverlap=\"1\"><wp:simplePos x=\"0\" y=\"0\"/>" +
                "<wp:positionH relativeFrom=\"page\"><wp:posOffset>" + Emu(pic.Left) + "</wp:posOffset></wp:positionH>" +
                "<wp:positionV relativeFrom=\"page\"><wp:posOffset>" + Emu(pic.Top) + "</wp:posOffset></wp:positionV>" +
                "<wp:extent cx=\"" + cx + "\" cy=\"" + cy + "\"/><wp:effectExtent l=\"0\" t=\"0\" r=\"0\" b=\"0\"/><wp:wrapNone/>" +
                "<wp:docPr id=\"" + id + "\" name=\"" + name + "\"/><wp:cNvGraphicFramePr><a:graphicFrameLocks noChangeAspect=\"1\"/></wp:cNvGraphicFramePr>" +
                "<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\"><pic:pic>" +
                "<pic:nvPicPr><pic:cNvPr id=\"" + id + "\" name=\"" + name + "\"/><pic:cNvPicPr/></pic:nvPicPr>" +
                "<pic:blipFill><a:blip r:embed=\"" + relId + "\"/><a:stretch><a:fillRect/></a:stretch></pic:blipFill>" +
                "<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\"/></a:xfrm><a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom>" +
                line + "</pic:spPr></pic:pic></a:graphicData></a:graphic></wp:anchor></w:drawing></w:r>";
        }
    }
}
