/*
 * Error payload with a general message, an exception message and an Encrypted flag that may be
 * absent, in which case it reads as false.
 */
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class ApiErrorModel
    {
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public string ExceptionMessage { get; set; }
        [DataMember(IsRequired=false)]
        public bool Encrypted { get; set; }
    }
}
