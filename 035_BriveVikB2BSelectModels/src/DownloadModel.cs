/*
 * Identifies a selection inside a cart for download and picks the output format from the Accept
 * string. IsJson and IsCSV read only Accept.
 */
using System;

namespace BriveVik.B2BSelect.Models
{
    public class DownloadModel
    {
        public DownloadModel()
        {}

        public Guid cartID { get; set; }
        public Guid selectionID { get; set; }

        public string Accept { get; set; }
        public int? hindex { get; set; }
        public int? index { get; set; }

        /// <summary>
        /// True only when Accept equals "application/json" in any letter case; a value with extra
        /// parameters such as a charset does not match.
        /// </summary>
        public bool IsJson
        {
            get
            {
                if (string.IsNullOrEmpty(Accept))
                    return false;
                return string.Compare(this.Accept, "application/json", StringComparison.InvariantCultureIgnoreCase) == 0;
            }
        }

        /// <summary>
        /// An empty or null Accept makes this true, so CSV is the default. Otherwise only an exact
        /// case-insensitive "application/vnd.ms-excel" matches, and a value like "text/plain"
        /// leaves both flags false.
        /// </summary>
        public bool IsCSV
        {
            get
            {
                if (String.IsNullOrEmpty(Accept))
                    return true;
                return string.Compare(this.Accept, "application/vnd.ms-excel", StringComparison.InvariantCultureIgnoreCase) == 0;
            }
        }
    }
}
