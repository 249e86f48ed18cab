using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.JSONStyle {
    /// <summary>
    /// Feature data that style filters are tested against: its property values and its geometry
    /// type.
    /// </summary>
    public struct FilterData {
        /// <summary>
        /// The actual Parameter stuff that an instance has
        /// </summary>
        public System.Collections.Generic.IDictionary<string, object> Parameters { get; set; }
        /// <summary>
        /// What does this object look like? is it a Linestring?
        /// </summary>
        public string GeometryType { get; set; }
    }
}
