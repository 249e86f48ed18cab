/*
 * Holds one customer's account data: contact and address, licence limits and quotas, usage counts,
 * tenant sign-in options and token renewal settings. The user limits are ints, while the quotas
 * and several validity values are strings, and nothing here converts between them. The constructor
 * gives TileProvider an empty list and AccessTokenRenewal a default object, so a newly constructed
 * customer has neither null. CustomerAccessTokenRenewal is a separate contract reached through
 * that property.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using EasyView.WorkbookInfo;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class CustomerModel
    {
        public CustomerModel()
        {
            this.TileProvider = new List<dynamic>();
            this.AccessTokenRenewal = new CustomerAccessTokenRenewal();
        }
        [DataMember]
        public Guid CustomerID { get; set; }
        [DataMember]
        public DateTime CreateDate { get; set; }
        [DataMember]
        public DateTime ModifiedDate { get; set; }
        [DataMember]
        public string Email { get; set; }
        /// <summary>
        /// A string here, while LicensedUntil below is a DateTime; this type does no conversion
        /// between them.
        /// </summary>
        [DataMember]
        public string CustomerValidUntil { get; set; }
        [DataMember]
        public string Street { get; set; }
        [DataMember]
        public string Zip { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string Country { get; set; }
        [DataMember]
        public string Company { get; set; }
        [DataMember]
        public string Branche { get; set; }
        [DataMember]
        public int AllowMaxReadOnlyUsers { get; set; }
        [DataMember]
        public int AllowMaxUploadUsers { get; set; }
        /// <summary>
        /// Unlike the user limits above, this limit is a string.
        /// </summary>
        [DataMember]
        public string AllowMaxWorkbooks { get; set; }
        [DataMember]
        public string AllowUntilWorkbookUpload { get; set; }
        [DataMember]
        public string AllowUntilWorkbookPublicList { get; set; }
        [DataMember]
        public string AllowUntilWorkbookPublicAccess { get; set; }
        [DataMember]
        public string QuotaMaxMapCount { get; set; }
        [DataMember]
        public string QuotaMaxAreaUnitsCount { get; set; }
        [DataMember]
        public string QuotaMaxTableCellCount { get; set; }
        [DataMember]
        public string MaxNumDevices { get; set; }
        [DataMember]
        public string Phone { get; set; }
        [DataMember]
        public int CountUsers { get; set; }
        [DataMember]
        public int CountWorkbooks { get; set; }
        [DataMember]
        public string LicenseKey { get; set; }
        /// <summary>
        /// Elements are dynamic, so what gets serialized depends on each element's runtime type.
        /// </summary>
        [DataMember]
        public List<dynamic> TileProvider { get; set; }
        /// <summary>
        /// Its own CustomerID is not tied to the outer CustomerID anywhere in this class.
        /// </summary>
        [DataMember]
        public CustomerAccessTokenRenewal AccessTokenRenewal { get; set; }
        [DataMember]
        public int WorkbookAccessTokenSessionsAvailable { get; set; }
        [DataMember]
        public int PasswordComplexity { get; set; }
        [DataMember]
        public string TenantID { get; set; }
        [DataMember]
        public bool TenantIDRequired { get; set; }
        [DataMember]
        public bool TenantAutoCreateUsers { get; set; }
        [DataMember]
        public bool TenantRespectRoles { get; set; }
        [DataMember]
        public bool TenantForceRoles { get; set; }
        [DataMember]
        public DateTime LicensedUntil { get; set; }
        [DataMember]
        public bool IsPro { get; set; }
        [DataMember]
        public string ProValidUntil { get; set; }
    }

    /// <summary>
    /// Renewal settings for a customer. Mode and AmountMode are plain ints, with no enum in this
    /// type to limit their values.
    /// </summary>
    [DataContract]
    public class CustomerAccessTokenRenewal
    {
        public CustomerAccessTokenRenewal() { }
        [DataMember]
        public Guid CustomerID { get; set; }
        [DataMember]
        public int Mode { get; set; }
        [DataMember]
        public int AmountMode { get; set; }
        [DataMember]
        public int Amount { get; set; }
        [DataMember]
        public bool Warn { get; set; }
        [DataMember]
        public bool WarningSend { get; set; }
        /// <summary>
        /// A float with no range enforced here.
        /// </summary>
        [DataMember]
        public float WarnPercentage { get; set; }
        /// <summary>
        /// Nullable, unlike the other dates in this file, so it can stay empty.
        /// </summary>
        [DataMember]
        public DateTime? LastRenewal { get; set; }
    }
}
