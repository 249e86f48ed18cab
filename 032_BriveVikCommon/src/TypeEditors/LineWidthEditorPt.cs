/*
 * Line-width editor settings: a MetricUnit that defaults to Pt and a Treat0AsHaarline flag. The
 * two subclasses only preset the flag to true or the unit to Cm.
 */
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing.Design;

namespace BriveVik.Common.TypeEditors
{
    public class LineWidthEditorPt : LTTypeEditor
    {
        public MetricUnit MeasurementUnit { get; set; }

        public LineWidthEditorPt()
        {
            MeasurementUnit = MetricUnit.Pt;
        }

        /// <summary>
        /// False unless set by a subclass or a caller.
        /// </summary>
        public bool Treat0AsHaarline { get; set; }
    }

    public class LineWidthEditorPt0AsHaarlinie : LineWidthEditorPt
    {
        public LineWidthEditorPt0AsHaarlinie()
        {
            Treat0AsHaarline = true;
        }
    }

    public class LineWidthEditorCmButShowPt : LineWidthEditorPt
    {
        public LineWidthEditorCmButShowPt()
        {
            MeasurementUnit = MetricUnit.Cm;
        }
    }
}
