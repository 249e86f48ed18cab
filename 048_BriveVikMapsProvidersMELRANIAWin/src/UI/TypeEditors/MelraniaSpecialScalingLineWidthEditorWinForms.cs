/*
 * Supplies the Winforms line-width editors for the two width kinds of the special scaling
 * line-width editor: the earth-bound editor gets its measurement unit set to EarthBound, while the
 * metric editor keeps its default unit.
 */
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.TypeEditors;
using LineWidthEditorPt = BriveVik.Common.TypeEditors.LineWidthEditorPt;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI.TypeEditors
{
    /// <summary>
    /// Winforms implementation of the special scaling line width editor.
    /// </summary>
    [BaseTypeEditor(typeof(MelraniaSpecialScalingLineWidthEditor))]
    public class MelraniaSpecialScalingLineWidthEditorWinForms : MelraniaSpecialScalingLineWidthEditor
    {
        public MelraniaSpecialScalingLineWidthEditorWinForms() : base()
        {

        }

        /// <summary>
        /// Each call creates a new editor instance rather than reusing an existing one.
        /// </summary>
        protected override BriveVik.Common.TypeEditors.LineWidthEditorPt CreateEditorForEarthBoundWidth()
        {
            var editor = new LineWidthEditorPtWinforms();
            editor.MeasurementUnit = MetricUnit.EarthBound;
            return editor;
        }
        protected override LineWidthEditorPt CreateEditorForMetricWidth()
        {
            var editor = new LineWidthEditorPtWinforms();
            return editor;
        }
    }

}
