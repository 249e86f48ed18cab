namespace BriveVik.Easymap.Controls.WindowlessComponents.StylesEditor
{
    /// <summary>
    /// The styles editor a geographic layer hands out as its StylesEditor service. It is built
    /// without an edit service provider: StylesEditor.CreateStylesEditor takes the editor from the
    /// layer and then sets the layer as its provider (which may happen only once).
    /// </summary>
    public class EMStylesEditor : global::BriveVik.Maps.Layout.Styles.UI.StylesEditor
    {
        public EMStylesEditor(EMGeographicLayer geographicLayer)
            : base()
        {
            GeographicLayer = geographicLayer;
        }

        /// <summary>
        /// The layer whose styles are edited.
        /// </summary>
        public EMGeographicLayer GeographicLayer { get; private set; }
    }
}
