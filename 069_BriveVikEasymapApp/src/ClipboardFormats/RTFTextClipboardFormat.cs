/*
 * Turns RTF clipboard data into an RTFTextFactory whose RTFText property is set to the text with
 * hyperlink fields stripped. RemoveHyperlinks works in two passes. The first cuts out each whole
 * {\*\fldinst HYPERLINK ...} group, using IndexOfClosingBracket to find the group's end. The
 * second removes any remaining HYPERLINK "..." instruction text up to its closing quote.
 */
using System;
using System.Windows.Forms;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    public class RTFTextClipboardFormat : IClipboardFormat
    {
        public string GetFormatDescription(string Format, IDataObject obj)
        {
            if (FormatSupported(Format, obj))
                return ClipboardFormats_Resources.FormatierterText;
            return null;
        }

        public bool FormatSupported(string Format, IDataObject obj)
        {
            return Format == DataFormats.Rtf;
        }

        public ElementFactory GetFactory(IDataObject obj, string Format)
        {
            if (!FormatSupported(Format, obj))
                return null;
            var factory = new RTFTextFactory();

            object data = obj.GetData(Format);
            string rtf = data == null ? null : data.ToString();

            // devexpress richtext editor hat onderbare Hyperlink-Felder in den RTF-Text geschoben, die die Ursache für die "unbekannten Daten"-Warnungen sind.
            rtf = RemoveHyperlinks(rtf);
            factory.AddPropertySetter("RTFText", rtf);
            return factory;
        }

        private static int IndexOfClosingBracket(string s, int nStart)
        {
            // Scans from just past an opening brace, so the first '}' that drops the depth below
            // zero closes that brace; nested groups raise and lower nLevel and are skipped over.
            // Returns -1 if the string ends first.
            int nLevel = 0;
            for (int i = nStart; i < s.Length; i++)
            {
                if (s[i] == '{')
                    nLevel++;
                if (s[i] == '}')
                    nLevel--;
                if(nLevel <0)
                    return i;
            }
            return -1;
        }

        public static string RemoveHyperlinks(string rtf)
        {
            if (string.IsNullOrEmpty(rtf))
                return rtf;
            while (true)
            {
                int nIndex = rtf.IndexOf(@"{\*\fldinst HYPERLINK");
                if (nIndex < 0)
                    break;
                // Example: in ab{\*\fldinst HYPERLINK "x"}cd the scan starts after the '{', finds
                // the matching '}', and the splice below leaves abcd.
                int nClosingIndex = IndexOfClosingBracket(rtf, nIndex + 1);
                // An unterminated group stops this pass and leaves the rest of the text as it is.
                if (nClosingIndex < 0)
                    break;
                rtf = rtf.Substring(0, nIndex) + rtf.Substring(nClosingIndex + 1);
            }

            while (true)
            {
                int nIndex = rtf.IndexOf(@"HYPERLINK """);
                if (nIndex < 0)
                    break;
                // The search starts after the opening quote, so the closing quote is found: from
                // the start of HYPERLINK up to and including that quote is removed.
                int nQuoteIndex = rtf.IndexOf('"', nIndex + @"HYPERLINK """.Length);
                if (nQuoteIndex < 0)
                    break;
                rtf = rtf.Substring(0, nIndex) + rtf.Substring(nQuoteIndex + 1);
            }

            return rtf;
        }
    }
}
