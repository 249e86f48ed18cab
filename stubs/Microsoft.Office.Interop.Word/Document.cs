// Stand-in for Microsoft.Office.Interop.Word._Document/Document/Range/Sections/Section/PageSetup of the Word interop
// assembly: a document held in memory as sections (page setup, paragraphs, placed pictures) and written as .docx or
// .rtf.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Microsoft.Office.Interop.Word
{
    public class _Document
    {
        private readonly Documents m_Owner;
        internal readonly List<Section> SectionList = new List<Section>();

        internal _Document(Documents owner)
        {
            m_Owner = owner;
            SectionList.Add(new Section(this, new PageSetup()));
        }

        /// <summary>
        /// File the document was opened from or last saved to.
        /// </summary>
        public string FullName { get; internal set; }

        /// <summary>
        /// Closes the document; nothing is saved.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            m_Owner.Remove((Document)this);
        }
    }

    /// <summary>
    /// A document. Positions of a <see cref="Range"/> count sections: the stand-in keeps no
    /// character flow, so a range stands for the section at its start.
    /// </summary>
    public sealed class Document : _Document
    {
        internal Document(Documents owner)
            : base(owner)
        {
        }

        public Sections Sections => new Sections(this);

        /// <summary>
        /// Page setup of the first section.
        /// </summary>
        public PageSetup PageSetup => SectionList[0].PageSetup;

        public Shapes Shapes => new Shapes(this);

        /// <summary>
        /// The range from Start to End; missing values mean the start and the end of the document.
        /// </summary>
        public Range Range(ref object Start, ref object End)
        {
            int start = Start is int s ? s : 0;
            int end = End is int e ? e : SectionList.Count;
            return new Range(this, start, end);
        }

        internal Section SectionAt(int position)
        {
            int idx = Math.Max(0, Math.Min(position, SectionList.Count - 1));
            return SectionList[idx];
        }

        /// <summary>
        /// Saves as .docx (format 12, or 0/wdFormatDocument: the stand-in writes the Open XML
        /// format for .doc names too) or as .rtf (wdFormatRTF).
        /// </summary>
        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            string filename = (string)FileName;
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException("FileName");

            int format = FileFormat == null || FileFormat == Missing.Value ? -1 : Convert.ToInt32(FileFormat);
            bool rtf = format == (int)WdSaveFormat.wdFormatRTF
                || (format < 0 && Path.GetExtension(filename).Equals(".rtf", StringComparison.OrdinalIgnoreCase));

            if (rtf)
                RtfWriter.Write(this, filename);
            else
                DocxWriter.Write(this, filename);

            FullName = filename;
        }
    }

    /// <summary>
    /// A range of the document (see <see cref="Document"/> for what its positions count).
    /// </summary>
    public class Range
    {
        private readonly Document m_Doc;

        internal Range(Document doc, int start, int end)
        {
            m_Doc = doc;
            Start = start;
            End = end;
        }

        internal Document Document => m_Doc;

        public int Start { get; set; }

        public int End { get; set; }

        /// <summary>
        /// A section break (next page) starts a new section at the end of the document, with the
        /// page setup of the section before it.
        /// </summary>
        public void InsertBreak(ref object Type)
        {
            int type = Type == null || Type == Missing.Value ? 7 : Convert.ToInt32(Type);
            if (type != (int)WdBreakType.wdSectionBreakNextPage)
                throw new NotSupportedException("Only section breaks (next page) are supported here.");

            var last = m_Doc.SectionList[m_Doc.SectionList.Count - 1];
            m_Doc.SectionList.Add(new Section(m_Doc, last.PageSetup.Clone()));
        }
    }

    /// <summary>
    /// The sections of a document (1-based).
    /// </summary>
    public class Sections
    {
        private readonly Document m_Doc;

        internal Sections(Document doc)
        {
            m_Doc = doc;
        }

        public int Count => m_Doc.SectionList.Count;

        public Section this[int Index] => m_Doc.SectionList[Index - 1];
    }

    /// <summary>
    /// A section: its page setup, its paragraphs and the pictures placed on its page.
    /// </summary>
    public class Section
    {
        internal readonly List<ParagraphModel> Paragraphs = new List<ParagraphModel>();
        internal readonly List<PictureModel> Pictures = new List<PictureModel>();

        internal Section(_Document doc, PageSetup pageSetup)
        {
            PageSetup = pageSetup;
        }

        public PageSetup PageSetup { get; private set; }
    }

    /// <summary>
    /// Paper and margins of a section, in points.
    /// </summary>
    public class PageSetup
    {
        internal PageSetup()
        {
            // A4 with margins of 2.5 cm.
            PageWidth = 595.3f;
            PageHeight = 841.9f;
            LeftMargin = TopMargin = RightMargin = BottomMargin = 70.85f;
            PaperSize = (WdPaperSize)7;
        }

        public WdPaperSize PaperSize { get; set; }

        public float PageWidth { get; set; }

        public float PageHeight { get; set; }

        public float LeftMargin { get; set; }

        public float TopMargin { get; set; }

        public float RightMargin { get; set; }

        public float BottomMargin { get; set; }

        internal PageSetup Clone()
        {
            return (PageSetup)MemberwiseClone();
        }
    }

    internal sealed class ParagraphModel
    {
        public readonly List<RunModel> Runs = new List<RunModel>();
    }

    internal sealed class RunModel
    {
        public string Text;
        public bool Bold;
        public bool Italic;
        public bool Underline;
        /// <summary>
        /// Font size in half points; 0 keeps the default.
        /// </summary>
        public int HalfPoints;
    }

    /// <summary>
    /// A picture placed on the page: position and size in points from the page's top left corner.
    /// </summary>
    internal sealed class PictureModel
    {
        public PictureFile File;
        public float Left;
        public float Top;
        public float Width;
        public float Height;
        public string Name;
        /// <summary>
        /// Outline width in points; 0 means no outline.
        /// </summary>
        public float LineWeight;
        public int? LineColor;
    }
}
