using BriveVik.Geometry;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
    /// <summary>
    /// Zeigt ein geografisches Gebiet an, das nicht am Ende abgeschnitten wird
    /// </summary>
    class GeographicAreaNoClip : GeographicArea
    {
        /// <summary>
        /// Returning false keeps the area from being cut off at its location, so it is drawn to the
        /// end.
        /// </summary>
        protected override bool ClipAtLocation
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The area cannot be selected.
        /// </summary>
        public override bool CanSelect
        {
            get
            {
                return false;
            }
        }
    }
}
