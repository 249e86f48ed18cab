/*
 * Carries a success flag, cart and selection identifiers as strings, and a count.
 */
namespace BriveVik.B2BSelect.Models
{
    public class LeaveModel
    {
        public bool Success { get; set; }
        public string CartID { get; set; }

        public string SelectionID { get; set; }

        public int Count { get; set; }
    }
}
