namespace BriveVik.GeocoderService.Models.Geocoder
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Quota的响应模型
    /// </summary>
    [DataContract]
    public class QuotaResponse
    {
        /// <summary>
        /// 公司配额
        /// 如果请求为company.quota，则返回配置，如果请求为其他服务，则查询这些服务的剩余调用次数。
        /// </summary>
        [DataMember(IsRequired = true)]
        [XmlElement(Order = 1, IsNullable = false)]
        public List<QuotaResponseProduct> Products { get; set; } = new List<QuotaResponseProduct>();
    }

    /// <summary>
    /// Quota的响应模型
    /// </summary>
    [DataContract]
    public class QuotaResponseProduct
    {
        /// <summary>
        /// 描述
        /// </summary>
        [DataMember(Order = 2, IsRequired = false, EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// 质量
        /// </summary>
        [DataMember(Order = 3, IsRequired = true)]
        public string Quality { get; set; }

        /// <summary>
        /// 剩余的调用次数
        /// </summary>
        [DataMember(Order = 4, IsRequired = true)]
        public int Remaining { get; set; }

        /// <summary>
        /// 总调用次数
        /// </summary>
        [DataMember(Order = 5, IsRequired = true)]
        public int Total { get; set; }

        /// <summary>
        /// 服务名称
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        [XmlAttribute(AttributeName = "Provider")]
        public string Provider { get; set; }
    }
}
