/*
 * Draws a style-typed property value in a property grid as a legend swatch and declares modal
 * editing, while the edit itself and the paint-support query stay with LTTypeEditor. PaintValue
 * lets the base paint first, wraps the value in a StyleBasedLegendEntry with an empty label, and
 * draws it into the given bounds.
 */
using System;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.LegendEntries;
using BriveVik.Maps.Providers;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Layout.Styles.UI
{
    public class StyleTypeEditor : LTTypeEditor
    {
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return base.GetPaintValueSupported(context);
        }

        IStylingContext ExtractDisplayContext(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return null;
            }

            TraceHelper.Assert(false, "TODO: Daraus oder aus dem SP den Layer ermitteln", false);

            return null;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
            base.PaintValue(e);
            // A value that is not an IStyle becomes null through the as-cast and is passed on as
            // such.
            var legendEntry = new StyleBasedLegendEntry(e.Value as IStyle, "");
            // ExtractDisplayContext returns null on every path, so the entry is drawn without a
            // styling context.
            var displayContext = ExtractDisplayContext(e.Context);
            legendEntry.Draw(new DrawArgs(e.Graphics, displayContext), e.Bounds, 1);
        }

        public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return LTTypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            return base.EditValue(context, provider, value);
        }
    }
}
