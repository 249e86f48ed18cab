// Stand-in for the Word interop assembly (Microsoft.Office.Interop.Word): writes a document held in memory as RTF,
// as Word's SaveAs with wdFormatRTF does (text with simple formatting, page setup, pictures inline).
using System;
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;

namespace Microsoft.Office.Interop.Word
{
    internal static class RtfWriter
    {
        public static void Write(Document doc, string filename)
        {
            var sb = new StringBuilder();
            // The font table holds only Calibri and no style sheet is written. Word's RTF lists
            // the document's fonts and styles.
            sb.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fswiss Calibri;}}\uc1");

            var first = doc.SectionList[0].PageSetup;
            sb.AppendFormat(@"\paperw{0}\paperh{1}\margl{2}\margr{3}\margt{4}\margb{5}",
                Twips(first.PageWidth), Twips(first.PageHeight), Twips(first.LeftMargin), Twips(first.RightMargin),
                Twips(first.TopMargin), Twips(first.BottomMargin));
            sb.AppendLine();

            for (int i = 0; i < doc.SectionList.Count; i++)
            {
                var section = doc.SectionList[i];
                if (i > 0)
                {
                    var ps = section.PageSetup;
                    sb.AppendFormat(@"\sect\sectd\sbkpage\pgwsxn{0}\pghsxn{1}\marglsxn{2}\margrsxn{3}\margtsxn{4}\margbsxn{5}",
                        Twips(ps.PageWidth), Twips(ps.PageHeight), Twips(ps.LeftMargin), Twips(ps.RightMargin),
                        Twips(ps.TopMargin), Twips(ps.BottomMargin));
                    sb.AppendLine();
                }

                foreach (var para in section.Paragraphs)
                {
                    sb.Append(@"\pard\plain ");
                    foreach (var run in para.Runs)
                    {
                        sb.Append('{');
                        if (run.Bold)
                            sb.Append(@"\b");
                        if (run.Italic)
                            sb.Append(@"\i");
                        if (run.Underline)
                            sb.Append(@"\ul");
                        if (run.HalfPoints > 0)
                            sb.Append(@"\fs").Append(run.HalfPoints);
                        sb.Append(' ').Append(Escape(run.Text)).Append('}');
                    }
                    sb.AppendLine(@"\par");
                }

                foreach (var pic in section.Pictures)
                {
                    // Pictures are written inline after the section's paragraphs, with their page
                    // position and outline ignored, and GIF, BMP and TIFF pictures are left out.
                    // Word writes floating pictures as shapes at their position.
                    string blip = BlipKeyword(pic.File);
                    if (blip == null)
                        continue;
                    sb.AppendFormat(@"\pard\plain {{\pict{0}\picwgoal{1}\pichgoal{2} ", blip, Twips(pic.Width), Twips(pic.Height));
                    sb.AppendLine();
                    AppendHex(sb, pic.File.Data);
                    sb.AppendLine(@"}\par");
                }
            }

            sb.Append('}');
            File.WriteAllText(filename, sb.ToString(), Encoding.ASCII);
        }

        private static long Twips(float pt)
        {
            return (long)Math.Round(pt * 20);
        }

        private static string BlipKeyword(PictureFile file)
        {
            if (file.PartType == ImagePartType.Png)
                return @"\pngblip";
            if (file.PartType == ImagePartType.Jpeg)
                return @"\jpegblip";
            if (file.PartType == ImagePartType.Emf)
                return @"\emfblip";
            if (file.PartType == ImagePartType.Wmf)
                return @"\wmetafile8";
            return null;
        }

        /// <summary>
        /// Escapes RTF control characters; characters above 127 become \uN? escapes.
        /// </summary>
        private static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        sb.Append('\\').Append(c);
                        break;
                    case '\t':
                        sb.Append(@"\tab ");
                        break;
                    case '\v':
                        sb.Append(@"\line ");
                        break;
                    default:
                        if (c > 127)
                            sb.Append(@"\u").Append((short)c).Append('?');
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        private static void AppendHex(StringBuilder sb, byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(data[i].ToString("x2"));
                if (i % 64 == 63)
                    sb.AppendLine();
            }
            sb.AppendLine();
        }
    }
}
