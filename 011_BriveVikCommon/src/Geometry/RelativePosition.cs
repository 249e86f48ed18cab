namespace BriveVik.Common.Geometry {
    public struct RelativePosition {
        /// <summary>
        /// Horizontale Position, 0.0 = links, 1.0 = rechts
        /// </summary>
        public double U;

        /// <summary>
        /// Vertikale Position, 0.0 = oben, 1.0 = unten
        /// </summary>
        public double V;
    }
}
