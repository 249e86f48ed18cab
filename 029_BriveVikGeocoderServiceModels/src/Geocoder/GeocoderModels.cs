/*
 * Holds the geocoding request and response shapes, plus GeocodeResultQuality, which turns a
 * match-quality string into scores for each address part. A GeocoderRequest carries shared
 * settings and a list of GeocoderRequestItem address queries, each with a required ID. A
 * GeocoderResponse carries GeocoderResponseResult entries, each with its own ID, status and result
 * items. GeocoderGetRequest extends the address item with license, key and result-count fields and
 * has no serializer attributes of its own. Quality scores use -1 for unknown, and ToInt averages
 * only the known parts unless a Total is present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Geocoder
{
    public class GeocodeResultQuality
    {
        /// <summary>
        /// Maps a letter grade to a score: a gives 100, b gives 66, c gives 33 and d gives 0. Any
        /// other character gives -1, the same unknown marker the properties start with.
        /// </summary>
        private static int QualityFromCharacter(char value)
        {
            switch (value)
            {
                case 'a':
                    return 100;
                case 'b':
                    return 66;
                case 'c':
                    return 33;
                case 'd':
                    return 0;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Parses a signed integer with the invariant culture. NumberStyles.Integer allows
        /// surrounding whitespace, so " 90" gives 90, while empty or non-numeric text gives -1.
        /// </summary>
        private static int QualityFromString(string value)
        {
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                return i;
            return -1;
        }

        /// <summary>
        /// Accepts two formats. A string of exactly four characters is read as letter grades in the
        /// order postal, city, street, house number, so "ABCD" is lowercased to "abcd" and gives
        /// 100, 66, 33, 0. Any other string is split on commas: four or more parts fill the same
        /// four fields, a fifth part fills Total, and further parts are ignored. Null, blank input,
        /// or fewer than four parts returns null.
        /// </summary>
        public static GeocodeResultQuality FromString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return null;
            // The length is checked before any commas are looked at, so every four-character
            // input, even "1234", takes the letter path, and characters it does not know become
            // -1.
            if (value.Length == 4)
            {
                value = value.ToLowerInvariant();
                var result = new GeocodeResultQuality();
                result.Postal = QualityFromCharacter(value[0]);
                result.City = QualityFromCharacter(value[1]);
                result.Street = QualityFromCharacter(value[2]);
                result.Housenumber = QualityFromCharacter(value[3]);
                return result;
            }
            else
            {
                var split = value.Split(',');
                if (split.Length >= 4)
                {
                    var result = new GeocodeResultQuality();
                    result.Postal = QualityFromString(split[0]);
                    result.City = QualityFromString(split[1]);
                    result.Street = QualityFromString(split[2]);
                    result.Housenumber = QualityFromString(split[3]);
                    if (split.Length >= 5)
                    {
                        result.Total = QualityFromString(split[4]);
                    }
                    return result;
                }
                return null;
            }
        }

        /// <summary>
        /// -1 marks a part that has no score; ToInt and ToString both depend on this.
        /// </summary>
        public int Street { get; set; } = -1;
        public int Housenumber { get; set; } = -1;
        public int Postal { get; set; } = -1;
        public int City { get; set; } = -1;
        public int Total { get; set; } = -1;

        /// <summary>
        /// Writes the comma form in the same field order FromString reads, so the output parses
        /// back to equal scores. A letter-form input such as "abcd" comes back as "100,66,33,0".
        /// Total is appended only when it is 0 or more.
        /// </summary>
        public override string ToString()
        {
            if (Total >= 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", Postal, City, Street, Housenumber, Total);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Postal, City, Street, Housenumber);
            }
        }

        /// <summary>
        /// Returns Total when it is known; otherwise it returns the integer mean of the parts that
        /// are 0 or more. For "90,80,-1,70" the street is skipped and the result is (90+80+70)/3 =
        /// 80. For "abcd" the result is 199/4 = 49, truncated. When no part is known it returns 0,
        /// not -1.
        /// </summary>
        public int ToInt()
        {
            if (Total >= 0)
            {
                return Total;
            }
            int sum = 0;
            int count = 0;
            if (Postal >= 0)
            {
                count++;
                sum += Postal;
            }
            if (City >= 0)
            {
                count++;
                sum += City;
            }
            if (Street >= 0)
            {
                count++;
                sum += Street;
            }
            if (Housenumber >= 0)
            {
                count++;
                sum += Housenumber;
            }
            if (count == 0)
                return 0;
            return sum / count;
        }
    }

    /// <summary>
    /// Reuses the address fields of GeocoderRequestItem and adds request-level fields. MaxResults
    /// starts at 1 and must lie between 0 and 30.
    /// </summary>
    public class GeocoderGetRequest : GeocoderRequestItem
    {
        [MaxLength(255)]
        public string ID { get; set; }

        [MaxLength(255)]
        public string License { get; set; }

        [MaxLength(1024), DefaultValue(null)]
        public string ApiKey { get; set; }

        [Range(0, 30), DefaultValue(1)]
        public int MaxResults { get; set; } = 1;
    }

    [DataContract()]
    public class GeocoderRequest : IGeocodeDefaultCountry
    {
        /// <summary>
        /// License of the client.
        /// </summary>
        [MaxLength(255), DataMember(), XmlAttribute(), DefaultValue(null)]
        public string License { get; set; }

        /// <summary>
        /// Language of the result input.
        /// </summary>
        [System.Obsolete, MaxLength(10), DataMember(), XmlAttribute(), DefaultValue(null)]
        public string Language { get; set; }

        [MaxLength(255)]
        [XmlAttribute()]
        [DataMember()]
        public string DefaultCountry { get; set; }

        /// <summary>
        /// The value starts at 1, which matches DefaultValue(1), so XmlSerializer omits an
        /// unchanged 1. Validation allows 0 through 30.
        /// </summary>
        [DataMember()]
        [XmlAttribute()]
        [Range(0, 30), DefaultValue(1)]
        public int MaxResults { get; set; } = 1;

        /// <summary>
        /// Input items to geocode using general profile.
        /// </summary>
        [DataMember(Name = "queries"), XmlElement(ElementName = "Query", IsNullable = false)]
        public List<GeocoderRequestItem> Items { get; set; } = new List<GeocoderRequestItem>();
    }

    /// <summary>
    /// One address query. Because ID is marked IsRequired, DataContractSerializer fails
    /// deserialization when it is missing, and the Required attribute makes validation reject a
    /// null or empty ID.
    /// </summary>
    [DataContract()]
    public class GeocoderRequestItem : IGeocodeCountry
    {
        /// <summary>
        /// ID of the request.
        /// </summary>
        [MaxLength(255)]
        [Required()]
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public string ID { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        public string Street { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        public string Housenumber { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        public string Postal { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        public string City { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        public string Country { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string District { get; set; }

        [MaxLength(255)]
        [DataMember()]
        [XmlAttribute()]
        [DefaultValue(null)]
        public string Provider { get; set; }

        /// <summary>
        /// Builds a string from every public property of the runtime type, so a subclass such as
        /// GeocoderGetRequest adds its own fields as well. Each non-null value is appended without
        /// its name and with a trailing ";", so ID "7" and Postal "12345" give "7;12345;". An empty
        /// string still adds a lone ";", value-type properties such as MaxResults always appear,
        /// and reflection does not guarantee the order of the properties.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            var properties = this.GetType().GetProperties();
            foreach (var item in properties)
            {
                var value = item.GetValue(this);
                if (value != null)
                {
                    result += string.Format("{0};", value);
                }
            }
            return result;
        }
    }

    [DataContract()]
    public class GeocoderResponse
    {
        /// <summary>
        /// The list starts empty. Each result is written as its own QueryResult element, and the
        /// data contract names the member queryresults.
        /// </summary>
        [DataMember(Name = "queryresults")]
        [XmlElement(ElementName = "QueryResult", IsNullable = false)]
        public List<GeocoderResponseResult> Items { get; set; } = new List<GeocoderResponseResult>();
    }

    [DataContract()]
    public class GeocoderResponseResult
    {
        /// <summary>
        /// ID and Status are both IsRequired, so a data-contract payload that lacks either one
        /// fails to deserialize.
        /// </summary>
        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public string ID { get; set; }

        [DataMember(IsRequired = true)]
        [XmlAttribute()]
        public GeocoderStatus Status { get; set; }

        [DataMember(Name = "results")]
        [XmlElement(ElementName = "Result", IsNullable = false)]
        public List<GeocoderResponseResultItem> Items { get; set; } = new List<GeocoderResponseResultItem>();
    }
}
