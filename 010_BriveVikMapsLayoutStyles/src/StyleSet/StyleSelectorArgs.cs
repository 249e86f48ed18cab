/*
 * Carries the settings for one style selection: the layer, scripting and service context, which
 * style types to allow, and whether zoom ranges, filters and multi-match behaviour are skipped.
 */
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet
{
    public class StyleSelectorArgs           
        {
        public string LayerName { get; set; }
        public IStyleGeneratorScriptingContext ScriptingContext { get; set; }
        public IServiceProvider ServiceProvider { get; set; }
        public StyleTypes StyleTypeFilter { get; set; } = StyleTypes.MaskAll;
        public bool IgnoreZoomRange { get; set; }
        public bool IgnoreFilters { get; set; }
        public bool IgnoreMultiMatchBehaviour { get; set; }
        }
    }
