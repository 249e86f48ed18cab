/*
 * Holds a list of HistoryEntry groups under the name Carts.
 */
using System.Collections.Generic;

namespace BriveVik.B2BSelect.Models
{
    public class HistoryModel
    {
        public List<HistoryEntry> Carts { get; set; }
    }
}
