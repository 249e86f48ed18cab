// Stand-in for Microsoft.Office.Interop.PowerPoint._Presentation/Presentation and PageSetup of the PowerPoint interop
// assembly: one presentation held in memory as an Open XML package (DocumentFormat.OpenXml), saved as .pptx.
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using P = DocumentFormat.OpenXml.Presentation;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// A presentation. Every change is written into the package at once; SaveAs writes the file.
    /// </summary>
    public class _Presentation
    {
        private readonly Presentations m_Owner;
        private PresentationDocument m_Doc;
        private MemoryStream m_Stream;
        private readonly PageSetup m_PageSetup;
        private readonly Slides m_Slides;
        private readonly SlideShowSettings m_SlideShowSettings = new SlideShowSettings();

        internal _Presentation(Presentations owner, PresentationDocument doc, MemoryStream stream, string fullName)
        {
            m_Owner = owner;
            m_Doc = doc;
            m_Stream = stream;
            FullName = fullName;
            m_PageSetup = new PageSetup(this);
            m_Slides = new Slides(this);
        }

        /// <summary>
        /// File the presentation was opened from or last saved to; null while untitled.
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// Design template applied with <see cref="ApplyTemplate"/>.
        /// </summary>
        public string TemplateName { get; private set; }

        internal PresentationPart Part
        {
            get
            {
                if (m_Doc == null)
                    throw new InvalidOperationException("The presentation is closed.");
                return m_Doc.PresentationPart;
            }
        }

        public PageSetup PageSetup => m_PageSetup;

        public Slides Slides => m_Slides;

        public SlideShowSettings SlideShowSettings => m_SlideShowSettings;

        /// <summary>
        /// Takes a design template (.pot/.potx) for the presentation. The stand-in checks the file
        /// and keeps its name; the template's design itself is not carried over.
        /// </summary>
        public void ApplyTemplate(string FileName)
        {
            if (string.IsNullOrEmpty(FileName) || !File.Exists(FileName))
                throw new FileNotFoundException("The design template does not exist.", FileName);

            TemplateName = FileName;
        }

        /// <summary>
        /// Writes the presentation as a .pptx package (the stand-in writes the Open XML format
        /// under any file name).
        /// </summary>
        public void SaveAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault,
            MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            if (string.IsNullOrEmpty(FileName))
                throw new ArgumentNullException("FileName");

            var part = Part;
            part.Presentation.Save();

            // The package is cloned into a new memory stream and written from there, so the file
            // is complete and this presentation stays open for more changes.
            using (var copy = new MemoryStream())
            {
                using (m_Doc.Clone(copy, true))
                {
                }
                File.WriteAllBytes(FileName, copy.ToArray());
            }

            FullName = FileName;
        }

        /// <summary>
        /// Closes the presentation without saving.
        /// </summary>
        public void Close()
        {
            if (m_Doc != null)
            {
                m_Doc.Dispose();
                m_Doc = null;
            }
            if (m_Stream != null)
            {
                m_Stream.Dispose();
                m_Stream = null;
            }
            m_Owner.Remove((Presentation)this);
        }

        internal P.SlideSize SlideSize
        {
            get
            {
                var pres = Part.Presentation;
                var size = pres.SlideSize;
                if (size == null)
                {
                    size = new P.SlideSize { Cx = 12192000, Cy = 6858000 };
                    pres.SlideSize = size;
                }
                return size;
            }
        }

        internal P.NotesSize NotesSize
        {
            get
            {
                var pres = Part.Presentation;
                var size = pres.NotesSize;
                if (size == null)
                {
                    size = new P.NotesSize { Cx = 6858000, Cy = 9144000 };
                    pres.NotesSize = size;
                }
                return size;
            }
        }
    }

    /// <summary>
    /// The presentation as <see cref="Presentations"/> hands it out.
    /// </summary>
    public sealed class Presentation : _Presentation
    {
        internal Presentation(Presentations owner, PresentationDocument doc, MemoryStream stream, string fullName)
            : base(owner, doc, stream, fullName)
        {
        }
    }

    /// <summary>
    /// Slide and notes page size of a presentation, in points.
    /// </summary>
    public class PageSetup
    {
        private readonly _Presentation m_Pres;

        internal PageSetup(_Presentation pres)
        {
            m_Pres = pres;
        }

        public float SlideWidth
        {
            get { return m_Pres.SlideSize.Cx.Value / (float)NewPresentation.EmuPerPoint; }
            set
            {
                var size = m_Pres.SlideSize;
                size.Cx = (int)Math.Round(value * NewPresentation.EmuPerPoint);
                size.Type = null;
            }
        }

        public float SlideHeight
        {
            get { return m_Pres.SlideSize.Cy.Value / (float)NewPresentation.EmuPerPoint; }
            set
            {
                var size = m_Pres.SlideSize;
                size.Cy = (int)Math.Round(value * NewPresentation.EmuPerPoint);
                size.Type = null;
            }
        }

        /// <summary>
        /// Landscape when the slide is at least as wide as high; setting the other orientation
        /// swaps width and height.
        /// </summary>
        public MsoOrientation SlideOrientation
        {
            get
            {
                var size = m_Pres.SlideSize;
                return size.Cx.Value >= size.Cy.Value ? MsoOrientation.msoOrientationHorizontal : MsoOrientation.msoOrientationVertical;
            }
            set
            {
                if (value == MsoOrientation.msoOrientationMixed || value == SlideOrientation)
                    return;
                var size = m_Pres.SlideSize;
                int cx = size.Cx.Value;
                size.Cx = size.Cy.Value;
                size.Cy = cx;
                size.Type = null;
            }
        }

        public MsoOrientation NotesOrientation
        {
            get
            {
                var size = m_Pres.NotesSize;
                return size.Cx.Value >= size.Cy.Value ? MsoOrientation.msoOrientationHorizontal : MsoOrientation.msoOrientationVertical;
            }
            set
            {
                if (value == MsoOrientation.msoOrientationMixed || value == NotesOrientation)
                    return;
                var size = m_Pres.NotesSize;
                long cx = size.Cx.Value;
                size.Cx = size.Cy.Value;
                size.Cy = cx;
            }
        }
    }
}
