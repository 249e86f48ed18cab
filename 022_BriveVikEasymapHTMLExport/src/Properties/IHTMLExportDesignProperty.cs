namespace BriveVik.Easymap.HTMLExport.Properties
{
    /// <summary>
    /// Settings page of a design: <see cref="HTMLExportDesign.SettingsControl"/> creates the
    /// page type named in the design's "SettingsControl" property and hands it the design.
    /// </summary>
    public interface IHTMLExportDesignProperty
    {
        HTMLExportDesign HTMLExportDesign { get; set; }
    }
}
