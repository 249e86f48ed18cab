/*
 * Stores, per element key, the label position the user dragged, and saves these positions as XML.
 * Keys are written as invariant text with their type name and converted back to that type on
 * reading, so restored keys match the elements' keys. Coordinates use the "R" format, so each
 * float reads back to the same value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Drawing;

namespace BriveVik.Maps.Aggregation.Layer.Internal
{
    /// <summary>
    /// The label positions the user dragged, by element key. An element without an entry is
    /// labelled at its computed place (GetTextPoint gives PointF.Empty).
    /// </summary>
    internal class TextPointManager : IXmlSerializable
    {
        private readonly Dictionary<object, PointF> m_points = new Dictionary<object, PointF>();

        public int Count
        {
            get { return m_points.Count; }
        }

        public PointF GetTextPoint(object key)
        {
            PointF pt;
            // A null key and a missing key both give PointF.Empty, so a caller cannot tell a
            // stored PointF.Empty from no entry.
            if (key != null && m_points.TryGetValue(key, out pt))
                return pt;
            return PointF.Empty;
        }

        public void SetTextPoint(object key, PointF pt)
        {
            // Null keys are ignored because a Dictionary cannot hold them.
            if (key == null)
                return;
            // A second call for the same key replaces the earlier position.
            m_points[key] = pt;
        }

        public void RemoveTextPoint(object key)
        {
            if (key != null)
                m_points.Remove(key);
        }

        public void Clear()
        {
            m_points.Clear();
        }

        /// <summary>
        /// Moves every stored position, e.g. into another projection.
        /// </summary>
        public void TransformAll(Func<PointF, PointF> transform)
        {
            // The keys are copied first so the loop does not enumerate the dictionary it writes
            // to; each position is transformed exactly once.
            foreach (object key in new List<object>(m_points.Keys))
                m_points[key] = transform(m_points[key]);
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Each position is one TextPoint element with the key, the key's type, X and Y.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            // Reading replaces all positions instead of merging.
            m_points.Clear();
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement();
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "TextPoint")
                {
                    string strKey = reader.GetAttribute("Key");
                    string strType = reader.GetAttribute("KeyType");
                    // A missing or non-numeric X or Y makes float.Parse throw, which ends the
                    // read.
                    float x = float.Parse(reader.GetAttribute("X"), CultureInfo.InvariantCulture);
                    float y = float.Parse(reader.GetAttribute("Y"), CultureInfo.InvariantCulture);
                    Type t = string.IsNullOrEmpty(strType) ? null : Type.GetType(strType, false);
                    // An unresolvable type name leaves the key as a string, which will not equal a
                    // numeric key.
                    object key = t == null ? (object)strKey : Convert.ChangeType(strKey, t, CultureInfo.InvariantCulture);
                    if (key != null)
                        m_points[key] = new PointF(x, y);
                }
                // Skip leaves the current element together with its content, so other elements are
                // ignored.
                reader.Skip();
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<object, PointF> kv in m_points)
            {
                writer.WriteStartElement("TextPoint");
                writer.WriteAttributeString("Key", Convert.ToString(kv.Key, CultureInfo.InvariantCulture));
                writer.WriteAttributeString("KeyType", kv.Key.GetType().FullName);
                // "R" writes enough digits for float.Parse to restore the same value.
                writer.WriteAttributeString("X", kv.Value.X.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteAttributeString("Y", kv.Value.Y.ToString("R", CultureInfo.InvariantCulture));
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
