/*
 * Holds an extension that flips a SortOrder value, and a static trace entry point with a Message
 * event.
 */
namespace BriveVik.Common
{
    public static class SortOrderExtensions
    {
        public static SortOrder Invert(this SortOrder so)
        {
            switch (so)
            {
                case SortOrder.Ascending: return SortOrder.Descending;
                case SortOrder.Descending: return SortOrder.Ascending;
                // Any value other than Ascending or Descending is returned unchanged.
                default: return so;
            }
        }
    }

    public static class TraceMsg
    {
        public delegate void MessageEventHandler(string Message);
        public static event MessageEventHandler Message;

        public static void Trace(string message)
        {  
        }
    }
}
