/*
 * Stores a collection of colors that is written to and read from XML as one string element per
 * color. Every entry uses a single serialization mode; on reading, a handler parses each child
 * element's text back into a color, and on writing, each color is turned into text and written
 * without a type attribute.
 */
using System;
using System.Xml.Serialization;
using BriveVik.Common.Collections;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Collections
{
    public class NotifyingColorCollection : NotifyingCollection<Color>
    {
        protected new const int SERMODE_COLOR = 256;

        #region protected NotifyingCollection overrides
        /// <summary>
        /// Ignores the incoming mode, so every entry is handled as a color.
        /// </summary>
        protected override int GetSerModeFromType(int serMode)
        {
            return SERMODE_COLOR;
        }

        protected override void ReadSerModeValue(LTXmlReaderHelper LTReader, int serMode)
        {
            // The "*" handler fires for child elements of any name and appends one color per
            // element.
            LTReader.AddCustomHandler("*", (rdr) =>
            {
                StringElementSerializer ses = new StringElementSerializer();
                ses.ReadXml(rdr);

                m_liste.Add(ColorTranslator.FromHtml(ses.String));
            });
        }

        protected override void WriteSerModeValue(LTXmlWriterHelper LTWriter, int serMode, int i, string tag)
        {
            var c = (Color)this[i];

            // Named colors are stored by their HTML name, others as "#RRGGBB" or, when not opaque,
            // "#AARRGGBB"; FromHtml reads either back.
            string cstring = c.IsNamedColor || c.IsEmpty ? ColorTranslator.ToHtml(c) : ColorHelper.ConvertColorToString(c);
            StringElementSerializer ses = new StringElementSerializer();
            ses.String = cstring;
            LTWriter.Write(tag, ses, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
        }
        #endregion protected NotifyingCollection overrides
    }
}
