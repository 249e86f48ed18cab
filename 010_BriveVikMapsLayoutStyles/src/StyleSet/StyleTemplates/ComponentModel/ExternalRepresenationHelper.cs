/*
 * Converts scripting expressions between the internal form held by style templates and the
 * external form that editors display. InternalToExternal patches with no context.
 * ExternalToInternal binds a scripting context from the provider found on the descriptor context
 * and patches against it only when it is a BaseRenderScriptingContext. It then unbinds that
 * context again.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using System.ComponentModel;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel
{
    internal static class ExternalRepresenationHelper
    {
        public static string InternalToExternal(this string expression)
        {
            var result = Scripting.RenderScriptingContextExpressionHelper.PatchExpressionForExternalRepresentationStatic(expression, null);
            return result;
        }

        public static string ExternalToInternal(this string expression, ITypeDescriptorContext context)
        {
            // Stays null when no provider is found or the bound context is not a render context,
            // so callers then get null and not the input string.
            string? result = null;

            var scriptingContextProvider = ScriptingContextProviderPropertyAttributeExtensions.GetScriptingContextProvider(context);

            if (scriptingContextProvider != null)
            {
                var scriptingContex = scriptingContextProvider.BindScriptingContext();
                var renderScriptingContext = scriptingContex as Scripting.BaseRenderScriptingContext;
                if (renderScriptingContext != null)
                {
                    result = Scripting.RenderScriptingContextExpressionHelper.PatchExpressionForInternalRespresentation(expression, renderScriptingContext);
                }
                scriptingContextProvider.UnbindScriptingContext(scriptingContex);
            }

            return result;
        }



    }
}
