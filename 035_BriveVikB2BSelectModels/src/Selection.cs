/*
 * Pairs a QueryModel filter and a count with choices of which optional fields to include, the
 * credits for each field, and a Columns description. CartEntry stores a whole Selection as its
 * SelectionFilter.
 */
namespace BriveVik.B2BSelect.Models
{
    public class Selection
    {
        public QueryModel filter { get; set; }
        public int count { get; set; }

        /// <summary>
        /// Each include flag has a matching credits field further down with the same suffix:
        /// Umsatz, EmplCnt, Date, Tel, Fax, Url, EMail, Contact, Duration, Age and Place.
        /// </summary>
        public bool? includeUmsatz { get; set; }
        public bool? includeEmplCnt { get; set; }
        public bool? includeDate { get; set; }
        public bool? includeTel { get; set; }
        public bool? includeFax { get; set; }
        public bool? includeUrl { get; set; }
        public bool? includeEMail { get; set; }
        public bool? includeContact { get; set; }
        public bool? includeDuration { get; set; }  //Bestandsdauer
        public bool? includeAge { get; set; }       //Firmenalter
        public bool? includePlace { get; set; }     //Ort


        /// <summary>
        /// creditsBase is the only credits field without an include flag. The other eleven match
        /// the flags above one to one.
        /// </summary>
        public int? creditsBase { get; set; }
        public int? creditsUmsatz { get; set; }
        public int? creditsEmplCnt { get; set; }
        public int? creditsDate { get; set; }
        public int? creditsTel { get; set; }
        public int? creditsFax { get; set; }
        public int? creditsUrl { get; set; }
        public int? creditsEMail { get; set; }
        public int? creditsContact { get; set; }
        public int? creditsDuration { get; set; }  //Bestandsdauer
        public int? creditsAge { get; set; }       //Firmenalter
        public int? creditsPlace { get; set; }     //Ort


        /// <summary>
        /// Columns implements ICloneable, so Clone gives a copy of this description that shares no
        /// Column objects with it.
        /// </summary>
        public Columns columnsDescr { get; set; }
    }
}
