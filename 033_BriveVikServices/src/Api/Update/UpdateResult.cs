/*
 * Update check reply naming the product, locale and versions, with download, file and next-version
 * links, a next-version title and an optional version date.
 */
namespace BriveVik.Services.Api.Update
{
    using System;

    public class UpdateResult
    {
        public string ProductName { get; set; }

        public string Locale { get; set; }

        public string ProductVersion { get; set; }

        public string CurrentVersion { get; set; }

        public string DownloadUrl { get; set; }

        public string FileUrl { get; set; }

        public string NextVersionUrl { get; set; }

        public string NextVersionTitle { get; set; }

        public DateTime? VersionDate { get; set; }
    }
}
