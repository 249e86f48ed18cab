// Stand-in for Microsoft.Office.Interop.Word.Documents of the Word interop assembly: new documents in memory, and
// .docx files read through DocumentFormat.OpenXml.
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// The open documents.
    /// </summary>
    public class Documents
    {
        private readonly List<Document> m_Items = new List<Document>();

        internal Documents()
        {
        }

        public int Count => m_Items.Count;

        /// <summary>
        /// A new empty document (A4, margins of 2.5 cm). Templates are not used.
        /// </summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var doc = new Document(this);
            m_Items.Add(doc);
            return doc;
        }

        /// <summary>
        /// Opens a .docx file: its paragraphs (text with bold, italic, underline and size) and its
        /// sections' page setup. Binary .doc files cannot be read here (the call throws).
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog)
        {
            var doc = new Document(this);
            DocxReader.Read((string)FileName, doc);
            doc.FullName = (string)FileName;
            m_Items.Add(doc);
            return doc;
        }

        internal void Remove(Document doc)
        {
            m_Items.Remove(doc);
        }

        internal void CloseAll()
        {
            foreach (var doc in m_Items.ToArray())
            {
                object missing = Missing.Value;
                doc.Close(ref missing, ref missing, ref missing);
            }
        }
    }
}
