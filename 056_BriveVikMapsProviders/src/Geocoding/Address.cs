/*
 * Holds the parts of an address plus a datasource key, with value equality, cloning and XML
 * attribute serialization. The datasource name is write-only and kept only as its string hash, so
 * equality, hashing, cloning and XML all carry that integer instead of the name. GetHashCode and
 * ToString build the same concatenated text, with a placeholder character for each null field.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.Xml;

namespace BriveVik.Maps.Providers.Geocoding {
    public class Address :ICloneable, IXmlSerializable {

        public string CountryCode;
        public string PostalCode;
        public string Town;
        public string District;
        public string Street;

        /// <summary>
        /// Null maps to 0. Any other name is reduced to its hash, and the name itself is not kept.
        /// </summary>
        private int _GeocodingDatasource;
        public string GeocodingDatasource {
            set { this._GeocodingDatasource = value == null ? 0 : value.GetHashCode(); }
        }

        /// <summary>
        /// Hashes the same text that ToString builds, so addresses that are Equal give equal
        /// strings and equal hashes. Example: datasource 0 with every field null yields "0*#^°~".
        /// </summary>
        public override int GetHashCode() {
            var sb = new StringBuilder();
            sb.Append(_GeocodingDatasource.ToString());
            sb.Append(this.CountryCode == null ? "*" : this.CountryCode);
            sb.Append(this.PostalCode == null ? "#" : this.PostalCode);
            sb.Append(this.Town == null ? "^" : this.Town);
            sb.Append(this.District == null ? "°" : this.District);
            sb.Append(this.Street == null ? "~" : this.Street);
            return sb.ToString().GetHashCode();
        }

        /// <summary>
        /// Compares the datasource key first, then each field with object.Equals, which treats two
        /// nulls as equal and compares strings by value. Any non-Address argument, including null,
        /// gives false.
        /// </summary>
        public override bool Equals(object obj) {
            var a = obj as Address;
            if (a == null) {
                return false;
            }
            if (this._GeocodingDatasource != a._GeocodingDatasource) return false;
            if (!object.Equals(this.Street, a.Street)) return false;
            if (!object.Equals(this.Town, a.Town)) return false;
            if (!object.Equals(this.PostalCode, a.PostalCode)) return false;
            if (!object.Equals(this.CountryCode, a.CountryCode)) return false;
            if (!object.Equals(this.District, a.District)) return false;
            return true;
        }


        /// <summary>
        /// Produces the raw key text used for hashing, with no separators, so it is not meant as a
        /// readable address.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.Append(_GeocodingDatasource.ToString());
            sb.Append(this.CountryCode == null ? "*" : this.CountryCode);
            sb.Append(this.PostalCode == null ? "#" : this.PostalCode);
            sb.Append(this.Town == null ? "^" : this.Town);
            sb.Append(this.District == null ? "°" : this.District);
            sb.Append(this.Street == null ? "~" : this.Street);
            return sb.ToString();
        }


        /// <summary>
        /// Copies every field, including the private datasource key, which a caller could not set
        /// without the original name.
        /// </summary>
        public object Clone() {
            Address r = new Address();
            r._GeocodingDatasource = this._GeocodingDatasource;
            r.CountryCode = this.CountryCode;
            r.PostalCode = this.PostalCode;
            r.Town = this.Town;
            r.District = this.District;
            r.Street = this.Street;
            return r;
        }

        #region IXmlSerializable-Member
        /// <summary>
        /// Returning null is allowed by IXmlSerializable when no schema is supplied.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema() {
            return null;
        }
        public void ReadXml(System.Xml.XmlReader reader) {
            var rd = new LTXmlReaderHelper(reader);

            // The DS attribute holds the integer key, not the datasource name.
            this._GeocodingDatasource = rd.GetAttribute("DS",this._GeocodingDatasource);
            this.CountryCode = rd.GetAttribute("Country",this.CountryCode);
            this.PostalCode = rd.GetAttribute("Postal", this.PostalCode);
            this.Town = rd.GetAttribute("Town", this.Town);
            this.District = rd.GetAttribute("District", this.District);
            this.Street = rd.GetAttribute("Street", this.Street);

            rd.ReadElements(null);
        }

        /// <summary>
        /// Writes only attributes, under the same names that ReadXml looks for, and no child
        /// elements.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);

            w.WriteAttributeString("DS", this._GeocodingDatasource);
            w.WriteAttributeString("Country", this.CountryCode);
            w.WriteAttributeString("Postal", this.PostalCode);
            w.WriteAttributeString("Town", this.Town);
            w.WriteAttributeString("District", this.District);
            w.WriteAttributeString("Street", this.Street);
        }

        
        #endregion

    }
}
