/*
 * Splits the plane into equal rectangular cells anchored at Pivot, with each cell the size of
 * RasterWidth. FindCell turns a point into an integer RasterLocation by flooring, and
 * GetCellBounds turns a location back into that cell's rectangle, so a point lies inside the
 * bounds of the cell it maps to. RasterLocation compares by value and round-trips through the text
 * form "[x,y]". ReadXml and WriteXml store the pivot and size as four attributes.
 */
namespace BriveVik.Maps.Analysis.Common
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using BriveVik.Common.Collections;
    using BriveVik.Common.Logging;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;

    [DebuggerDisplay("Pivot = {Pivot}, RasterWidth = {RasterWidth.Width}, RasterHeight = {RasterWidth.Height}")]
    public class Rasterizer : IXmlSerializable
    {
        private PointF m_pivot;
        /// <summary>
        /// Holds both the cell width and the cell height, despite its name.
        /// </summary>
        private SizeF m_rasterWidth;

        public PointF Pivot
        {
            get
            {
                return this.m_pivot;
            }

            set
            {
                this.m_pivot = value;
            }
        }

        public SizeF RasterWidth
        {
            get
            {
                return this.m_rasterWidth;
            }

            set
            {
                // Both sides must be strictly positive, because FindCell divides by them.
                if (value.Width <= 0 || value.Height <= 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "RasterWidth muss größer 0 sein.");
                }

                this.m_rasterWidth = value;
            }
        }

        /// <summary>
        /// Example: pivot (100, 50), size 10×20 and location (2, -1) give a cell at (120, 30) of
        /// size 10×20. Negative indices address cells before the pivot.
        /// </summary>
        public RectangleF GetCellBounds(RasterLocation l)
        {
            return new RectangleF(
                new PointF
                    {
                        X = this.Pivot.X + (l.X * this.RasterWidth.Width),
                        Y = this.Pivot.Y + (l.Y * this.RasterWidth.Height)
                    },
                this.RasterWidth);
        }

        public RasterLocation FindCell(PointF fpt)
        {
            // Guards the divisions below while no size has been set.
            if (this.RasterWidth.IsEmpty)
            {
                throw new Exception("Called FindCell without setting RasterWidth before");
            }

            // Flooring the offset divided by the cell size gives the cell index; exact cell edges
            // belong to the cell that starts there. Example: pivot 0, width 10: x = 17 gives 1.7,
            // which floors to 1; x = 10 gives 1.0, which is 1; x = 25 gives 2.5, which is 2.
            return new RasterLocation
                        {
                            X = (int)Math.Floor((fpt.X - this.Pivot.X) / this.RasterWidth.Width),
                            Y = (int)Math.Floor((fpt.Y - this.Pivot.Y) / this.RasterWidth.Height)
                        };
        }

        [TypeConverter(typeof(RasterLocationTypeConverter))]
        public struct RasterLocation
        {
            public int X;

            public int Y;

            public override string ToString()
            {
                return string.Format("[{0},{1}]", this.X, this.Y);
            }

            /// <summary>
            /// Only a boxed RasterLocation with the same X and Y is equal; null and other types
            /// return false.
            /// </summary>
            public override bool Equals(object obj)
            {
                RasterLocation other;
                if (obj is RasterLocation)
                {
                    other = (RasterLocation)obj;
                }
                else
                {
                    return false;
                }

                return this.X == other.X && this.Y == other.Y;
            }

            public override int GetHashCode()
            {
                // Equal locations always get equal hashes. Example: X = 1, Y = 2 gives the
                // constant XOR 1 XOR 2, which is the constant XOR 3.
                int hash = 0x57A439;
                hash ^= this.X.GetHashCode();
                hash ^= this.Y.GetHashCode();
                return hash;
            }

            /// <summary>
            /// Inverse of ToString. Example: "[3,-4]" loses its brackets to become "3,-4", which
            /// splits into X = 3 and Y = -4. Null, text the pattern does not match, or a part that
            /// is not an int throws ArgumentException.
            /// </summary>
            public static RasterLocation FromString(string s)
            {
                Regex re = new Regex(@"\[-?\d+,-?\d+\]");
                if (s == null || !re.IsMatch(s))
                {
                    throw new ArgumentException();
                }

                string[] parts = s.Substring(1, s.Length - 2).Split(',');
                int x = 0;
                int y = 0;
                if (parts.Length != 2 || !int.TryParse(parts[0], out x))
                {
                    throw new ArgumentException();
                }

                if (parts.Length != 2 || !int.TryParse(parts[1], out y))
                {
                    throw new ArgumentException();
                }

                return new RasterLocation { X = x, Y = y };
            }
        }

        /// <summary>
        /// ConvertTo throws InvalidOperationException for every value and destination type.
        /// </summary>
        public class RasterLocationTypeConverter : TypeConverter
        {
            public override object ConvertTo(
                ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns null, as IXmlSerializable allows; the shape of the element is defined only by
        /// ReadXml and WriteXml.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);

            // Each field is assigned directly and receives its current value as the default
            // argument. This path skips the positive-size check in the RasterWidth setter.
            this.m_pivot.X = readerHelper.GetAttribute("Pivot_X", this.Pivot.X);
            this.m_pivot.Y = readerHelper.GetAttribute("Pivot_Y", this.Pivot.Y);
            this.m_rasterWidth.Width = readerHelper.GetAttribute("Raster_Width", this.RasterWidth.Width);
            this.m_rasterWidth.Height = readerHelper.GetAttribute("Raster_Height", this.RasterWidth.Height);

            readerHelper.ReadElements(null);
        }

        /// <summary>
        /// Writes only attributes, using the same four names that ReadXml reads.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);

            writerHelper.WriteAttributeString("Pivot_X", this.Pivot.X);
            writerHelper.WriteAttributeString("Pivot_Y", this.Pivot.Y);
            writerHelper.WriteAttributeString("Raster_Width", this.RasterWidth.Width);
            writerHelper.WriteAttributeString("Raster_Height", this.RasterWidth.Height);
        }
    }
}
