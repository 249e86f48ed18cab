using System.Collections.Generic;
using BriveVik.Geometry;

namespace BriveVik.OGRWrapper.Geometries
{
    public unsafe partial class Geometry
    {
        /// <summary>
        /// Die Linien (bzw. Ringe) aller Geometrien vereinigt: gemeinsame Stücke bleiben einmal erhalten,
        /// aneinanderstoßende Linien werden verbunden. Null-Einträge werden übergangen.
        /// </summary>
        public static PolyPolylineF GetCombinedPolylinesFor(IEnumerable<Geometry> geometries)
        {
            var lines = new List<PolyPolylineF>();
            try
            {
                foreach (Geometry g in geometries)
                {
                    if (g != null)
                        lines.Add(g.ToPolyPolylineF());
                }
                return PolyPolylineF.Union(lines);
            }
            finally
            {
                foreach (PolyPolylineF pp in lines)
                    pp.Dispose();
            }
        }
    }
}
