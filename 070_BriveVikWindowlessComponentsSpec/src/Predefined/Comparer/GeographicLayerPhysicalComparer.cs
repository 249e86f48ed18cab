/*
 * Compares geographic layers by the physical layer reached through each layer's logical layer. Two
 * layers are equal when they are the same reference, or when both reach a physical layer whose
 * maps are compatible and whose IDs are equal. One shared instance is created by the static
 * constructor, and the private constructor keeps callers from creating others. GetHashCode follows
 * the same path to the physical layer ID and returns 0 whenever a link in that path is missing.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Comparer
{
    public class GeographicLayerPhysicalComparer : IEqualityComparer<GeographicLayer>
    {
        public static GeographicLayerPhysicalComparer Instance { get; set; }

        static GeographicLayerPhysicalComparer()
        {
            Instance = new GeographicLayerPhysicalComparer();
        }
        
        private GeographicLayerPhysicalComparer()
        {


        }

        public bool Equals(GeographicLayer x, GeographicLayer y)
        {
            BriveVik.Maps.Providers.IPhysicalLayer x1 = GetPhysicalLayer(x);
            BriveVik.Maps.Providers.IPhysicalLayer y1 = GetPhysicalLayer(y);

            // The reference check comes after the lookups, so two null arguments compare equal
            // here and the null checks below only reject mixed cases.
            if (ReferenceEquals(x, y))
                return true;

            // A layer without a physical layer or map is never equal to anything except
            // itself.
            if (x1 == null || y1 == null)
                return false;
            
            var m1 = x1.PhysicalMap;
            var m2 = y1.PhysicalMap;

            if (m1 == null || m2 == null)
                return false;

            // Map compatibility is checked before the IDs, so equal IDs on incompatible maps still
            // give false.
            if (m1.IsCompatibleTo(m2) == false)
                return false;

            return (x1.ID == y1.ID);
        }
        
        public int GetHashCode(GeographicLayer obj)
        {
            BriveVik.Maps.Providers.IPhysicalLayer ell = GetPhysicalLayer(obj);

            if (ell == null)
                return 0;

            var map = ell.PhysicalMap;

            if (map == null)
                return 0;

            // The hash is built from the physical layer ID used in Equals, so equal layers with
            // different physical instances hash alike.
            object id = ell.ID;
            return id == null ? 0 : id.GetHashCode();
        }

        /// <summary>
        /// Walks GeographicLayer, then LogicalLayer, then PhysicalLayer, and returns null as soon
        /// as any link is null.
        /// </summary>
        private BriveVik.Maps.Providers.IPhysicalLayer GetPhysicalLayer(GeographicLayer gl)
        {
            if (gl == null)
                return null;

            BriveVik.Maps.Providers.ILogicalLayer ll = gl.LogicalLayer;

            if (ll == null)
                return null;

            return ll.PhysicalLayer;
        }


    }
}
