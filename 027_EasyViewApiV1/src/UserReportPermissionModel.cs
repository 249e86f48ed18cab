/*
 * Links a user or a group to a report area, with a modified date and an active flag. Unlike the
 * other models here, it carries no DataContract attributes.
 */
using System;
using System.Web;

namespace EasyView.Api.V1 // %VERSION%
{
    public class UserReportPermissionModel
    {
        public UserReportPermissionModel() { }

        public Guid UserReportPermissionID { get; set; }
        public string User { get; set; }
        public string Group { get; set; }
        public string UserOrGroup { get; set; }

        public string AreaCaption { get; set; }
        public string AreaKey { get; set; }

        public DateTime? ModifiedDate { get; set; }

        /// <summary>
        /// Null and empty both count as no group; HasUser below applies the same rule to User.
        /// </summary>
        public bool HasGroup
        {
            get
            {
                return !String.IsNullOrEmpty(Group);
            }
        }
        public bool HasUser
        {
            get
            {
                return !String.IsNullOrEmpty(User);
            }
        }

        public bool IsActive { get; set; }
    }
}
