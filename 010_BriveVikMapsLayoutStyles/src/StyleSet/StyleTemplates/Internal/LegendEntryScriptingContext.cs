/*
 * Minimal render scripting context for legend samples. It carries only a scale and exposes an
 * empty read-only feature map. Layer stays null and ZoomLevel stays 0, since neither is ever
 * assigned.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles.StyleSet.Scripting;
using System.Collections.Generic;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Internal
{
    internal class LegendEntryScriptingContext : BaseRenderScriptingContext
    {
        protected override T OnExecuteExpression<T>(System.Delegate lambdaExpressionDelegate)
        {
            // The compiled delegate must take this context type; a delegate with another signature
            // fails the cast with InvalidCastException.
            return ((System.Func<LegendEntryScriptingContext, T>)(object)lambdaExpressionDelegate)(this);
        }

        public LegendEntryScriptingContext(double scale)
        {
            this.FeatureProperties = new System.Collections.ObjectModel.ReadOnlyDictionary<string, object>(new Dictionary<string, object>());
            this.Scale = scale;
        }

        public override string Layer { get; }

        public override double Scale { get; }

        public override float ZoomLevel { get; }

        public override IReadOnlyDictionary<string, object> FeatureProperties { get; }
    }
}
