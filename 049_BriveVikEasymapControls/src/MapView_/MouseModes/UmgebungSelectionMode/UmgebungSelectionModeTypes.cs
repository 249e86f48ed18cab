using BriveVik.Maps;
using BriveVik.Maps.VectorTiles;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.MapView_.MouseModes.UmgebungSelectionMode
{
    /// <summary>
    /// How the surrounding area is measured when selecting objects.
    /// </summary>
    public enum UmgebungSelectionModeTypes
    {
        /// <summary>
        /// Objekte in einem bestimmten Luftlinien-Umkreis
        /// </summary>
        Luftlinie,

        /// <summary>
        /// Objekte in einer bestimmter Fahrzeit-Umkreis entlang von Strassenwegen
        /// </summary>
        Fahrzeit,

        /// <summary>
        /// Objekte innerhalb einer bestimmten Strasseneistenz entlang von Strassenwegen
        /// </summary>
        Strassenentfernung,
    }
}
