/*
 * Offers clipboard HTML as rich-text elements. FormatSupported accepts only the HTML data format.
 * GetFactory prefers RTF that is already present in the same data object; otherwise it attaches a
 * delegate that converts the HTML through ClipboardHtmlContentToRtf. The conversion renders the
 * HTML in a hidden WebBrowser, copies it through the system clipboard to get RTF, and pastes that
 * into a RichTextBox whose Rtf is returned. Afterwards it puts back the clipboard's earlier text,
 * Unicode text and HTML entries.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using Clipboard = BriveVik.WindowlessComponents.Special.Special.Clipboard;

using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.Factories.WindowlessComponents;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    public class HTMLTextClipboardFormat : Clipboard.IClipboardFormat
    {

        #region IClipboardFormat Members

        public string GetFormatDescription(string Format, IDataObject obj)
        {
            // The description is non-null exactly when the format is HTML.
            if (FormatSupported(Format, obj))
            {
                return ClipboardFormats_Resources.HTML;
            }
            return null;
        }

        public bool FormatSupported(string Format, IDataObject obj)
        {
            return Format == DataFormats.Html;
        }

        # endregion

        /// <summary>
        /// Clipboard HTML begins with a header before the markup; this keeps the text from the
        /// first "&lt;html" on, matched case-insensitively. For example,
        /// "Version:0.9…&lt;HTML&gt;&lt;body&gt;x" gives "&lt;HTML&gt;&lt;body&gt;x". It returns
        /// null for empty input or when no tag is found, and the resource error text if an
        /// exception occurs.
        /// </summary>
        private static string GetHtmlBody(string s)
        {
            try
            {
                if (string.IsNullOrEmpty(s))
                    return null;

                int idx = s.ToLowerInvariant().IndexOf("<html");
                if (idx < 0)
                    return null;

                return s.Substring(idx);
            }
            catch
            {
                return ClipboardFormats_Resources.ErrInvalidHtml;
            }
        }

        public static string HtmlToRtf(string s)
        {
            // Saves the three clipboard entries that the copy below overwrites, so they can be put
            // back afterwards.
            string oldClipboardText = null;
            string oldClipboardTextW = null;
            string oldClipboardHtml = null;

            IDataObject oldDataObject = System.Windows.Forms.Clipboard.GetDataObject();
            if (oldDataObject != null)
            {
                if (oldDataObject.GetDataPresent(DataFormats.Text))
                    oldClipboardText = oldDataObject.GetData(DataFormats.Text) as string;
                if (oldDataObject.GetDataPresent(DataFormats.UnicodeText))
                    oldClipboardTextW = oldDataObject.GetData(DataFormats.UnicodeText) as string;
                if (oldDataObject.GetDataPresent(DataFormats.Html))
                    oldClipboardHtml = oldDataObject.GetData(DataFormats.Html) as string;
            }

            WebBrowser browser = new WebBrowser();
            // Both controls have their handles created up front; neither is ever shown.
            browser.CreateControl();
            RichTextBox rtb = new RichTextBox();
            rtb.CreateControl();
            string result = null;

            try
            {
                // Assigning an empty document gives Document a page to write the HTML into.
                browser.DocumentText = string.Empty;

                browser.Document.Write(s);
                
                browser.Document.ExecCommand("SelectAll", false, null);
                // Select-all followed by copy makes the browser place its rendering on the system
                // clipboard, including an RTF form.
                browser.Document.ExecCommand("Copy", false, null);

                string rtf = System.Windows.Forms.Clipboard.GetData(DataFormats.Rtf)?.ToString();
                if (rtf != null)
                {
                    // Hyperlinks are stripped from that RTF and the cleaned text is written back,
                    // so the paste below picks up the cleaned version.
                    rtf = RTFTextClipboardFormat.RemoveHyperlinks(rtf);
                    System.Windows.Forms.Clipboard.SetData(DataFormats.Rtf, rtf);
                }

                DataFormats.Format df = DataFormats.GetFormat(DataFormats.Rtf);
                // The result is the RichTextBox's own RTF for what it pasted, not the browser's
                // RTF.
                rtb.Paste(df);
                result = rtb.Rtf;
            }
            finally
            {
                rtb.Dispose();
                browser.Dispose();

                // Only formats that were present before are restored; if there were none, the
                // clipboard keeps what the conversion left there. Passing true keeps the data on
                // the clipboard after the application exits.
                DataObject dataObject = new DataObject();
                if (oldClipboardText != null)
                    dataObject.SetData(DataFormats.Text, oldClipboardText);
                if (oldClipboardTextW != null)
                    dataObject.SetData(DataFormats.UnicodeText, oldClipboardTextW);
                if (oldClipboardHtml != null)
                    dataObject.SetData(DataFormats.Html, oldClipboardHtml);

                if (dataObject.GetFormats().Length > 0)
                    System.Windows.Forms.Clipboard.SetDataObject(dataObject, true);
            }

            return result;
        }
        
        /// <summary>
        /// Runs the two steps in order; a null body from GetHtmlBody is passed straight to
        /// HtmlToRtf.
        /// </summary>
        public static string ClipboardHtmlContentToRtf(string sClipbrdHtml)
        {
            string sHtmlBody = GetHtmlBody(sClipbrdHtml);
            string sResult = HtmlToRtf(sHtmlBody);
            return sResult;
        }

        public ElementFactory GetFactory(IDataObject obj, string Format)
        {
            if (!FormatSupported(Format, obj))
                return null;

            
            // The factory is returned even when neither RTF nor HTML can be read, and then it has
            // no RTFText setter.
            RTFTextFactory relatedFactory = new RTFTextFactory();
            // RTF supplied alongside the HTML is used directly, with hyperlinks removed, and the
            // HTML conversion is skipped.
            if (obj.GetDataPresent(DataFormats.Rtf) && obj.GetData(DataFormats.Rtf) != null)
            {
                object data = obj.GetData(DataFormats.Rtf);
                string sRtf = data?.ToString();
                sRtf = RTFTextClipboardFormat.RemoveHyperlinks(sRtf);
                relatedFactory.AddPropertySetter("RTFText", sRtf.ToString());
            }
            else
                if (obj.GetDataPresent(Format) && obj.GetData(Format) != null)
                {
                    var sClipbrdHtml = obj.GetData(Format).ToString();
                    // A Func is passed instead of text, so the browser round trip runs only when
                    // the delegate is invoked, not while the factory is built.
                    relatedFactory.AddPropertySetter("RTFText", new Func<object>(() => {
                        return ClipboardHtmlContentToRtf(sClipbrdHtml);
                    }));
                }

            return relatedFactory;
        }
    }
}
