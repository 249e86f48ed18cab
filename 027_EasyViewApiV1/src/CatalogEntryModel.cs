/*
 * Describes one catalog entry: identifiers, texts, owner, dates, visibility flags and the caller's
 * access rights. The constructor stamps both dates with the current UTC time. The two Get methods
 * fill date placeholders in Title and Description from ModifyDate. AccessRightName turns the three
 * rights flags into one label.
 */
using System;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.Api.V1 // %VERSION%
{
    [DataContract]
    public class CatalogEntryModel
    {
        /// <summary>
        /// The two dates come from separate UtcNow reads, so they can differ by a few ticks.
        /// </summary>
        public CatalogEntryModel()
        {
            CreateDate = DateTime.UtcNow;
            ModifyDate = DateTime.UtcNow;
        }
        [DataMember]
        public Guid ID { get; set; }
        [DataMember]
        public Guid FolderID { get; set; }

        [DataMember]
        public Guid GroupID { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public string Title { get; set; }
        [DataMember]
        public string Subtitle { get; set; }

        /// <summary>
        /// A null or empty title comes back unchanged. Matching is case-sensitive: "{publishdate}"
        /// becomes the short date and "{publishdatetime}" the short date and time, both in the
        /// current culture. Replacing "{publishdate}" first cannot break the longer token, because
        /// in that token "publishdate" is followed by "time}", not "}".
        /// </summary>
        public string GetExpandedTitle()
        {
            string title = this.Title;
            if (string.IsNullOrEmpty(title))
                return title;

            // ToLocalTime treats a DateTime of unspecified kind as UTC.
            title = title.Replace("{publishdate}", this.ModifyDate.ToLocalTime().ToString("d"));
            title = title.Replace("{publishdatetime}", this.ModifyDate.ToLocalTime().ToString("g"));

            return title;
        }
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Uses the same tokens and formats as GetExpandedTitle, so change both together.
        /// </summary>
        public string GetExpandedDescription()
        {
            string desc = this.Description;
            if (string.IsNullOrEmpty(desc))
                return desc;

            desc = desc.Replace("{publishdate}", this.ModifyDate.ToLocalTime().ToString("d"));
            desc = desc.Replace("{publishdatetime}", this.ModifyDate.ToLocalTime().ToString("g"));

            return desc;
        }

        [DataMember]
        public string Owner { get; set; }
        [DataMember]
        public string OwnerDisplayName { get; set; }
        [DataMember]
        public DateTime CreateDate { get; set; }
        [DataMember]
        public DateTime ModifyDate { get; set; }
        [DataMember]
        public bool PublicList { get; set; }
        [DataMember]
        public bool PublicAccess { get; set; }
        [DataMember]
        public string Category { get; set; }
        [DataMember]
        public string Path { get; set; }
        [DataMember]
        public string LocalPath { get; set; }
        [DataMember]
        public string Copyright { get; set; }

        [DataMember]
        public bool IsOwner { get; set; }
        [DataMember]
        public bool IsEditor { get; set; }
        [DataMember]
        public bool IsReader { get; set; }

        /// <summary>
        /// Recomputed on each read, and the first matching flag wins. For example, IsOwner and
        /// IsReader both true gives "Persönlich", and no flag set gives an empty string.
        /// </summary>
        [DataMember]
        public string AccessRightName
        {
            get
            {
                if (this.IsOwner)
                    return "Persönlich";
                if (this.IsEditor)
                    return "Bearbeiten";
                if (this.IsReader)
                    return "Betrachten";

                return string.Empty;
            }
        }

        [DataMember]
        public bool UseAdminPermissions { get; set; }
        [DataMember]
        public Guid EditPermissionGroupID { get; set; }
        [DataMember]
        public string EditPermissionGroupName { get; set; }
    }
}
