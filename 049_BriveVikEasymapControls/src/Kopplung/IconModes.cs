using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Data.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.Kopplung
{
    /// <summary>
    /// Which details the icon of a link entry shows.
    /// </summary>
    public enum IconModes : int
    {
        /// <summary>
        /// The icon shows only the match quality.
        /// </summary>
        MatchQualityOnly,
        /// <summary>
        /// The icon also reflects the geocoder type and the temporary state.
        /// </summary>
        MatchQualityGeocoderTypeTemporary,
        /// <summary>
        /// Wide slot: traffic light, geocoder symbol and temporary marker side by side.
        /// </summary>
        Horizontal,
        /// <summary>
        /// Square slot: the traffic light only.
        /// </summary>
        Square,
    }
}
