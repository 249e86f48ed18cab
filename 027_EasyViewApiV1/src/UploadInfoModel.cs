using System;
using System.Runtime.Serialization;
namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract(Name = "UploadInfoModel", Namespace = "EasyView.Controllers.Api.V1.Models")]
    public class UploadInfoModel
    {
        /// <summary>
        /// The property is spelled Titel, and that spelling is the serialized member name.
        /// </summary>
        [DataMember]
        public string Titel { get; set; }
        [DataMember]
        public string Subtitle { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public bool PublicList { get; set; }
        [DataMember]
        public bool PublicAccess { get; set; }
        [DataMember]
        public string[] Files { get; set; }
        /// <summary>
        /// Defaults to Guid.Empty when not supplied.
        /// </summary>
        [DataMember]
        public Guid CatalogID { get; set; }
        [DataMember]
        public string Category { get; set; }
        [DataMember]
        public string GroupName { get; set; }
        [DataMember]
        public string Copyright { get; set; }
        [DataMember]
        public string EditPermissionGroupName { get; set; }
        [DataMember]
        public string LocalPath { get; set; }
    }
}
