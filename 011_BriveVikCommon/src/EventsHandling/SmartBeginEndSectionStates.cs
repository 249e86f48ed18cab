/*
 * Three states of a begin/end section: NotStarted is 0, Started is 1 and Ended is 2.
 */
namespace BriveVik.Common.EventsHandling
{
    public enum SmartBeginEndSectionStates
    {
        NotStarted,
        Started,
        Ended
    }
}
