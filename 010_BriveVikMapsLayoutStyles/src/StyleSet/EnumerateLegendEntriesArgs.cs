/*
 * Options for listing legend entries: an optional entry-type filter, an output-size callback, a
 * layer name and a scripting context provider, all unset by default.
 */
using BriveVik.Maps.Providers;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public class EnumerateLegendEntriesArgs
    {
        public EnumerateLegendEntriesArgs()
        {
        }

        public LegendEntryType? TypeFilter { get; set; } = null;

        public CalculateForeignOutputSizeDelegate CalculateOutputSize { get; set; } = null;

        public string LayerName { get; set; } = null;

        public IScriptingContextProvider RenderScriptingContextProvider { get; set; }
    }
}
