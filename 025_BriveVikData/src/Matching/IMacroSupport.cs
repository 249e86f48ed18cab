/*
 * A tag expander that also lists predefined macros and names a default macro.
 */
using BriveVik.Data.Matching.Tags;
using System.Collections.Generic;

namespace BriveVik.Data.Matching
{
    public interface IMacroSupport : ITagExpander
    {
        IEnumerable<string> PredefinedMacros { get; }
        string DefaultMacro { get; }
    }
}
