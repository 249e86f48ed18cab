namespace BriveVik.Common.Geometry
{
    /// <summary>
    /// deklariert Relative Postion im Raum
    /// </summary>
    public struct RelativePosition
    {
        /// <summary>
        /// U and V have no range or unit check in this struct.
        /// </summary>
        public double U;
        public double V;
    }
}
