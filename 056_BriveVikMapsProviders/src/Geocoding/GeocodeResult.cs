/*
 * A geocoding hit: a latitude and longitude plus the address as corrected by the geocoder,
 * serialized to XML with the coordinates as attributes and the address as a child element.
 */
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.Geocoding {
    public class GeocodeResult :IXmlSerializable {
        public double Lat;
        public double Lon;
        public Address CorrectedAddress;
                
        public GeocodeResult() { }

        /// <summary>
        /// A PointF has X as longitude and Y as latitude, and both floats are widened to double.
        /// </summary>
        public GeocodeResult(PointF pt) {
            this.Lat = pt.Y;
            this.Lon = pt.X;
        }

        #region IXmlSerializable Members
        public XmlSchema GetSchema() {
            return null;
        }

        /// <summary>
        /// The attributes are read before ReadElements, and the Address child is read after it,
        /// mirroring the order WriteXml uses.
        /// </summary>
        public void ReadXml(XmlReader reader) {
            var rd = new LTXmlReaderHelper(reader);
            this.Lat = rd.GetAttribute("Lat", this.Lat);
            this.Lon = rd.GetAttribute("Lon", this.Lon);

            rd.ReadElements(null);
            this.CorrectedAddress = (Address)rd.Read("Address",null);

        }
        
        /// <summary>
        /// The coordinates go out as attributes first, because XML attributes must be written
        /// before any child element such as Address.
        /// </summary>
        public void WriteXml(XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("Lat", this.Lat);
            w.WriteAttributeString("Lon", this.Lon);

            w.Write("Address", this.CorrectedAddress);
        }
        #endregion
    }
}
