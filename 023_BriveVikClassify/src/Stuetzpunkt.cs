/*
 * A support point of a Verlauf: a relative position Anteil with a value of struct type T. Verlauf
 * sorts its points through CompareTo, which orders by Anteil. Clone copies the position and the
 * value. Reading and writing XML put Anteil in an attribute and Wert in an element, and Wert is
 * handled only when T is Color or matches IConvertible.
 */
using System;
using BriveVik.Common;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common.Xml;
using BriveVik.Common.Utilities;

namespace BriveVik.Classify
{
    /// <summary>
    /// Stützpunkt bei der Ermittlung von automatischen Farben/Größen
    /// </summary>
    public class Stuetzpunkt<T> : IComparable, ICloneable, IXmlSerializable where T : struct
    {
        private float m_fAnteil;
        private T m_wert;

        #region Konstruktion
        public Stuetzpunkt()
        {
        }
        /// <summary>
        /// This constructor assigns m_fAnteil directly, so the finiteness check in the Anteil
        /// setter does not apply here.
        /// </summary>
        public Stuetzpunkt(float f, T w)
        {
            m_fAnteil = f;
            m_wert = w;
        }
        #endregion
        #region Eigenschaften
        /// <summary>
        /// relative Position dieses Stützpunktes im gesamten Verlauf (0 bis 1). Deshalb immer zwischen diesem
        /// und letztem/nächstem Stützpunkt interpolieren
        /// </summary>
        public float Anteil
        {
            get
            {
                return m_fAnteil;
            }
            set
            {
                // Values that MathEx.IsFinite rejects throw, so Verlauf never sees them through
                // this setter.
                if (!MathEx.IsFinite(value))
                    throw new ArgumentException("Anteil darf nicht NaN sein.");
                m_fAnteil = value;
            }
        }

        /// <summary>
        /// Der Wert, den der Stützpunkt darstellt
        /// </summary>
        public T Wert
        {
            get
            {
                return m_wert;
            }
            set
            {
                m_wert = value;
            }
        }
        #endregion

        #region IComparable members
        public int CompareTo(object obj)
        {
            // A null or a differently typed object yields -1. Equal Anteil yields 0, so two points
            // at one position keep no defined order when sorted.
            if (obj == null) return -1;
            if (obj.GetType() != this.GetType()) return -1;

            Stuetzpunkt<T> p = (Stuetzpunkt<T>)obj;
            return m_fAnteil.CompareTo(p.m_fAnteil);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // T is a struct, so the value itself is copied into the new point.
            Stuetzpunkt<T> c = new Stuetzpunkt<T>(m_fAnteil, m_wert);
            return c;
        }
        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);


            // The current Anteil serves as the default when the attribute is absent.
            this.m_fAnteil = r.GetAttribute("Anteil", this.m_fAnteil);

            // Reset first, so a missing Wert element or an unsupported T leaves the default value
            // rather than a leftover one.
            this.m_wert = default;

            // Color is tested before IConvertible so that it takes its own read path.
            if (typeof(T) == typeof(Color))
            {
                r.ReadDelayed("Wert", (Color c) => { this.m_wert = (T)Convert.ChangeType(c, typeof(T)); });
            }
            else if (TypeHelpers.MatchType(typeof(T), typeof(IConvertible)))
            {
                r.ReadDelayed<IConvertible>("Wert", c => { this.m_wert = (T)c; }, null);
            }

            // Runs last, after the Wert handlers have been registered with ReadDelayed.
            r.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);

            w.WriteAttributeString("Anteil", this.m_fAnteil);

            w.WriteBaseClass(null);

            // Mirrors ReadXml. For a T that is neither Color nor IConvertible, only the Anteil
            // attribute is written.
            if (typeof(T) == typeof(Color))
            {
                w.Write("Wert", (Color)Convert.ChangeType(this.m_wert, typeof(Color)));
            }
            else if (TypeHelpers.MatchType(typeof(T), typeof(IConvertible)))
            {
                w.WriteConvertible("Wert", (IConvertible)this.m_wert);
            }
        }

        #endregion
        public override string ToString()
        {
            return string.Format("({0},{1})", m_fAnteil, m_wert);
        }
    }
}
