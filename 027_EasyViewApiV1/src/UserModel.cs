/*
 * Describes one user account: ID, a numeric permission, names, dates, confirmation state, email
 * and a display string. LastSuccessfulLoginDate is nullable and can stay empty. The other dates
 * default to DateTime.MinValue when unset.
 */
using System;
using System.Web;
using System.Runtime.Serialization;
using System.Web.Security;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class UserModel
    {
        public UserModel()
        {

        }

        [DataMember]
        public string UserID { get; set; }
        [DataMember]
        public int Permission { get; set; }
        [DataMember]
        public string Alias { get; set; }
        [DataMember]
        public DateTime CreateDate { get; set; }
        [DataMember]
        public DateTime ModifiedDate { get; set; }
        [DataMember]
        public string FirstName { get; set; }
        [DataMember]
        public string LastName { get; set; }
        [DataMember]
        public bool IsConfirmed { get; set; }
        [DataMember]
        public DateTime? LastSuccessfulLoginDate { get; set; }
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string DisplayNameEmail { get; set; } 
    }
}
