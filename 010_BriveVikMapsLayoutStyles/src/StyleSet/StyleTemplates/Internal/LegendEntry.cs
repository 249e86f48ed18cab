/*
 * Legend entry that draws the styles produced by one or more style templates. Construction takes
 * the layer name and the render scripting context provider from the enumeration arguments. Draw
 * turns each template into a concrete style and lets a StyleBasedLegendEntry paint it. With a
 * provider, the style is created in a bound context that is unbound again even on failure. Without
 * one, a LegendEntryScriptingContext is built at a sample scale taken from the template's scale
 * range.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Layout.Styles.LegendEntries;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using BriveVik.Maps.Providers;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    internal class LegendEntry : IGeographicLegendEntry, IScriptingContextProviderProperty
    {
        public LegendEntry(EnumerateLegendEntriesArgs e, IStyleTemplate styleTemplate, LegendEntryType legendEntryType, object id, string text)
        {
            if (styleTemplate == null)
            {
                throw new ArgumentNullException("styleTemplate");
            }

            if (id == null)
            {
                throw new ArgumentNullException("id");
            }

            // The list starts with one template; it is a mutable List, so templates added later
            // are drawn in order.
            this.StyleTemplates = new List<IStyleTemplate>() { styleTemplate };
            this.LegendEntryType = legendEntryType;
            this.ID = id;
            this.Text = text;
            this.LayerName = e.LayerName;
            // May be null, which selects the fallback path in CreateStyle.
            ScriptingContextProvider = e.RenderScriptingContextProvider;
        }

        public List<IStyleTemplate> StyleTemplates { get; private set; }

        public IScriptingContextProvider ScriptingContextProvider { get; set; }
        public LegendEntryType LegendEntryType { get; private set; }

        public object ID { get; private set; }

        public string Text { get; private set; }

        public string LayerName { get; private set; }

        private static double GetSampleScale(IStyleTemplate styleTemplate, double defaultValue)
        {
            var st = styleTemplate as BaseStyleTemplate;
            if (st == null)
            {
                return defaultValue;
            }
            // The full range from 0 to int.MaxValue counts as unrestricted, and the default is
            // used.
            if ((st.ScaleDenominatorMin == 0) && (st.ScaleDenominatorMax == int.MaxValue))
            {
                return defaultValue;
            }
            // Each bound is halved before adding, so the sum cannot overflow int. For example,
            // 1000 and 5000 give 500 + 2500 = 3000. Odd bounds lose their low bit: 999 and 1001
            // give 499 + 500 = 999.
            double result = ((int)((st.ScaleDenominatorMin >> 1) + (st.ScaleDenominatorMax >> 1)));
            return result;
        }

        private IStyle CreateStyle(IStyleTemplate styleTemplate, float fScale)
        {
            if (ScriptingContextProvider == null)
            {
                // 0.000001 applies when the template is not a BaseStyleTemplate or its scale range
                // is unrestricted.
                var scale = GetSampleScale(styleTemplate, 0.000001);
                var scriptingContext = new LegendEntryScriptingContext(scale);
                var result = styleTemplate.CreateStyle(scriptingContext);
                return result;
            }
            else
            {
                // A bound context must be unbound again, also when CreateStyle throws.
                var scriptingContext = ScriptingContextProvider.BindScriptingContext();
                // A provider that binds no context is an error, not a reason to use the fallback.
                if (scriptingContext == null)
                    throw new InvalidOperationException("ScriptingContext == null");
                try
                {
                    var renderScriptingContext = scriptingContext as IStyleGeneratorScriptingContext;
                    // Throwing here still reaches the finally block, so the context is unbound.
                    if (renderScriptingContext == null)
                        throw new InvalidOperationException("ScriptingContext ist kein IStyleGeneratorScriptingContext");
                    var fixedStyle = styleTemplate.CreateStyle(renderScriptingContext);
                    return fixedStyle;
                }
                finally
                {
                    ScriptingContextProvider.UnbindScriptingContext(scriptingContext);
                }
            }
        }

        public void Draw(DrawArgs drawArgs, RectangleF frt, float fScale)
        {
            foreach (var styleXX in this.StyleTemplates)
            {
                var style = CreateStyle(styleXX, fScale);

                // A null style stops drawing all remaining templates, not just this one.
                if (style == null)
                {
                    return;
                }

                var legendEntry = new StyleBasedLegendEntry(style, this.Text);
                legendEntry.Draw(drawArgs, frt, fScale);
            }
        }

    }
}
