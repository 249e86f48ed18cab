/*
 * Extension methods that read and write graphics values through the XML helper types. Colours are
 * stored as hexadecimal ARGB text or as decimal integers, and metric floats as a number followed
 * by a unit name. Rectangles, matrices, pens, brushes, fonts and parallelograms are wrapped in
 * serializer objects, written without a type attribute and read back by naming the serializer type
 * explicitly. Images are read from embedded bytes or from a deserialized image object, with a
 * global cache keyed by source.
 */
using System;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing.Printing;
using BriveVik.Common.Threading;
using System.Globalization;
using BriveVik.Common.Graphics.Properties;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Common.Graphics
{
    public static class ExtensionMethods
    {
        public static LTXmlReaderHelper LTReader(this System.Xml.XmlReader reader)
        {
            return new LTXmlReaderHelper(reader);
        }
        public static Color GetAttribute(this LTXmlReaderHelper helper, string name, Color _default, bool oldColor = false)
        {
            string argb = helper.GetAttribute(name);
            if (string.IsNullOrEmpty(argb))
            {
                return _default;
            }
            // With a leading '#' and oldColor set, the rest is parsed as one hex ARGB integer, so
            // "#FF0000FF" gives alpha FF and blue FF. Without oldColor the text goes to
            // ColorTranslator.FromHtml. Errors in this branch are not caught and reach the caller.
            if (argb[0] == '#')
            {
                if (oldColor)
                {
                    argb = argb.Substring(1);
                    int iargb = int.Parse(argb, NumberStyles.AllowHexSpecifier);
                    return Color.FromArgb(iargb);
                }
                return ColorTranslator.FromHtml(argb);
            } 
            // Text without '#' is read as a decimal ARGB integer. A failure is reported and the
            // default returned.
            try
            {
                int iargb = System.Xml.XmlConvert.ToInt32(argb);
                return Color.FromArgb(iargb);
            }
            catch (Exception exc)
            {
                TraceHelper.TraceAndReportError(exc);
                return _default;
            }
        }
        #region ReadDelayed/Write
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<RectangleF> setter)
        {
            // Each ReadDelayed overload gives the helper a callback that unwraps the value from
            // the matching serializer. The setter therefore receives the rectangle, matrix, colour
            // and so on, not the serializer.
            helper.ReadDelayed<RectangleFSerializer>(name, delegate(RectangleFSerializer s) { setter(s.Rect); });
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<Matrix> setter)
        {
            helper.ReadDelayed<MatrixSerializer>(name, delegate(MatrixSerializer s) { setter(s.Matrix); });
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<Color> setter)
        {
            helper.ReadDelayed<ColorSerializer>(name, delegate(ColorSerializer c) { setter(c.Color); });
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<Drawing.Font> setter)
        {
            helper.ReadDelayed<FontSerializer>(name, delegate(FontSerializer f) { setter(f.Font); });
        }
        public static void CheckAutoFontReplacement(this LTXmlReaderHelper helper, Drawing.Font f)
        {
            if (f == null)
            {
                return;
            }
            string rn, sn;
            Drawing.Factories.Instance.GetFontReplacementNames(f, out rn, out sn);
            // No warning is added when the factory names no replacement or the replacement is the
            // font itself.
            if ((rn == null) || rn.Equals(f.Name))
            {
                return;
            }
            string msg = string.Format(Resources.ErrMsgFmtSchriftartFehlt, rn, sn);
            // The replacement name's hash is passed as the key, so fonts mapped to the same
            // replacement pass the same key.
            int hash = rn.GetHashCode();
            helper.AddStatusInfoOnce(XmlStatusInfoType.Warning, Resources.SchriftartenFehlen, msg, hash);
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<Drawing.Pen> setter)
        {
            helper.ReadDelayed<PenSerializer>(name, delegate(PenSerializer s) { setter(s.Pen); });
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<ParallelogramF> setter)
        {
            helper.ReadDelayed<ParallelogramFSerializer>(name, delegate(ParallelogramFSerializer s) { setter(s.ParallelogramF); });
        }
        public static void ReadDelayed(this LTXmlReaderHelper helper, string name, Action<Drawing.Brush> setter)
        {
            helper.ReadDelayed<BrushSerializer>(name, delegate(BrushSerializer s) { setter(s.Brush); });
        }
        public static void ReadDelayedLazy(this LTXmlReaderHelper helper, string name, Action<Drawing.Brush> setter)
        {
            helper.ReadDelayedLazy<BrushSerializer>(name, delegate(BrushSerializer s) { setter(s.Brush); });
        }
        public static void ReadDelayedLazy(this LTXmlReaderHelper helper, string name, Action<Drawing.Font> setter)
        {
            helper.ReadDelayedLazy<FontSerializer>(name, delegate(FontSerializer f) { setter(f.Font); });
        }
        public static IImage Read(this LTXmlReaderHelper helper, string name, IImage _defImg, string src)
        {
            // The first, untyped read only chooses the path. Null returns the default, and an
            // XmlReader means the element is reread as raw bytes. Anything else must be an
            // ImageSerializer, or the later cast throws.
            object img = helper.Read(name, (Type)null, null);
            if (img == null)
            {
                return _defImg;
            }
            if (img is System.Xml.XmlReader)
            {
                byte[] imgBytes = helper.Read(name, (byte[])null, false);
                if ((imgBytes == null) || (imgBytes.Length == 0))
                {
                    return _defImg;
                }
                System.IO.Stream s = new System.IO.MemoryStream(imgBytes);
                return ImageSerializer.ImageFromStream(ref s);
            }
            // An image already cached under src wins over the deserialized one. Otherwise a
            // non-null deserialized image is stored under src for later reads.
            IImage rimg = TransparentImage.GlobalImageCache.GetImage(src, false);
            if (rimg != null)
            {
                return rimg;
            }
            ImageSerializer imgSer = (ImageSerializer)img;
            rimg = imgSer.Image;
            if (rimg != null)
            {
                TransparentImage.GlobalImageCache.PutImage(src, rimg);
            }
            return rimg;
        }
        public static MetricFloat GetAttribute(this LTXmlReaderHelper helper, string name, MetricFloat _default)
        {
            string mfstr = helper.GetAttribute(name);
            MetricFloat rv = _default;
            if (mfstr == null)
            {
                return _default;
            }
            try
            {
                // The text is split at the last space: the part before goes to
                // XmlConvert.ToSingle, and the part after goes to Enum.Parse over MetricUnit. A
                // missing attribute returns the default; any parse failure is reported and also
                // returns the default.
                int pos = mfstr.LastIndexOf(' ');
                if (pos < 0)
                {
                    throw new Exception("MetricFloat falsch serialisiert.");
                }
                float f = System.Xml.XmlConvert.ToSingle(mfstr.Substring(0, pos));
                string units = mfstr.Substring(pos + 1);
                MetricUnit unit = (MetricUnit)Enum.Parse(typeof(MetricUnit), units);
                rv = new MetricFloat(f, unit);
            }
            catch (Exception exc)
            {
                TraceHelper.TraceAndReportError(exc);
            }
            return rv;
        }

        public static LTXmlWriterHelper LTWriter(this System.Xml.XmlWriter writer)
        {
            return new LTXmlWriterHelper(writer);
        }
        public static string ToXmlString(this Color c)
        {
            // ToArgb is formatted as uppercase hex and left-padded to eight digits. For example,
            // ARGB 0x00FF0000 gives 16711680, then "FF0000", then "#00FF0000". GetAttribute with
            // oldColor set parses exactly this form back.
            string theCol = "#" + c.ToArgb().ToString("X").PadLeft(8, '0');
            return theCol;
        }
        public static void WriteAttributeString(this LTXmlWriterHelper helper, string Name, Color c)
        {
            helper.WriteAttributeString(Name, ToXmlString(c));
        }
        public static void Write(this LTXmlWriterHelper helper, string name, RectangleF frt)
        {
            // OmitTypeAttribute leaves the serializer type out of the element, which is why the
            // ReadDelayed overloads name it explicitly. The font, pen and parallelogram overloads
            // reject null, while the matrix and brush overloads pass the value on unchecked.
            helper.Write(name, new RectangleFSerializer() { Rect = frt }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, Matrix m)
        {
            helper.Write(name, new MatrixSerializer() { Matrix = m }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, Color farbe)
        {
            helper.Write(name, new ColorSerializer() { Color = farbe }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, Drawing.Font f)
        {
            if (f == null)
            {
                throw new ArgumentNullException("f");
            }
            helper.Write(name, new FontSerializer() { Font = f }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, Drawing.Pen p)
        {
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }
            helper.Write(name, new PenSerializer() { Pen = p }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, Drawing.Brush br)
        {
            helper.Write(name, new BrushSerializer() { Brush = br }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, ParallelogramF p)
        {
            if (p == null)
            {
                throw new ArgumentNullException("p");
            }
            helper.Write(name, new ParallelogramFSerializer() { ParallelogramF = p }, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }
        public static void Write(this LTXmlWriterHelper helper, string name, IImage img, bool bEmbed, string src)
        {
            // Nothing is written unless the caller or the helper asks for embedding, so a reader
            // then finds no element under this name. Unlike the other Write overloads, this one
            // does not omit the type attribute; the image Read overload reads this element without
            // naming a type.
            if (!bEmbed && !helper.EmbedFiles) return;
            ImageSerializer ims = new ImageSerializer();
            ims.Image = img;
            ims.FilenameHint = src;
            helper.Write(name, ims);
        }
        public static void Write(this LTXmlWriterHelper helper, string name, IImage img, bool bEmbed)
        {
            Write(helper, name, img, bEmbed, null);
        }
        public static void WriteAttributeString(this LTXmlWriterHelper helper, string Name, MetricFloat mf)
        {
            // The value is converted to its current unit and followed by that unit's declared
            // name. Reading it back through Enum.Parse works only if ToDeclaredName yields a
            // MetricUnit member name.
            string w = System.Xml.XmlConvert.ToString(mf.ToScalar(mf.GetCurrentUnit())) + " " + mf.GetCurrentUnit().ToDeclaredName();
            helper.WriteAttributeString(Name, w);
        }
        #endregion
    }
}
