/*
 * Builds the property pages for a shape-file layer by appending the pages of whatever
 * WinformsPropertyPageEditor is registered for the layer's style generator to the given base
 * pages. The caller supplies the service provider that the style pages receive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Providers.SHP.Layer;

namespace BriveVik.Maps.Providers.Shp.Winforms.Layer
{
    internal static class LayerHelper
    {
        public static IEnumerable<Control> DefGetPropertyPages(IEnumerable<Control> basePages, string pageName, ShpLogicalLayer layer, IServiceProvider editServiceProvider)
        {
            var result = new List<Control>();
            result.AddRange(basePages);
            // A null generator skips the descriptor lookup. An editor of another type becomes null
            // through the as cast, so both cases reach the else branch.
            var styleEditor = layer.StyleGenerator == null ? null : TypeDescriptor.GetEditor(layer.StyleGenerator, typeof(WinformsPropertyPageEditor)) as WinformsPropertyPageEditor;
            if (styleEditor != null)
            {
                var styleFilterProperty = styleEditor as IStyleFilterProperty;
                if (styleFilterProperty != null)
                {
                    // Limits the style editor to the style types this layer supports, for editors
                    // that accept a filter.
                    styleFilterProperty.StyleFilter = layer.SupportedStyleTypes;
                }
                // Hands the current generator to the layer before any style page exists.
                layer.SetOldStyleGenerator(layer.StyleGenerator);
                var styleArgs = new PropertyPageEditorArgs(new object[] { layer.StyleGenerator }, editServiceProvider);
                var styleResult = styleEditor.CreatePropertyPages(styleArgs);
                result.AddRange(styleResult.PropertyPages);
            }
            else
            {
                // Without a style editor, only the base pages are returned, and the assertion
                // reports the generator's type.
                TraceHelper.Assert(false, String.Format("Kein Editor registriert für: {0}", layer.StyleGenerator?.GetType()), false);
            }
            // Base pages come first and style pages follow, copied into a new array.
            return result.ToArray();
        }
    }
}
