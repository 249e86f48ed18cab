/*
 * Compares values as spatial elements by their Key alone, so two distinct element objects with
 * equal keys count as the same. Both Equals and GetHashCode first pass each argument through
 * ToLayerElement, which maps null-like values to null and rejects anything else that is not an
 * ISpatialElement. A shared instance is reached through Default, since the constructor is private.
 */
using BriveVik.Common.Spatial;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Data.Indices.Impementation
{
    /// <remarks>
    /// Vergleich im Wesentlichen nach Schlüsselwert.
    /// </remarks>
    internal class SpatialElementEqualityComparer : IEqualityComparer, IEqualityComparer<object>
    {
        public static SpatialElementEqualityComparer Default { get; set; } = new SpatialElementEqualityComparer();

        private SpatialElementEqualityComparer()
        {
        }

        /// <summary>
        /// Values that IsNullOrDBNullOrEmptyString accepts become null; any other value that is not
        /// an ISpatialElement throws ArgumentException.
        /// </summary>
        private static ISpatialElement ToLayerElement(object obj)
        {
            if (obj.IsNullOrDBNullOrEmptyString())
            {
                return null;
            }

            if (!(obj is ISpatialElement layerElement))
            {
                throw new System.ArgumentException();
            }

            return layerElement;
        }

        public new bool Equals(object x, object y)
        {
            var le_x = ToLayerElement(x);
            var le_y = ToLayerElement(y);

            // Two null-like values are equal; a null-like value never equals an element.
            if (le_x == null || le_y == null)
            {
                if (le_x == null && le_y == null)
                {
                    return true;
                }

                return false;
            }

            if (!object.Equals(le_x.Key, le_y.Key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hashes only the Key, so equal keys give equal hashes as Equals requires; a null-like
        /// value or a null Key both hash to 0.
        /// </summary>
        public int GetHashCode(object obj)
        {
            var le = ToLayerElement(obj);
            if (le == null)
            {
                return 0;
            }

            return le.Key?.GetHashCode() ?? 0;
        }
    }
}
