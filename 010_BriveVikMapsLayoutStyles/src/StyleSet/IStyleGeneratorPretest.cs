/*
 * Boolean check, given StyleGeneratorPretestArgs, of whether styles exist.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet {
    public interface IStyleGeneratorPretest {
        bool HasStyles(StyleGeneratorPretestArgs e);
    }
}
