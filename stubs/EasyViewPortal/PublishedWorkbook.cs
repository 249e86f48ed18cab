// Stand-in for the EasyView web portal (see LocalEasyViewPortal): one workbook as the local portal stores it.
using System;

namespace EasyViewPortal
{
    public sealed class PublishedWorkbook
    {
        public Guid ID { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public string GroupName { get; set; }
        public bool PublicList { get; set; }
        public bool PublicAccess { get; set; }
        public string[] Files { get; set; }
        public string Owner { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }

        /// <summary>The uploaded zip package as stored in the portal's folder.</summary>
        public string PackagePath { get; set; }
    }
}
