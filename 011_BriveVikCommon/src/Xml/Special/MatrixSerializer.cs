/*
 * Holds a 2D matrix as six floats so it can be written to and read from XML attributes named m11,
 * m12, m21, m22, dx and dy. The Matrix property converts between these fields and a Matrix object,
 * and ReadXml and WriteXml move the same fields to and from XML.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special {
    /// <summary>
    /// Serializes and deserializes a matrix.;
    /// </summary>
    public class MatrixSerializer : MarshalByRefObject, IXmlSerializable {
        /// <summary>
        /// Accesses the matrix for this instance.;
        /// </summary>
        public Matrix Matrix {
            get {
                // Each read builds a new Matrix, so changes to the returned object do not reach
                // the stored fields.
                return new Matrix(m11, m12, m21, m22, dx, dy);
            }
            set {
                if (value == null) throw new ArgumentNullException("value", "201410301514");
                // Elements is read by position: indexes 0 to 5 map to m11, m12, m21, m22, dx and
                // dy, matching the order the constructor above takes them in.
                m11 = value.Elements[0];
                m12 = value.Elements[1];
                m21 = value.Elements[2];
                m22 = value.Elements[3];
                dx = value.Elements[4];
                dy = value.Elements[5];
            }
        }
        public XmlSchema GetSchema() {
            return null;
        }
        public void ReadXml(XmlReader reader) {
            var r = new LTXmlReaderHelper(reader);
            // A missing attribute reads as 0, so an element with no attributes yields an all-zero
            // matrix rather than an identity.
            m11 = r.GetAttribute("m11", 0f);
            m12 = r.GetAttribute("m12", 0f);
            m21 = r.GetAttribute("m21", 0f);
            m22 = r.GetAttribute("m22", 0f);
            dx = r.GetAttribute("dx", 0f);
            dy = r.GetAttribute("dy", 0f);
            r.ReadElements(null);
            return;
        }
        public void WriteXml(XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("m11", m11);
            w.WriteAttributeString("m12", m12);
            w.WriteAttributeString("m21", m21);
            w.WriteAttributeString("m22", m22);
            w.WriteAttributeString("dx", dx);
            w.WriteAttributeString("dy", dy);
            return;
        }
        /// <summary>
        /// The eleements of the matrix.;
        /// </summary>
        protected float m11, m12, m21, m22, dx, dy;
    }
}
