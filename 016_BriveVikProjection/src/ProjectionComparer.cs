using BriveVik.Common.Comparison;
using BriveVik.Common.Logging;
using System.Collections.Generic;

namespace BriveVik.Projection
{
    public class ProjectionComparer : IComparer<SpatialReference>, IEqualityComparer<SpatialReference>
    {
        private static ProjectionComparer s_instance;

        public ProjectionComparer()
        {
        }

        /// <summary>
        /// Equivalent references compare as 0; unequal ones are ordered by their parameter strings,
        /// so that swapping the two turns the sign.
        /// </summary>
        public virtual int Compare(SpatialReference x, SpatialReference y)
        {


            if (SpatialReference.IsEquivalent(x, y))
            {
                return 0;
            }
            else
            {
                return string.CompareOrdinal(x?.SemicolonSeparatedString, y?.SemicolonSeparatedString);
            }




        }

        public virtual new bool Equals(SpatialReference x, SpatialReference y)
        {
            return SpatialReference.IsEquivalent(x, y);
        }

        /// <summary>
        /// The hash is constant so that equivalent references always share it.
        /// </summary>
        public virtual int GetHashCode(SpatialReference obj)
        {
            return 0;
        }

        public static ProjectionComparer Instance
        {
            get
            {
                // Lazy creation without a lock; concurrent first calls may create separate
                // instances.
                if (s_instance == null)
                {
                    s_instance = new ProjectionComparer();
                }
                return s_instance;
            }
        }
    }
}
