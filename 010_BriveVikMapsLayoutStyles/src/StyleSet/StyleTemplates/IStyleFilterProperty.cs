/*
 * Exposes a settable StyleTypes flag set used as a style filter.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates
{
    public interface IStyleFilterProperty
    {
        StyleTypes StyleFilter { get; set; }
    }
}
