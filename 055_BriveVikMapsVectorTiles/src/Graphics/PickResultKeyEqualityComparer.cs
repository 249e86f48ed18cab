/*
 * Treats two pick results as the same when their layer names and feature ids match, whatever their
 * other fields hold; the one stateless Instance can serve every caller.
 */
using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Graphics
{
    public class PickResultKeyEqualityComparer : IEqualityComparer<PickResult>
    {
        public static PickResultKeyEqualityComparer Instance { get; } =
            new PickResultKeyEqualityComparer();

        public bool Equals(PickResult x, PickResult y)
        {
            if (x.Layer.Name != y.Layer.Name)
                return false;
            var xid = x.Feature.Id;
            var yid = y.Feature.Id;
            return Equals(xid, yid);
        }

        public int GetHashCode(PickResult obj)
        {
            // Combines both key hashes with XOR, so results that are equal under Equals always
            // hash alike.
            return (obj?.Layer.Name?.GetHashCode() ?? 0) ^ (obj?.Feature.Id.GetHashCode() ?? 0);
        }
    }
}
