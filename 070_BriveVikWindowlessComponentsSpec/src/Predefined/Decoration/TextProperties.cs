/*
 * Holds a font, a text and a stretch flag and serializes them as XML, with Text and Stretch as
 * attributes and Font as a child element.
 */
using BriveVik.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Undo;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration
{
	public struct TextProperties : IXmlSerializable
	{
		public Font m_font;
		public string m_text;
		public bool m_bStretch;

		public TextProperties (Font font, string text, bool bStretch)
		{
			m_font = font;
			m_text = text;
			m_bStretch = bStretch;
		}

		public XmlSchema GetSchema ()
		{
            return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
		    // A missing Stretch attribute reads as false. The font arrives through a callback that
		    // ReadElements runs, so m_font is set only after all child elements are read and stays
		    // null if there is no Font element. It is then passed to CheckAutoFontReplacement.
		    var rh = new LTXmlReaderHelper(reader);

		    m_text = rh.GetAttribute("Text");
		    m_bStretch = rh.GetAttribute("Stretch", false);

            Font fFontGelesen = null;
            rh.ReadDelayed("Font", af => fFontGelesen = af);
            rh.ReadElements(null);

            m_font = fFontGelesen;
            rh.CheckAutoFontReplacement(m_font);
        }

		public void WriteXml(System.Xml.XmlWriter writer)
		{
		    var wh = new LTXmlWriterHelper(writer);

		    wh.WriteAttributeString("Text", m_text);
		    wh.WriteAttributeString("Stretch", m_bStretch);
		    wh.Write("Font", m_font);
        }
	}
}
