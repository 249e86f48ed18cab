/*
 * Describes a workbook session: IDs, whether it is new, a key, the user session, locale and mode.
 * SessionMode uses the type reached through the WorkbookSessionMode alias, and the contract name
 * and namespace are fixed for serialization.
 */
using System.Web;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo;
using WorkbookSessionMode = EasyView.WorkbookInfo.SessionMode;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract(Name = "WorkbookSessionInfoModel", Namespace = "EasyView.Controllers.Api.V1.Models")]
    public class WorkbookSessionInfoModel
    {
        [DataMember]
        public string SessionID { get; set; }
        [DataMember]
        public bool IsNewSession { get; set; }
        [DataMember]
        public string SessionKey { get; set; }
        [DataMember]
        public string UserSessionID { get; set; }
        [DataMember]
        public string Locale { get; set; }
        [DataMember]
        public WorkbookSessionMode SessionMode { get; set; }
    }
}
