#region Using-Direktiven

using System.Collections.Generic;

using BriveVik.Maps.Providers;


#endregion

namespace BriveVik.Maps.Aggregation.Common
{
    /// <summary>
    /// Vergleicher zweier Instanzen von <see cref="IGeographicStructure"/>
    /// </summary>
    public class BaseLayerComparer : IEqualityComparer<IGeographicStructure>
    {
        /// <summary>
        /// Two structures count as equal when their PhysicalLayer objects are equal. A null
        /// structure maps to null.
        /// </summary>
        private object GetComparableObject(IGeographicStructure gs)
        {
            if (gs == null)
                return null;
            return gs.PhysicalLayer;
        }
        #region Implementation of IEqualityComparer<IGeographicStructure>

        /// <summary>
        /// Vergleich der beiden Instanzen von IGeographicStructure
        /// </summary>
        /// <param name="gs1"></param>
        /// <param name="gs2"></param>
        /// <returns></returns>
        public bool Equals(IGeographicStructure gs1, IGeographicStructure gs2)
        {
            // Two nulls are equal, while null and non-null are not, so two null structures compare
            // equal.
            return Equals(GetComparableObject(gs1), GetComparableObject(gs2));
        }

        /// <summary>
        /// Hase-Code
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int GetHashCode(IGeographicStructure obj)
        {
            var comparableObject = GetComparableObject(obj);
            // A null structure and a null PhysicalLayer both hash to 0, which keeps the hash
            // consistent with Equals.
            if (comparableObject != null) return comparableObject.GetHashCode();
            return 0;
        }

        #endregion

        #region Singleton pattern

        /// <summary>
        /// Einzge Instanz dieser Klasse.
        /// </summary>
        public static BaseLayerComparer Instance = new BaseLayerComparer();

        #endregion
    }
}
