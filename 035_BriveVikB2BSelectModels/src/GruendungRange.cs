/*
 * A start and end date pair that bounds the gruendung filter in QueryModel.
 */
using System;

namespace BriveVik.B2BSelect.Models
{
    public class GruendungRange
    {
        public DateTime start { get; set; }
        public DateTime end { get; set; }
    }
}
