/*
 * Holds workbook metadata as plain settable properties, and extends it with a package type that
 * adds a directory, a file list, a WorkbookInfo object and a publish mode. Neither class holds
 * logic beyond the package constructor, which fills in its list and info object.
 */
using System;
using System.Collections.Generic;
using EasyView.WorkbookInfo;

namespace BriveVik.Easymap.Publisher.Model
{
    public class Workbook
    {
        public Workbook()
        {
        }

        public string ID { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// Both dates default to DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        public bool PublicList { get; set; }
        public bool PublicAccess { get; set; }
        public string Category { get; set; }
        public string GroupName { get; set; }
        public string Copyright { get; set; }
        public string FolderID { get; set; }
        public string GroupID { get; set; }
        public string OwnerDisplayName { get; set; }
        public string Path { get; set; }
        public bool IsOwner { get; set; }
        public bool IsEditor { get; set; }
        public bool IsReader { get; set; }
        public Guid EditPermissionGroupID { get; set; }
        public string EditPermissionGroupName { get; set; }
        public string LocalPath { get; set; }
    }


    public class WorkbookPackage : Workbook
    {
        public WorkbookPackage() : base()
        {
            // Files and WorkbookInfo start as empty objects so callers can add to them at once;
            // the public setters still let them be replaced or set to null.
            this.Files = new List<string>();
            this.WorkbookInfo = new WorkbookInfo();
        }

        public string Directory { get; set; }

        public List<string> Files { get; set; }

        public WorkbookInfo WorkbookInfo { get; set; }

        public ChoosePublishType.PublishMode Mode { get; set; }
    }
}
