/*
 * Describes one output column by name, caption, description, data type name and size.
 */
namespace BriveVik.B2BSelect.Models
{
    public class Column
    {
        public string name { get; set; }
        public string caption { get; set; }
        public string descr { get; set; }
        public string datatype { get; set; }
        public int size { get; set; }
    }
}
