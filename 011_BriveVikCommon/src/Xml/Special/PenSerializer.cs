using System;
using BriveVik.Common.Graphics;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special {
    /// <summary>
    /// Serializes and deserializes a pen.;
    /// </summary>
    public class PenSerializer : MarshalByRefObject, IXmlSerializable {
        /// <summary>
        /// Accesses the pen represented by this instance.;
        /// </summary>
        public Pen Pen {
            get {
                // A new Pen is built on every read; the caller owns it and should dispose it.
                var p = new Pen(Color);
                p.Alignment = Alignment;
                p.DashCap = DashCap;
                p.DashStyle = DashStyle;
                p.EndCap = EndCap;
                p.LineJoin = LineJoin;
                p.StartCap = StartCap;
                p.DashOffset = DashOffset;
                p.MiterLimit = MiterLimit;
                p.Width = Width;
                // Only set when present, so a pen without a compound array keeps the Pen default.
                if (CompoundArray != null)
                    p.CompoundArray = CompoundArray;

                return p;
            }
            set {
                if (value == null) throw new ArgumentNullException("value", "201410301301");
                Color = value.Color;
                Alignment = value.Alignment;
                DashCap = value.DashCap;
                DashStyle = value.DashStyle;
                EndCap = value.EndCap;
                LineJoin = value.LineJoin;
                StartCap = value.StartCap;
                DashOffset = value.DashOffset;
                MiterLimit = value.MiterLimit;
                Width = value.Width;
                // Holds whatever array the source pen returns; the writer later skips it when it
                // is null or empty.
                CompoundArray = value.CompoundArray;
            }
        }
        public XmlSchema GetSchema() {
            return null;
        }
        public void ReadXml(XmlReader reader) {
            var r = new LTXmlReaderHelper(reader);
            // A missing Color falls back to black; the meaning of the third argument depends on
            // the reader helper.
            Color = r.GetAttribute("Color", Color.Black, true);
            Alignment = r.GetEnumValue<PenAlignment>("Alignment");
            DashCap = r.GetEnumValue<DashCap>("DashCap");
            DashStyle = r.GetEnumValue<DashStyle>("DashStyle");
            EndCap = r.GetEnumValue<LineCap>("EndCap");
            LineJoin = r.GetEnumValue<LineJoin>("LineJoin");
            StartCap = r.GetEnumValue<LineCap>("StartCap");
            DashOffset = r.GetAttribute("DashOffset", 0f);
            // Missing MiterLimit and Width read as 0, not the Pen defaults.
            MiterLimit = r.GetAttribute("MiterLimit", 0f);
            Width = r.GetAttribute("Width", 0f);
            // The count attribute decides how many CompoundArray_i attributes are read; 3 reads
            // CompoundArray_0 to CompoundArray_2. With zero or less, CompoundArray keeps its
            // current value.
            var ccount = r.GetAttribute("CompoundArray_Anzahl", 0);
            if (ccount > 0) {
                var cc = new float[ccount];
                for (int i = 0; i < ccount; i++) {
                    cc[i] = r.GetAttribute(string.Format("CompoundArray_{0}", i), 0f);
                }
                CompoundArray = cc;
            }
            // Consumes the rest of the element so the outer reader continues after this pen.
            r.ReadElements(null);
            return;
        }
        public void WriteXml(XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);
            w.WriteEnumValue<PenAlignment>("Alignment", Alignment);
            w.WriteAttributeString("Color", Color);
            w.WriteEnumValue<DashCap>("DashCap", DashCap);
            w.WriteAttributeString("DashOffset", DashOffset);
            w.WriteEnumValue<DashStyle>("DashStyle", DashStyle);
            w.WriteEnumValue<LineCap>("EndCap", EndCap);
            w.WriteEnumValue<LineJoin>("LineJoin", LineJoin);
            w.WriteAttributeString("MiterLimit", MiterLimit);
            w.WriteEnumValue<LineCap>("StartCap", StartCap);
            w.WriteAttributeString("Width", Width);
            // The count attribute is written only for a non-empty array, which matches the
            // reader's check for a count above zero.
            if (CompoundArray != null && CompoundArray.Length > 0) {
                // Attribute names must match ReadXml exactly, including CompoundArray_Anzahl and
                // the indexed CompoundArray_i names.
                w.WriteAttributeString("CompoundArray_Anzahl", CompoundArray.Length);
                for (int i = 0; i < CompoundArray.Length; i++) {
                    w.WriteAttributeString(string.Format("CompoundArray_{0}", i), CompoundArray[i]);
                }
            }
            return;
        }
        /// <summary>
        /// The pen color.;
        /// </summary>
        protected Color Color { get; set; }
        /// <summary>
        /// Determines the pen alignment.;
        /// </summary>
        protected PenAlignment Alignment { get; set; }
        /// <summary>
        /// Determines the dash cap to use when drawing dashed lines.;
        /// </summary>
        protected DashCap DashCap { get; set; }
        /// <summary>
        /// Determines the dash style used by the pen.;
        /// </summary>
        protected DashStyle DashStyle { get; set; }
        /// <summary>
        /// Determines the cap style used at the end of a line.;
        /// </summary>
        protected LineCap EndCap { get; set; }
        /// <summary>
        /// Determines the join based on the line caps.;
        /// </summary>
        protected LineJoin LineJoin { get; set; }
        /// <summary>
        /// Determines the cap style used at the beginning of a line.;
        /// </summary>
        protected LineCap StartCap { get; set; }
        /// <summary>
        /// Determines the distance from the start of a line to the beginning of a dash pattern.;
        /// </summary>
        protected float DashOffset { get; set; }
        /// <summary>
        /// Determines the limit of the thickness of the join on a mitered corner.;
        /// </summary>
        protected float MiterLimit { get; set; }
        /// <summary>
        /// Determines the width of the pen.;
        /// </summary>
        protected float Width { get; set; }
        /// <summary>
        /// The compound array, to be set (if one exists).;
        /// </summary>
        protected float[] CompoundArray { get; set; }
    }
}
