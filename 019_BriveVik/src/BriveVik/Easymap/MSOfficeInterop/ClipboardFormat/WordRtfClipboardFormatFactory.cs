/*
 * Builds an RTF text element from a Word file. Create lets the base factory make the element,
 * converts the file to a temporary RTF file through WordToRtfConversion, loads the text and keeps
 * the page's printable size in centimetres. GetDefaultRootSize and GetDefaultRootLocation then
 * size and place the element. Finish corrects its location after creation and, when the parent is
 * a Paper, moves it to the usable area's origin. Only Create sets m_rtfText and m_preferredSize,
 * so GetDefaultRootSize changes the base size only after Create has run.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.IO;
using System.Text;
using BriveVik.Easymap.App.Factories.WindowlessComponents;
using System.Windows.Forms;

namespace BriveVik.Easymap.MSOfficeInterop.ClipboardFormat
{
    public class WordRtfClipboardFormatFactory : RTFTextFactory
    {
        private string m_strWordFile;
        SizeF m_preferredSize;
        RTFTextElement m_rtfText;
        public WordRtfClipboardFormatFactory(string filename)
        {
            this.m_strWordFile = filename;
        }

        /// <summary>
        /// Acts only when a page size and an element exist. The width replaces the base width after
        /// being mapped through the container's measurement transform. The corrected height only
        /// updates m_preferredSize, and the returned height stays the base one. Example: a 16 x
        /// 24.7 cm text area returns the transformed 16 as width.
        /// </summary>
        public override SizeF GetDefaultRootSize(WindowlessContainer ce)
        {
            var defaultSize = base.GetDefaultRootSize(ce);
            if (!m_preferredSize.IsEmpty && m_rtfText!=null)
            {
                // A rectangle of the preferred size at (0, 0) is run through the element's own
                // location correction, and its height is kept.
                var location = new ParallelogramF(new RectangleF(0, 0, m_preferredSize.Width, m_preferredSize.Height));
                location = m_rtfText.GetCorrectedLocation(location);
                m_preferredSize.Height = location.Height;
                defaultSize.Width = m_preferredSize.Width;
                // convert to the current document corrdinates
                var transform = ce.Control.MeasurementTarget.CompositeTransform;
                defaultSize.Width = transform.TransformSize(defaultSize.Width);
            }
            return defaultSize;
        }

        public override PointF GetDefaultRootLocation(WindowlessContainer ce)
        {
            // On a Paper the element starts at the origin of the usable area, converted through
            // the paper's composite transform.
            if (ce is BriveVik.WindowlessComponents.Special.Predefined.Paper)
            {
                var bounds = ce.UsableArea.Transform(ce.CompositeTransform);
                return bounds.Origin;
            }

            return base.GetDefaultRootLocation(ce);
        }

        public override void Finish(object[] createdObjects)
        {
            base.Finish(createdObjects);
            if (m_rtfText != null)
            {
                // The base finish runs first, then the element's current location is passed
                // through the same correction used for sizing.
                m_rtfText.Location = m_rtfText.GetCorrectedLocation(m_rtfText.Location);
                if (m_rtfText.Parent is BriveVik.WindowlessComponents.Special.Predefined.Paper)
                {
                    var rootLocation = m_rtfText.RootLocation;
                    // Uses the same point that GetDefaultRootLocation gives for a Paper, so
                    // created and default placement agree.
                    rootLocation.Origin = GetDefaultRootLocation(m_rtfText.Parent);
                    m_rtfText.RootLocation = rootLocation;
                }
            }
        }

        /// <summary>
        ///     Create
        /// </summary>
        /// <param name="factory">Parent factory, nullable</param>
        /// <returns>Created object</returns>
        public override object Create(WindowlessComponentFactory factory)
        {
            // Returns null when the base factory does not produce an RTFTextElement.
            m_rtfText = base.Create(factory) as RTFTextElement;
            if (m_rtfText == null)
            {
                return null;
            }

            string tmpFile = null;
            // The wait cursor stays up for the whole conversion, which starts Word.
            using (new WaitCursor(Document.Form as Form))
            {
                try
                {
                    var pageSize = new SizeF();
                    // pageSize comes back as printable width and height in centimetres; a null or
                    // empty path means the conversion failed.
                    tmpFile = WordToRtfConversion.SaveToTmpRtf(m_strWordFile, ref pageSize);
                    if (string.IsNullOrEmpty(tmpFile))
                    {
                        return null;
                    }

                    // The file is decoded with Encoding.Default unless a byte-order mark names
                    // another encoding.
                    StreamReader sr = new StreamReader(tmpFile, Encoding.Default, true);
                    string rtf = sr.ReadToEnd();
                    sr.Close();
                    m_rtfText.RTFText = rtf;

                    m_preferredSize = pageSize;
                    return m_rtfText;
                }
                finally
                {
                    // Deletes the temporary RTF file whether reading succeeds or throws; with no
                    // path there is nothing to delete.
                    if (!string.IsNullOrEmpty(tmpFile))
                    {
                        File.Delete(tmpFile);
                    }
                }
            }
        }
    }
}
