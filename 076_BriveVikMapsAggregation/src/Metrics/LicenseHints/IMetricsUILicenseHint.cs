/*
 * Supplies a hint text and a URL; the attributes attach a type converter and an editor for
 * designer property grids.
 */
using BriveVik.Drawing.Design;
using System.ComponentModel;

namespace BriveVik.Maps.Aggregation.Metrics.LicenseHints
{
    [TypeConverter(typeof(MetricsUILicenseHintTypeConverter))]
    [Editor(typeof(MetricsUILicenseHintTypeEditor), typeof(LTTypeEditor))]
    public interface IMetricsUILicenseHint
    {
        string GetLicenseHintText();
        string GetLicensHintUrl();
    }
}
