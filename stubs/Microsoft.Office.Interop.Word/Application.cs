// Stand-in for Microsoft.Office.Interop.Word._Application/Application of the Word interop assembly: Word is not
// installed here; documents are built in memory and written as .docx/.rtf through DocumentFormat.OpenXml.
using System;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// The Word application: its open documents and unit conversions.
    /// </summary>
    public class _Application
    {
        private readonly Documents m_Documents;

        internal _Application()
        {
            m_Documents = new Documents();
        }

        /// <summary>
        /// The object model version the stand-in follows (Word 2016 and later).
        /// </summary>
        public string Version => "16.0";

        public string Build => "0";

        /// <summary>
        /// Folder of the application; the stand-in has no Word program file there.
        /// </summary>
        public string Path => AppDomain.CurrentDomain.BaseDirectory;

        public Documents Documents => m_Documents;

        public float InchesToPoints(float Inches)
        {
            return Inches * 72f;
        }

        public float PointsToCentimeters(float Points)
        {
            return Points / 72f * 2.54f;
        }

        /// <summary>
        /// Closes every open document; nothing is saved.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            m_Documents.CloseAll();
        }
    }

    public class Application : _Application
    {
        public Application()
        {
        }
    }
}
