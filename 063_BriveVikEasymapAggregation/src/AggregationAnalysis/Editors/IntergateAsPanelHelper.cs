/*
 * Returns true only for a non-null control shorter than 150 pixels.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
    public static class IntergateAsPanelHelper
    {
        public static bool DoIntergateAsPanel(Control c)
        {
            // Null gives false; a height of exactly 150 also gives false.
            return c != null && c.Height < 150;
        }
    }
}
