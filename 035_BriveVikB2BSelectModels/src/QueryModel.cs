/*
 * Collects the filters of one query: spatial areas, branches, a keyword, string lists for numEmpl,
 * umsatz and gruendung, a gruendung date range, and flags for telefon, website, email, fax and gf.
 * The same object also carries guid, descr, username and password.
 */
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class QueryModel
    {
        public int? step { get; set; }
        public SpatialSelect spatial { get; set; }
        public BrancheSelect branchen { get; set; }
        public KeywordSelect keyword { get; set; }
        public List<string> numEmpl { get; set; }
        public List<string> umsatz { get; set; }
        public List<string> gruendung { get; set; }
        public GruendungRange gruendungRange { get; set; }
        /// <summary>
        /// Each flag is a nullable bool, so null is a third state separate from true and false.
        /// </summary>
        public bool? telefon { get; set; }
        public bool? website { get; set; }
        public bool? email { get; set; }
        public bool? fax { get; set; }
        public bool? gf { get; set; }


        public string guid { get; set; }
        public string descr { get; set; }

        public string username { get; set; }
        public string password { get; set; }

    }
}
