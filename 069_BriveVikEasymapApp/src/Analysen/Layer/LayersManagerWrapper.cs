/*
 * Declares a callback type whose methods take no arguments and return nothing.
 */
namespace BriveVik.Easymap.App.Analysen.Layer {
    public delegate void EditPropertiesDelegate();
}
