/*
 * Recognises Word files placed on the clipboard as a file-name list and hands them to a factory
 * that turns them into RTF text elements. Register adds one instance to ClipboardFormatProvider.
 * After that, FormatSupported, GetFormatDescription and GetFactory each receive a format name and
 * a data object. Each reads the string array stored under that format and looks only at its first
 * entry, accepting the extensions .doc and .docx after lower-casing.
 */
using BriveVik.Common.Logging;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Clipboard;
using System;
using System.IO;
using System.Windows.Forms;

namespace BriveVik.Easymap.MSOfficeInterop.ClipboardFormat
{
    public class WordClipboardFormat : IClipboardFormat
    {
        /// <summary>
        /// A failed registration is traced rather than thrown, so the caller keeps running without
        /// this format.
        /// </summary>
        public static void Register()
        {
            try
            {
                ClipboardFormatProvider.RegisterClipboardFormat(new WordClipboardFormat());
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Returns the lower-cased extension of the first file name, e.g. "C:\Docs\Report.DOCX"
        /// gives ".docx"; returns null when nothing is stored under Format.
        /// </summary>
        string GetExtFormDataObject(string Format, IDataObject obj)
        {
            var filenames = (string[])obj.GetData(Format);
            if (filenames != null)
            {
                string ext = Path.GetExtension(filenames[0]);
                ext = ext.ToLowerInvariant();
                return ext;
            }
            return null;
        }

        string GetFilenameFromDataObject(string Format, IDataObject obj)
        {
            var filenames = (string[])obj.GetData(Format);
            if (filenames != null)
            {
                return filenames[0];
            }
            return null;
        }

        #region IClipboardFormat Members

        /// <summary>
        /// Unlike FormatSupported, this does not check the format name, so it describes any format
        /// whose data is a file-name array starting with a Word file.
        /// </summary>
        public string GetFormatDescription(string Format, IDataObject obj)
        {
            string ext = GetExtFormDataObject(Format, obj);
            if (ext == ".doc" || ext == ".docx")
            {
                return Resources.WordDokument;
            }
            return null;
        }

        /// <summary>
        ///     Determines whether supported or not
        /// </summary>
        public bool FormatSupported(string Format, IDataObject obj)
        {
            // Hier brauchma die Extensiom denn wir verwenden das "FileNameW" Clipboard Format
            if (Format == "FileNameW")
            {
                string ext = GetExtFormDataObject(Format, obj);
                if (ext == ".doc" || ext == ".docx")
                {
                    return true;
                }
            }

            return false;
        }

        public ElementFactory GetFactory(IDataObject obj, string Format)
        {
            if (FormatSupported(Format, obj) == false)
            {
                return null;
            }

            // FormatSupported has already passed here, so this repeated check only guards the
            // choice of factory; null means the input was not accepted.
            string ext = GetExtFormDataObject(Format, obj);
            if (ext == ".doc" || ext == ".docx")
            {
                return new WordRtfClipboardFormatFactory(GetFilenameFromDataObject(Format, obj));
            }

            return null;
        }

        #endregion
    }
}
