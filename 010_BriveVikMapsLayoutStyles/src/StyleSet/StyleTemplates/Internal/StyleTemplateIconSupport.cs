/*
 * Builds a preview icon for a set of style templates. It turns the first usable template into a
 * style under a fixed icon scripting context and hands that style to IconSupport.
 */
using BriveVik.Common.Graphics;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    internal static class StyleTemplateIconSupport
    {
        public static IImage GetIcon(IconProviderArgs args, IEnumerable<IStyleTemplate> styleTemplates, bool hintTopographicIcons = false)
        {
            // Only BaseStyleTemplate instances that are not always invisible count; if none
            // remain, every input template is tried.
            var validTemplates = styleTemplates.OfType<BaseStyleTemplate>().Where(_st => (!_st.IsAlwaysInvisible())).Cast<IStyleTemplate>();
            if (!validTemplates.Any())
            {
                validTemplates = styleTemplates;
            }

            // Select is lazy, so FirstOrDefault clones and styles only the first template. An
            // empty input gives null, and a null style from the first template also gives null
            // even if later templates could produce one.
            var style = validTemplates
                 .Select(_t => _t.CloneIfClonable<IStyleTemplate>().CreateStyle(_IconScriptingContext.Instance)).FirstOrDefault();

            if (style == null)
            {
                return null;
            }

            return IconSupport.GetIcon(style, args, hintTopographicIcons);
        }

        /// <summary>
        /// Shared context with fixed values: empty layer, scale 0.000005, zoom level 10, and a new
        /// empty feature map on each read.
        /// </summary>
        class _IconScriptingContext : BaseRenderScriptingContext
        {
            public static _IconScriptingContext Instance { get; private set; } = new _IconScriptingContext();

            public override string Layer => string.Empty;

            public override double Scale => 0.000005;

            public override float ZoomLevel => 10;

            public override IReadOnlyDictionary<string, object> FeatureProperties => new Dictionary<string, object>();

            protected override T OnExecuteExpression<T>(Delegate lambdaExpressionDelegate)
            {
                return ((System.Func<_IconScriptingContext, T>)(object)lambdaExpressionDelegate)(this);
            }
        }
    }

}
