/*
 * Turns each given tag into an error TagValuePair. The output is lazy, so the tags are only
 * enumerated when the result is.
 */
using System.Collections.Generic;

namespace BriveVik.Data.Matching.Tags
{
    public static class TagExpanderDefaults
    {
        public static IEnumerable<TagValuePair> ExpandEmptyTags(IEnumerable<Tag> tags)
        {
            foreach (var t in tags)
            {
                yield return TagValuePair.CreateErrorResult(t);
            }
        }
    }
}
