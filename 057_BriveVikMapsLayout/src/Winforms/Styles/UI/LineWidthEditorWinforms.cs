/*
 * Supplies WinForms point editors to LineWidthEditor, the base named by its BaseTypeEditor
 * attribute. The earth-bound variant sets the measurement unit to metres, while the metric variant
 * keeps the editor's default unit.
 */
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;
using LineWidthEditorPt = BriveVik.Common.TypeEditors.LineWidthEditorPt;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI
{
	[BaseTypeEditor(typeof(BriveVik.Maps.Layout.Styles.UI.LineWidthEditor))]
	public class LineWidthEditorWinforms : BriveVik.Maps.Layout.Styles.UI.LineWidthEditor
	{
		protected override LineWidthEditorPt CreateEditorForEarthBoundWidth()
		{
			var result = new LineWidthEditorPtWinforms();
			result.MeasurementUnit = MetricUnit.M;
			return result;
		}

		protected override LineWidthEditorPt CreateEditorForMetricWidth()
		{
			return new LineWidthEditorPtWinforms();
		}
	}
}
