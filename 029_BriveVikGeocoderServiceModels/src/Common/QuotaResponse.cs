using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace BriveVik.GeocoderService.Models.Common
{

    /// <summary>
    /// QuotaResponse is the data contract for response of AddSession and
    /// RemoveSession methods. If the result is OK, the session was
    /// successfully added/removed. In both cases, the number of remaining
    /// session permit before hitting the quota is returned.
    /// </summary>
    [DataContract]
    public class QuotaResponse
    {
        /// <summary>
        /// Products is a list of QuotaResponseProduct. It's a non empty list.
        /// </summary>
        [DataMember]
        [XmlElement]
        public List<QuotaResponseProduct> Products { get; set; } = new List<QuotaResponseProduct>();
    }

    /// <summary>
    /// QuotaResponseProduct is a quota entry for the associated product.
    /// </summary>
    [DataContract]
    public class QuotaResponseProduct
    {
        /// <summary>
        /// Description is a description of the product type.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Provider is the product name.
        /// </summary>
        [DataMember]
        [XmlAttribute]
        public string Provider { get; set; }

        /// <summary>
        /// Quality is the quality ("speed"/"recommended") of the product.
        /// </summary>
        [DataMember]
        public string Quality { get; set; }

        /// <summary>
        /// Remaining is the remaining requests permitted to the client.
        /// </summary>
        [DataMember]
        public int Remaining { get; set; }

        /// <summary>
        /// Total is the number of requests permitted quota.
        /// </summary>
        [DataMember]
        public int Total { get; set; }
    }
}
