/*
 * Holds one stored cart row: a selection's ID and description, its full Selection filter, an
 * address count and credits, and its creation and modification times. HistoryEntry groups these
 * rows.
 */
using System;

namespace BriveVik.B2BSelect.Models
{
    public class CartEntry
    {
        public Guid CartID { get; set; }
        public string SelectionDescription { get; set; }
        public Guid SelectionID { get; set; }
        public Selection SelectionFilter { get; set; }
        public int AddressCount { get; set; }
        public int Credits { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
