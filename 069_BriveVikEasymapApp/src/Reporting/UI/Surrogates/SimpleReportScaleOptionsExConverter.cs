/*
 * Lists the three SimpleReportScaleOptionsEx values and, in the same order, their texts from
 * ReportPropertyPages_Resources, then hands both arrays to KlartextTypeConverter, which shows the
 * values as those texts.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.App.Reporting.UI.Surrogates
{
    /// <summary>
    /// Display texts of the report's scale options.
    /// </summary>
    public class SimpleReportScaleOptionsExConverter : KlartextTypeConverter
    {
        public SimpleReportScaleOptionsExConverter()
            : base(new object[] { SimpleReportScaleOptionsEx.UseSameScaleCenter, SimpleReportScaleOptionsEx.UseSameScaleNoZoom, SimpleReportScaleOptionsEx.UseMaxScale },
                   new string[] { ReportPropertyPages_Resources.ScaleGleicherMassstabZentriert, ReportPropertyPages_Resources.ScaleGleicherMassstabOhneZoom, ReportPropertyPages_Resources.ScaleGroessterMassstab })
        {
        }
    }
}
