/*
 * Lets an implementer report whether it supports metric styles.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSizeConversion
{
    public interface IMetricStyleSupport
    {
        bool SupportsMetricStyles();
    }
}
