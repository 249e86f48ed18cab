using BriveVik.Drawing.Design;


namespace BriveVik.Charts.EditorHelper
{
    /// <summary>
    /// UITypeEditor for style of the labelling region of a chart.
    /// </summary>
    public class ChartLabellingModeEditor : LTTypeEditor
	{
	}
}
