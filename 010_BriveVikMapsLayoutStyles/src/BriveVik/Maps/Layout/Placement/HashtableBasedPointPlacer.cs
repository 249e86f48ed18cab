/*
 * Stores one point per key in a dictionary and round-trips it through XML. The XML has a KeyType
 * attribute and one Item element per entry, with the key as a string and x/y attributes.
 * PointF.Empty doubles as "no position": GetPosition returns it for unknown keys, and SetPosition
 * removes the key when given it. Keys must implement IConvertible because serialization converts
 * them to strings with invariant number formatting and back to the recorded key type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using System.Xml.Serialization;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Placement {
    public class HashtableBasedPointPlacer
        : IResettablePointPlacer, IPointPlacer, IXmlSerializable {
        Dictionary<object, PointF> m_placements = new Dictionary<object, PointF>();

        public IEnumerable<object> StoredKeys {
            get { return m_placements.Keys; }
        }
        public PointF GetPosition(object key) {
            // Rejects non-convertible keys even on lookup, matching the rule that SetPosition
            // enforces.
            if (!(key is IConvertible)) {
                throw new ArgumentException("27648198: Objekt muss IConvertible implementieren", nameof(key));
            }
            PointF result;
            if (!m_placements.TryGetValue(key, out result))
                return PointF.Empty;
            return result;
        }

        public void SetPosition(object key, PointF fpt) {
            if (!(key is IConvertible)) {
                throw new ArgumentException("27648199: Objekt muss IConvertible implementieren", nameof(key));
            }
            // A stored Empty would look the same as a missing key in GetPosition, so Empty clears
            // the entry instead.
            if (fpt.IsEmpty) {
                m_placements.Remove(key);
                return;
            }
            m_placements[key] = fpt;
        }
        public bool IsEmpty {
            get { return m_placements.Count == 0; }
        }
        public void ResetPosition(object key) {
            if (!(key is IConvertible)) {
                throw new ArgumentException("27648199: Objekt muss IConvertible implementieren", nameof(key));
            }
            m_placements.Remove(key);
        }
        public void ResetAll() {
            m_placements.Clear();
        }



        public delegate PointF TransformPoint(PointF pt);
        /// <summary>
        /// Iterates over a snapshot because SetPosition changes the dictionary; a transform that
        /// returns Empty removes that entry.
        /// </summary>
        public void TransformAll(TransformPoint transform) {
            foreach (var kvp in m_placements.ToList()) {
                SetPosition(kvp.Key, transform(kvp.Value));
            }
        }
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// One serialized entry: the key already converted to a string, and coordinates as float
        /// attributes that read back as 0 when missing.
        /// </summary>
        class SavedEntry : IXmlSerializable {
            public string Key { get; set; }
            public float X { get; set; }
            public float Y { get; set; }

            public XmlSchema GetSchema() {
                return null;
            }
            public void ReadXml(XmlReader reader) {
                var helper = new LTXmlReaderHelper(reader);
                Key = helper.GetAttribute("key");
                X = helper.GetAttribute("x", 0f);
                Y = helper.GetAttribute("y", 0f);
                helper.ReadElements(null);
            }
            public void WriteXml(XmlWriter writer) {
                var helper = new LTXmlWriterHelper(writer);
                helper.WriteAttributeString("key", Key);
                helper.WriteAttributeString("x", X);
                helper.WriteAttributeString("y", Y);

                helper.WriteBaseClass(null);
            }




        }

        public void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // The recorded name is a FullName without an assembly, so Type.GetType resolves it
            // only for core library types or types of this assembly.
            Type tKey = Type.GetType(helper.GetAttribute("KeyType", string.Empty));
            // Existing positions are discarded, so reading replaces the contents rather than
            // merging.
            m_placements.Clear();

            // Every child element is parsed as a SavedEntry and its key is converted back to the
            // recorded type; entries whose key converts to null are skipped.
            helper.AddCustomHandler("*", rdr => {
                var se = new SavedEntry();
                se.ReadXml(rdr);

                var key = Convert.ChangeType(se.Key, tKey, CultureInfo.InvariantCulture.NumberFormat);
                TraceHelper.Assert(key != null);
                if (key != null) {
                    m_placements[key] = new PointF(se.X, se.Y);
                }
            });

            helper.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            // The key type is taken from whichever key the dictionary enumerates first, so all
            // keys are read back as that type; if that fails, string is recorded.
            if (m_placements.Keys.Count > 0) {
                try {
                    var enumerator = (System.Collections.IEnumerator)m_placements.Keys.GetEnumerator();
                    enumerator.MoveNext();
                    var k = enumerator.Current;
                    helper.WriteAttributeString("KeyType", k.GetType().FullName);
                }
                catch {
                    helper.WriteAttributeString("KeyType", typeof(string).FullName);
                }
            }
            // Keys that cannot be converted to a string are reported and left out, while the other
            // entries are still written.
            foreach (var key in m_placements.Keys) {
                try {
                    var k = (string)Convert.ChangeType(key, typeof(string), CultureInfo.InvariantCulture.NumberFormat);
                    var se = new SavedEntry();
                    se.Key = k;
                    se.X = m_placements[key].X;
                    se.Y = m_placements[key].Y;
                    helper.Write("Item", se,
                        new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true }
                        );
                }
                catch (Exception ex) {
                    ex.TraceAndReportError();
                }
            }
            helper.WriteBaseClass(null);
        }
    }
}
