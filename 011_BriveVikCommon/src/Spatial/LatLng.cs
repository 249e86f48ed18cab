/*
 * Represents a geographic point as two public double fields and converts it to and from text and
 * XML attributes. The point 0,0 counts as empty: Empty returns it, and ToString turns it into an
 * empty string. FromString accepts either a POINT text with longitude first, or a
 * latitude/longitude pair separated by semicolons or commas. The attached LatLngConverter routes
 * TypeConverter string conversions through FromString and ToString.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Schema;

namespace BriveVik.Common.Spatial
{
    [TypeConverter(typeof(LatLngConverter))]
    public class LatLng : IComparable<LatLng>, IComparable, IXmlSerializable
    {
        public double Lat;
        public double Lon;

        /// <summary>
        /// A new instance is returned on every read, so callers can change the result without
        /// affecting other uses.
        /// </summary>
        public static LatLng Empty 
        { 
            get
            {
                return new LatLng() { Lat = 0, Lon = 0 };
            }
        }

        public override string ToString()
        {
            return ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The provider is not used and the output is always invariant, with two integer digits for
        /// latitude and three for longitude: 7.5 and 12.25 become "07.50000, 012.25000".
        /// </summary>
        public virtual string ToString(IFormatProvider provider)
        {
            if (!IsEmpty)
            {
                return String.Format(CultureInfo.InvariantCulture, 
                    "{0:00.00000}, {1:000.00000}", Lat, Lon);
            }
            return string.Empty;
        }

        public virtual int CompareTo(Object obj)
        {
            // Any object that is not a LatLng is compared as null, which gives -1.
            return CompareTo(obj as LatLng);
        }

        public int CompareTo(LatLng other)
        {
            if (other == null)
            {
                return -1;
            }
            if (Lat == other.Lat && Lon == other.Lon)
            {
                return 0;
            }
            // Returns 1 only when both coordinates are greater; every other unequal pair,
            // including mixed ones, gives -1.
            if (Lat > other.Lat && Lon > other.Lon)
            {
                return 1;
            }
            return -1;
        }


        /// <summary>
        /// A real point at exactly 0,0 cannot be told apart from an empty one.
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                return Lat == 0 && Lon == 0;
            }
        }


        public static LatLng FromString(IFormatProvider provider, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // Well-known-text form such as "POINT(8.5 47.3)": the text after POINT is trimmed of
            // spaces and parentheses, the first number is taken as longitude and the second as
            // latitude. No range check is made on this path.
            if (value.StartsWith("POINT", StringComparison.OrdinalIgnoreCase))
            {
                var arg = value.Substring(5).Trim(' ', '(', ')');
                var args = arg.Split(' ');
                double dLng, dLat;
                if (args.Length >= 2 && double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dLng) && double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dLat))
                {
                    return new LatLng() { Lon = dLng, Lat = dLat };
                }
                return null;
            }
            // Splitting on both characters lets a comma act either as the list separator or as a
            // decimal comma. Two to four parts are accepted; any other count returns null.
            var args_ = value.Split(';',',');
            if (args_.Length < 2 || args_.Length > 4)
            {
                return null;
            }
            //entweder kommt ein ganz einfacher String rein, z.B "37;128" oder wir bekommen "37;31,2;128,7" dann müssen wir zuerst mal zusammensetzen
            string slat = args_.Length > 2 ? args_[0] + "." + args_[1] : args_[0];
            // Parts are rejoined with a point. Four parts, as in "37,5;128,7", give 37.5 and
            // 128.7. Three parts attach the fraction to latitude, so "37,5;128" gives 37.5 and
            // 128. Two parts are used as they stand.
            string slon = args_.Length > 2 ? (args_.Length == 4 ? (args_[2] + "." + args_[3]) : args_[2]) : args_[1];
            double lat, lon;
            if (double.TryParse(slat, NumberStyles.Float, CultureInfo.InvariantCulture, out lat) 
                && 
                double.TryParse(slon, NumberStyles.Float, CultureInfo.InvariantCulture, out lon))
            {
                //range check 
                if (lat < -90 || lat > 90 || lon < -180 || lon > 180)
                {
                    // Latitude outside -90..90 or longitude outside -180..180 returns null rather
                    // than a clamped point.
                    return null;
                }
                return new LatLng() { Lat = lat, Lon = lon };
                
            }
            return null;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Both attributes are read before Skip, because Skip moves the reader past the element.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            Lat = System.Xml.XmlConvert.ToDouble(reader.GetAttribute("Lat"));
            Lon = System.Xml.XmlConvert.ToDouble(reader.GetAttribute("Lon"));
            reader.Skip();
        }

        /// <summary>
        /// Only attributes are written, so the caller owns the enclosing element; the format
        /// matches what ReadXml expects.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Lat", System.Xml.XmlConvert.ToString(this.Lat));
            writer.WriteAttributeString("Lon", System.Xml.XmlConvert.ToString(this.Lon));
        }
        #endregion

    }
}
