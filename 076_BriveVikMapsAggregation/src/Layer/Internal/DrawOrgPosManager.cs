/*
 * Holds the set of element keys whose moved label is drawn with an arrow back to its original
 * place, and saves that set as XML. Each key is written as invariant-culture text with its type's
 * full name. Reading converts the text back to that type, so that a restored key equals the
 * element's own key again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Maps.Aggregation.Layer.Internal
{
    /// <summary>
    /// The element keys whose moved label shows an arrow back to its original position.
    /// A key without an entry shows no arrow.
    /// </summary>
    internal class DrawOrgPosManager : IXmlSerializable
    {
        private readonly HashSet<object> m_keys = new HashSet<object>();

        public int Count
        {
            get { return m_keys.Count; }
        }

        public bool GetShowOrgPosArrow(object key)
        {
            // A null key never shows an arrow.
            return key != null && m_keys.Contains(key);
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Each key is one ShowOrgPos element with the key and the key's type.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // The old keys are dropped first, so reading replaces the set rather than merging into
            // it.
            m_keys.Clear();
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                // An empty element is consumed and leaves the set empty.
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ShowOrgPos")
                {
                    string strKey = reader.GetAttribute("Key");
                    string strType = reader.GetAttribute("KeyType");
                    Type t = string.IsNullOrEmpty(strType) ? null : Type.GetType(strType, false);
                    // If the type name cannot be resolved, the key stays a string, e.g. "42"
                    // instead of the int 42, and will not match an int key.
                    object key = t == null ? (object)strKey : Convert.ChangeType(strKey, t, CultureInfo.InvariantCulture);
                    if (key != null)
                        m_keys.Add(key);
                }
                // Skip moves past the whole current node, so unknown elements and their content
                // are ignored.
                reader.Skip();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (object key in m_keys)
            {
                writer.WriteStartElement("ShowOrgPos");
                writer.WriteAttributeString("Key", Convert.ToString(key, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("KeyType", key.GetType().FullName);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
