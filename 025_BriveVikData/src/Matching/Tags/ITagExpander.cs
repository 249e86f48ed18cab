/*
 * Expands tags for a key into tag-value pairs. ITagExpanderExt also exposes a data source and a
 * key-columns string.
 */
using System.Collections.Generic;

namespace BriveVik.Data.Matching.Tags
{
    public interface ITagExpander
    {
        IEnumerable<TagValuePair> ExpandTags(object key, IEnumerable<Tag> tags);
    }

    public interface ITagExpanderExt : ITagExpander
    {
        object DataSource { get; }
        string KeyColumns { get; }
    }
}
