/*
 * Read-only layer name, scale and zoom level, plus lookup of a field's string value by field name.
 */
namespace BriveVik.Maps.Layout.Styles.StyleSet {
    public interface IScriptingContextData {
        string Layer { get; }
        double Scale { get; }
        float ZoomLevel { get; }
        string GetStringValue(string fieldName);
    }
}
