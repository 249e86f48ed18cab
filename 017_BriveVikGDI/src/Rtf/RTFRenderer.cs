/*
 * Static helpers load an RTF string into one shared, lazily created rich text box and read a
 * result back from it. The result is a measured height, a drawing onto a Graphics, the plain text,
 * or RTF with placeholder keys replaced. Every call overwrites the control's content, so the calls
 * share state and must not overlap.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.GDI.Rtf
{
    public class RTFRenderer
    {
        /// <summary>
        /// Whichever method runs first creates the holder, and all of them reuse it afterwards.
        /// </summary>
        static PrintableRichTextBoxHolder s_pHolder;

        public static int MeasureHeight(Graphics Graphics, string s, int Width)
        {
            if (s_pHolder == null)
            {
                s_pHolder = new PrintableRichTextBoxHolder();
            }

            s_pHolder.richTextBox1.Rtf = s;
            return s_pHolder.richTextBox1.MeasureHeight(Graphics, Width);
        }

        public static void Render(Graphics Graphics, string s, Rectangle destination)
        {
            if (s_pHolder == null)
            {
                s_pHolder = new PrintableRichTextBoxHolder();
            }
            // Because the holder is shared, this setting stays off for every later call too.
            s_pHolder.richTextBox1.DetectUrls = false;
            s_pHolder.richTextBox1.Rtf = s;
            s_pHolder.richTextBox1.FormatRange(Graphics, destination);
        }

        public static string GetPlainText(string rtf)
        {
            if (s_pHolder == null)
            {
                s_pHolder = new PrintableRichTextBoxHolder();
            }
            s_pHolder.richTextBox1.Rtf = rtf;
            return s_pHolder.richTextBox1.Text;
        }

        public static string ReplaceTags(string rtf, List<KeyValuePair<string, string>> values)
        {
            if (s_pHolder == null)
            {
                s_pHolder = new PrintableRichTextBoxHolder();
            }
            s_pHolder.richTextBox1.Rtf = rtf;
            foreach (var item in values)
            {
                // Only the first occurrence of each key is replaced, searched in text already
                // edited by earlier pairs. Listing "{a}" twice therefore replaces two occurrences
                // in turn. A value containing a later key lets that key match inside it.
                int i = s_pHolder.richTextBox1.Text.IndexOf(item.Key);
                if (i >= 0)
                {
                    s_pHolder.richTextBox1.SelectionStart = i;
                    s_pHolder.richTextBox1.SelectionLength = item.Key.Length;
                    s_pHolder.richTextBox1.SelectedText = item.Value;
                }
            }
            return s_pHolder.richTextBox1.Rtf;
        }

    }
}
