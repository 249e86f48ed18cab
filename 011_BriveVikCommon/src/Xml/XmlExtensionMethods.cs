/*
 * Extension helpers that connect strings with the byte-based XML serializer and writer, using
 * UTF-8 in both directions.
 */
using System.IO;
using System.Text;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Common.Xml
{
    public static class XmlExtensionMethods
    {
        #region LTXmlReaderHelper

        /// <summary>
        /// Reads the whole stream as UTF-8. Disposing the StreamReader also closes
        /// serializer.Stream, so the stream cannot be read again afterwards. A null serializer or a
        /// null stream returns _default.
        /// </summary>
        public static string ReadString(this ByteArraySerializer serializer, string _default)
        {
            if (serializer?.Stream == null)
            {
                return _default;
            }

            // ReSharper disable once UseUsingStatement
            using (var sr = new StreamReader(serializer.Stream, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }

        #endregion LTXmlReaderHelper

        #region LTXmlWriterHelper

        /// <summary>
        /// A null value throws from Encoding.UTF8.GetBytes before the writer is called.
        /// </summary>
        public static void WriteStringWithByteSerializer(this LTXmlWriterHelper writer, string Name, string value, bool bCompress, string filenameHint, FolderType folderType, LTXmlWriterHelper.WriteOptions options = null)
        {
            byte[] valueBytes = Encoding.UTF8.GetBytes(value);

            writer.Write(Name, valueBytes, bCompress, filenameHint, folderType, options);
        }

        #endregion LTXmlWriterHelper
    }
}
