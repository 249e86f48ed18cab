/*
 * Where pie segment labels go: centred in the segment or outside it.
 */
using System.ComponentModel;

namespace BriveVik.Charts
{
    public enum PieLabellingPosition
    {
        [Description("Zentriert im Segment")]
        SegmentCantered,

        [Description("Außerhalb")]
        Outside,
    }
}
