/*
 * Helpers that prepare transformed legend entries for display: preformatted strings of an entry's
 * [Formattable] properties, a resolved brush and custom tag with their recorded source, and a text
 * form of a grid's column alignments.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions {

    public static class AnalysisTransformedDescriptionHelper {

        /// <summary>
        /// Does nothing unless the converter exists and can produce strings. Each [Formattable]
        /// property, such as From of an IntervalClassEntry, is stored under "Fmt_" plus its name,
        /// e.g. "Fmt_From"; a value the converter rejects leaves only that key unset and the loop
        /// continues.
        /// </summary>
        public static void AppendFormattingsAsExtendedProperties (ILegendListEntry e, TypeConverter typeConverter) {

            if (typeConverter == null)
                return;

            if (!typeConverter.CanConvertTo(typeof(String)))
                return;

            if (e == null)
                return;

            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(e)) {
                if (pd.Attributes.OfType<FormattableAttribute>().IsEmpty())
                    continue;

                object val = pd.GetValue(e);
                try {
                    String s = typeConverter.ConvertToString(val);
                    e.ExtendedProperties["Fmt_" + pd.Name] = s;
                }
                catch (Exception) { }
            }
        }

        private enum DisplayDefinitionSource {
            Legend,
            Analysis
        }

        /// <summary>
        /// A value already set on the entry counts as defined by the analysis; an unset one counts
        /// as coming from the legend.
        /// </summary>
        private static DisplayDefinitionSource GetSourceText (bool isDefined) {
            if (isDefined)
                return DisplayDefinitionSource.Analysis;
            return DisplayDefinitionSource.Legend;
        }

        public static void SetUsedDisplayAsDisplay (ILegendListEntry entry, ILegendDescription description, Classify.EditedFeature ef, Drawing.Brush defaultBrush, Object defaultCustomTag, bool useDisplayDefaults, bool clearSizeInfo) {

            if (!(entry is LegendListEntry le))
                return;

            if (le.Display == null && useDisplayDefaults)
                le.Display = new DisplayProperties();
            if (le.Display == null)
                return;

            DisplayProperties ddef = useDisplayDefaults ?
                (description as IDefaultDisplaySettings)?.DisplayDefaults :
                null;

            // The sources must be recorded before DisplayHelper replaces Brush and CustomTag,
            // since afterwards the entry no longer shows whether it had its own values.
            le.Display.ExtendedProperties["BrushSource"] = GetSourceText(le.Display.Brush != null).ToString();
            le.Display.ExtendedProperties["CustomTagSource"] = GetSourceText(le.Display.CustomTag != null).ToString();

            le.Display.Brush = DisplayHelper.GetBrush(le.Display, ddef, ef, defaultBrush);
            le.Display.CustomTag = DisplayHelper.GetCustomTag(le.Display, ddef, ef, defaultCustomTag);

            if (clearSizeInfo) {
                le.Display.Size = null;
                le.Display.NormalizedSize = null;
            }
        }

        public static String GetCellAlignmentString (Grid g) {

            StringBuilder sb = new StringBuilder();
            foreach (GridColumn gridColumn in g.Columns)
                sb.AppendWithSeparator(Enum.GetName(typeof(GridCellAlignment), gridColumn.HorizontalAlign), "|");

            return sb.ToString();
        }
    }
}
