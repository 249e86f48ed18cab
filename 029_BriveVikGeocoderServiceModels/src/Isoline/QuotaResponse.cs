namespace BriveVik.GeocoderService.Models.Isoline
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Quota的響應模型
    /// </summary>
    [DataContract]
    public class QuotaResponse
    {
        /// <summary>
        /// 公司配額
        /// 如果請求爲company.quota，則返回配置，如果請求爲其他服務，則查詢這些服務的剩餘調用次數。
        /// </summary>
        [DataMember(IsRequired = true)]
        [XmlElement(Order = 1, IsNullable = false)]
        public List<QuotaResponseProduct> Products { get; set; } = new List<QuotaResponseProduct>();
    }

    /// <summary>
    /// Quota的響應模型
    /// </summary>
    [DataContract]
    public class QuotaResponseProduct
    {
        /// <summary>
        /// 描述
        /// </summary>
        [DataMember(Order = 4, IsRequired = false, EmitDefaultValue = false)]
        public string Description { get; set; }

        /// <summary>
        /// 剩餘的請求數量
        /// </summary>
        [DataMember(Order = 1, IsRequired = true)]
        public int Remaining { get; set; }

        /// <summary>
        /// 服務配額
        /// 允許請求的最大數量
        /// </summary>
        [DataMember(Order = 2, IsRequired = true)]
        public int Total { get; set; }
    }
}
