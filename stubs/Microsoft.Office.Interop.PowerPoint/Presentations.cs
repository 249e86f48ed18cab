// Stand-in for Microsoft.Office.Interop.PowerPoint.Presentations of the PowerPoint interop assembly: creates and opens
// .pptx/.potx files through DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The open presentations of an <see cref="Application"/>.
    /// </summary>
    public class Presentations
    {
        private readonly Application m_App;
        private readonly List<Presentation> m_Items = new List<Presentation>();

        internal Presentations(Application app)
        {
            m_App = app;
        }

        public int Count => m_Items.Count;

        /// <summary>
        /// A new, empty presentation (16:9, with blank, title-and-text and title-and-chart
        /// layouts).
        /// </summary>
        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            var stream = new MemoryStream();
            var doc = NewPresentation.Create(stream);
            var pres = new Presentation(this, doc, stream, null);
            m_Items.Add(pres);
            return pres;
        }

        /// <summary>
        /// Opens a .pptx/.potx file. It is read into memory, so the file stays free and the
        /// presentation can be saved under the same name. Binary .ppt/.pot files cannot be read
        /// here (IOException/FileFormatException).
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse,
            MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            var stream = new MemoryStream();
            var bytes = File.ReadAllBytes(FileName);
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;

            var doc = PresentationDocument.Open(stream, true);
            var pres = new Presentation(this, doc, stream, Untitled == MsoTriState.msoTrue ? null : FileName);
            m_Items.Add(pres);
            return pres;
        }

        internal void Remove(Presentation pres)
        {
            m_Items.Remove(pres);
        }

        internal void CloseAll()
        {
            foreach (var pres in m_Items.ToArray())
                pres.Close();
        }
    }
}
