/*
 * Sums up what a user may do: upload and publishing rights, map sources, notifications, validity
 * of the user and the customer, a permission value, a workbook limit flag, quotas and available
 * providers. The quotas are ints here, while CustomerModel holds the same names as strings.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract(Name = "UserPermissionModel", Namespace = "EasyView.Controllers.Api.V1.Models")]
    public class UserPermissionModel
    {
        [DataMember]
        public bool AllowWorkbookUpload { get; set; }
        [DataMember]
        public bool AllowWorkbookPublicList { get; set; }
        [DataMember]
        public bool AllowWorkbookPublicAccess { get; set; }
        [DataMember]
        public bool AllowOsmMaps { get; set; }
        /// <summary>
        /// IgnoreDataMember keeps this flag out of the serialized output, so a receiver never sees
        /// it.
        /// </summary>
        [IgnoreDataMember]
        public bool AllowLTOsmMaps { get; set; }
        [DataMember]
        public bool AllowBingMaps { get; set; }
        [DataMember]
        public bool AllowEmailNotification { get; set; }

        [DataMember]
        public bool IsUserValid { get; set; }
        [DataMember]
        public bool IsCustomerValid { get; set; }

        [DataMember]
        public int UserPermission { get; set; }
        [DataMember]
        public bool IsMaxWorkbooks { get; set; }

        [DataMember]
        public int QuotaMaxMapCount { get; set; }
        [DataMember]
        public int QuotaMaxAreaUnitsCount { get; set; }
        [DataMember]
        public int QuotaMaxTableCellCount { get; set; }

        [DataMember]
        public IEnumerable<TileProviderModel> TileProvider { get; set; }

        /// <summary>
        /// Also uses TileProviderModel, so plugins and tile providers share one shape.
        /// </summary>
        [DataMember]
        public IEnumerable<TileProviderModel> PluginProvider { get; set; }
    }
}
