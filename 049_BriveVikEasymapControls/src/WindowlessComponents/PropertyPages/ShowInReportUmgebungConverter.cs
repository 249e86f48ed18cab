/*
 * Bool converter whose true and false texts are the report-visibility captions from
 * PropertyPages_Resources.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    public class ShowInReportUmgebungConverter : BoolTypeConverter
    {
        public ShowInReportUmgebungConverter ()
            : base (PropertyPages_Resources.ShowInReportTrue, PropertyPages_Resources.ShowInReportFalse)
        {
        }
    }
}
