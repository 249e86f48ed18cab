/*
 * Wraps one string item that QueryModel uses as its keyword filter.
 */
namespace BriveVik.B2BSelect.Models
{
    public class KeywordSelect
    {
        public string item { get; set; }
    }
}
