using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.Services.Api.Geocoder.Model
{
    /// <summary>
    /// Liste der Quotas, die für den genutzten Account zur Verfügung stehen und benutzt wurden.
    /// </summary>
    [DataContract]
    public class QuotaResponse
    {
        /// <summary>
        /// One entry per product. The list starts empty, so a new instance can be iterated without
        /// a null check.
        /// </summary>
        [DataMember]
        [XmlElement]
        public List<QuotaResponseProduct> Products { get; set; } = [];
    }
}
