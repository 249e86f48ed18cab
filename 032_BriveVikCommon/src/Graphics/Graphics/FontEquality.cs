/*
 * Orders and compares fonts by name, unit, size and style only, for use in sorted or hashed
 * collections through the shared Instance properties.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Graphics
{
    public class FontComparer : IComparer<Font>
    {
        /// <summary>
        /// Sorts by unit first, then size, then name with the default culture-aware string
        /// comparer, then style. The first field that differs decides, so a 10 pt font sorts before
        /// a 12 pt one with the same unit whatever their names.
        /// </summary>
        public int Compare(Font x, Font y)
        {
            int order = x.Unit.CompareTo(y.Unit);

            if(order != 0)
                return order;

            order = x.Size.CompareTo(y.Size);

            if(order != 0)
                return order;

            order = Comparer<string>.Default.Compare(x.Name, y.Name);

            if(order != 0)
                return order;

            order = x.Style.CompareTo(y.Style);

            return order;
        }

        public static FontComparer Instance { get; private set; } = new FontComparer();
    }

    public class FontEqualityComparer : IEqualityComparer<Font>
    {
        public bool Equals(Font x, Font y)
        {
            // Two nulls are equal and one null is not; sizes are compared exactly as floats, so 10
            // and 10.0001 differ.
            if(x == null && y == null)
                return true;

            if(x == null || y == null)
                return false;

            return object.Equals(x.Name, y.Name)
                   && x.Unit == y.Unit
                   && x.Size == y.Size
                   && x.Style == y.Style;
        }

        public int GetHashCode(Font obj)
        {
            if(obj == null)
                throw new ArgumentNullException();

            // XOR of the same four fields that Equals checks, so fonts that Equals treats as equal
            // always hash alike.
            int hashCode = obj.Name.GetHashCode();

            hashCode = hashCode ^ obj.Unit.GetHashCode();

            hashCode = hashCode ^ obj.Size.GetHashCode();

            hashCode = hashCode ^ obj.Style.GetHashCode();

            return hashCode;
        }

        public static FontEqualityComparer Instance { get; private set; } = new FontEqualityComparer();
    }
}
