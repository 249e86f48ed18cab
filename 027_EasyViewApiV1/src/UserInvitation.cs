/*
 * An invitation with its ID, the invited address and an expiry held as a string, not a DateTime.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class UserInvitation
    {
        public UserInvitation() { }
        [DataMember]
        public Guid InvID { get; set; }
        [DataMember]
        public string Email { get; set; }
        [DataMember]
        public string Expires { get; set; }
    }
}
