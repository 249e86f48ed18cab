using System;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Stellt eine zweiteilige Priorität dar. Der MajorPriority-Anteil ist wichtiger und wird bei der Beurteilung zuerst berücksichtigt.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{MajorPriority}.{MinorPriority}")]
    public struct Priority : IComparable<Priority>
    {
        public double MajorPriority;
        public double MinorPriority;

        /// <summary>
        /// Orders by MajorPriority first, and MinorPriority only breaks ties. For example, 2.9
        /// sorts before 3.0 because 2 is less than 3.
        /// </summary>
        public int CompareTo(Priority other)
        {
            var ret = this.MajorPriority.CompareTo(other.MajorPriority);
            if (ret != 0)
                return ret;

            return this.MinorPriority.CompareTo(other.MinorPriority);
        }

        public override string ToString()
        {
            // Formats with the current culture, so decimal separators in either part follow that
            // culture.
            return string.Format("{0}.{1}", this.MajorPriority, this.MinorPriority);
        }

        public static Priority Default { get { return new Priority { MajorPriority = 0, MinorPriority = 0 }; } }
    }
}
