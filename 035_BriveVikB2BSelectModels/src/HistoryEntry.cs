/*
 * Groups a list of CartEntry rows under the name Selections.
 */
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class HistoryEntry
    {
        public List<CartEntry> Selections { get; set; }
    }

}
