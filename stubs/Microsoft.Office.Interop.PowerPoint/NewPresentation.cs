// Stand-in for the PowerPoint interop assembly (Microsoft.Office.Interop.PowerPoint): the parts of a new, empty
// presentation (theme, slide master, three slide layouts), as PowerPoint creates them for Presentations.Add.
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.PowerPoint
{
    internal static class NewPresentation
    {
        internal const string NsA = "http://schemas.openxmlformats.org/drawingml/2006/main";
        internal const string NsR = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        internal const string NsP = "http://schemas.openxmlformats.org/presentationml/2006/main";
        private const string Ns = "xmlns:a=\"" + NsA + "\" xmlns:r=\"" + NsR + "\" xmlns:p=\"" + NsP + "\"";

        /// <summary>
        /// Points to EMU (English metric units, 12700 per point).
        /// </summary>
        internal const long EmuPerPoint = 12700;

        internal const string EmptyTree =
            "<p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr>" +
            "<p:grpSpPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"0\" cy=\"0\"/><a:chOff x=\"0\" y=\"0\"/><a:chExt cx=\"0\" cy=\"0\"/></a:xfrm></p:grpSpPr></p:spTree>";

        /// <summary>
        /// The fill, line and effect style lists hold only solid fills and empty effect lists,
        /// whereas the Office theme of PowerPoint has gradient fills and shadowed effect styles, so
        /// shapes drawn with theme styles look flatter here.
        /// </summary>
        private const string Theme =
            "<a:theme xmlns:a=\"" + NsA + "\" name=\"Office\"><a:themeElements>" +
            "<a:clrScheme name=\"Office\">" +
            "<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1><a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>" +
            "<a:dk2><a:srgbClr val=\"44546A\"/></a:dk2><a:lt2><a:srgbClr val=\"E7E6E6\"/></a:lt2>" +
            "<a:accent1><a:srgbClr val=\"4472C4\"/></a:accent1><a:accent2><a:srgbClr val=\"ED7D31\"/></a:accent2>" +
            "<a:accent3><a:srgbClr val=\"A5A5A5\"/></a:accent3><a:accent4><a:srgbClr val=\"FFC000\"/></a:accent4>" +
            "<a:accent5><a:srgbClr val=\"5B9BD5\"/></a:accent5><a:accent6><a:srgbClr val=\"70AD47\"/></a:accent6>" +
            "<a:hlink><a:srgbClr val=\"0563C1\"/></a:hlink><a:folHlink><a:srgbClr val=\"954F72\"/></a:folHlink></a:clrScheme>" +
            "<a:fontScheme name=\"Office\"><a:majorFont><a:latin typeface=\"Calibri Light\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>" +
            "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>" +
            "<a:fmtScheme name=\"Office\"><a:fillStyleLst>" +
            "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>" +
            "</a:fillStyleLst><a:lnStyleLst>" +
            "<a:ln w=\"6350\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>" +
            "<a:ln w=\"12700\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>" +
            "<a:ln w=\"19050\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>" +
            "</a:lnStyleLst><a:effectStyleLst>" +
            "<a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle><a:effectStyle><a:effectLst/></a:effectStyle>" +
            "</a:effectStyleLst><a:bgFillStyleLst>" +
            "<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>" +
            "</a:bgFillStyleLst></a:fmtScheme></a:themeElements><a:objectDefaults/><a:extraClrSchemeLst/></a:theme>";

        /// <summary>
        /// The master's shape tree is empty, whereas the master PowerPoint creates holds title,
        /// body, date, footer and slide-number placeholders.
        /// </summary>
        private const string Master =
            "<p:sldMaster " + Ns + "><p:cSld><p:bg><p:bgRef idx=\"1001\"><a:schemeClr val=\"bg1\"/></p:bgRef></p:bg>" + EmptyTree + "</p:cSld>" +
            "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" " +
            "accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>" +
            "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rIdL1\"/><p:sldLayoutId id=\"2147483650\" r:id=\"rIdL2\"/>" +
            "<p:sldLayoutId id=\"2147483651\" r:id=\"rIdL3\"/></p:sldLayoutIdLst></p:sldMaster>";

        private static string Layout(string type, string name)
        {
            // Each layout gets an empty shape tree, so a slide made from it inherits no
            // placeholder positions or text styles, unlike PowerPoint's layouts, which carry their
            // own placeholders.
            return "<p:sldLayout " + Ns + " type=\"" + type + "\" preserve=\"1\"><p:cSld name=\"" + name + "\">" + EmptyTree +
                "</p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>";
        }

        /// <summary>
        /// Slide size of a new presentation: 16:9, 960 x 540 points.
        /// </summary>
        private const string PresentationXml =
            "<p:presentation " + Ns + " saveSubsetFonts=\"1\"><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rIdM1\"/></p:sldMasterIdLst>" +
            "<p:sldSz cx=\"12192000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/>" +
            "<p:defaultTextStyle><a:defPPr><a:defRPr lang=\"de-DE\"/></a:defPPr></p:defaultTextStyle></p:presentation>";

        internal static PresentationDocument Create(Stream stream)
        {
            var doc = PresentationDocument.Create(stream, DocumentFormat.OpenXml.PresentationDocumentType.Presentation);
            var presPart = doc.AddPresentationPart();
            Feed(presPart, PresentationXml);

            var masterPart = presPart.AddNewPart<SlideMasterPart>("rIdM1");
            Feed(masterPart, Master);

            var themePart = masterPart.AddNewPart<ThemePart>("rIdT1");
            Feed(themePart, Theme);
            presPart.AddPart(themePart, "rIdT1");

            // Only three layouts are added, where a new PowerPoint presentation on the Office
            // theme has eleven.
            AddLayout(masterPart, "rIdL1", Layout("blank", "Leer"));
            AddLayout(masterPart, "rIdL2", Layout("tx", "Titel und Text"));
            AddLayout(masterPart, "rIdL3", Layout("chart", "Titel und Diagramm"));

            return doc;
        }

        private static void AddLayout(SlideMasterPart masterPart, string id, string xml)
        {
            var layoutPart = masterPart.AddNewPart<SlideLayoutPart>(id);
            Feed(layoutPart, xml);
            layoutPart.AddPart(masterPart);
        }

        private static void Feed(OpenXmlPart part, string xml)
        {
            using (var s = part.GetStream(FileMode.Create, FileAccess.Write))
            {
                var bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
                s.Write(bytes, 0, bytes.Length);
            }
        }

        internal static string SlideXml(string shapes)
        {
            return "<p:sld " + Ns + "><p:cSld>" + EmptyTree.Replace("</p:spTree>", shapes + "</p:spTree>") +
                "</p:cSld><p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sld>";
        }

        internal static string PlaceholderXml(int id, string name, string type, int idx, long x, long y, long cx, long cy)
        {
            string ph = "<p:ph type=\"" + type + "\"" + (idx > 0 ? " idx=\"" + idx + "\"" : "") + "/>";
            return "<p:sp><p:nvSpPr><p:cNvPr id=\"" + id + "\" name=\"" + name + "\"/><p:cNvSpPr><a:spLocks noGrp=\"1\"/></p:cNvSpPr>" +
                "<p:nvPr>" + ph + "</p:nvPr></p:nvSpPr><p:spPr><a:xfrm><a:off x=\"" + x + "\" y=\"" + y + "\"/><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\"/></a:xfrm></p:spPr>" +
                "<p:txBody><a:bodyPr/><a:lstStyle/><a:p><a:endParaRPr lang=\"de-DE\"/></a:p></p:txBody></p:sp>";
        }

        internal static string PictureXml(int id, string name, string relId, long x, long y, long cx, long cy)
        {
            return "<p:pic " + Ns + "><p:nvPicPr><p:cNvPr id=\"" + id + "\" name=\"" + name + "\"/><p:cNvPicPr><a:picLocks/></p:cNvPicPr><p:nvPr/></p:nvPicPr>" +
                "<p:blipFill><a:blip r:embed=\"" + relId + "\"/><a:stretch><a:fillRect/></a:stretch></p:blipFill>" +
                "<p:spPr><a:xfrm><a:off x=\"" + x + "\" y=\"" + y + "\"/><a:ext cx=\"" + cx + "\" cy=\"" + cy + "\"/></a:xfrm>" +
                "<a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></p:spPr></p:pic>";
        }
    }
}
