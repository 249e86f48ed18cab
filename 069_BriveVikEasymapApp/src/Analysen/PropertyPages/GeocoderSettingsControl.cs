using System.Windows.Forms;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    using BriveVik.Maps.Analysis.Recordbased.Geocoder;

    /// <summary>
    /// Benutzersteuerelement zum Editieren von Geocoder-Einstellungen.
    /// </summary>
    public class GeocoderSettingsControl : GeocoderSettings
    {
        private bool _scalingSuspended = true;

        /// <summary>
        /// Standardkonstruktor.
        /// </summary>
        public GeocoderSettingsControl()
        {
            // Scaling stays suspended during base-class construction and is enabled again only
            // from here on.
            _scalingSuspended = false;


            // Automatic scaling is turned off, so the control keeps its designed layout.
            this.AutoScaleMode = AutoScaleMode.None;

        }

        /// <summary>
        /// Gibt an, ob das Skalieren des Steuerelements unterdrückt werden soll.
        /// </summary>
        /// <returns></returns>
        protected override bool IsScalingSuspended()
        {
            return _scalingSuspended;
        }
    }
}
