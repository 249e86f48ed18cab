using System.Collections.Generic;
using System;

namespace BriveVik.Maps.Providers
{
    public static class GeometricDimensionExtensions
    {
        /// <summary>
        /// One cache holds results for both layer types and element types, keyed by the type's
        /// full name; element types get a key prefix so the two lookups are kept apart.
        /// The cache has no locking.
        /// </summary>
        private static Dictionary<string, GeometricDimension> _typeDimensionMap = null;

        /// <summary>
        /// Prüft ob ein gegebener Typ ein gegebenes Interface implementiert.
        /// </summary>
        /// <exception cref="ArgumentNullException">if t or tInterface is <c>null</c></exception>
        /// <exception cref="ArgumentOutOfRangeException">if tInterface not an 'interface'</exception>
        /// <filter-created>true</filter-created>
        /// <remarks>
        /// Gab es nicht in der BCL.
        /// </remarks>
        static bool _Implements(Type t, Type tInterface)
        {
            if (t == null || tInterface == null)
                throw new ArgumentNullException();

            if (!tInterface.IsInterface)
                throw new ArgumentOutOfRangeException("tInterface");

            // Matched by the interface's full name, so an interface from another assembly with the
            // same name also counts.
            bool ret = t.GetInterface(tInterface.FullName) != null;

            return ret;
        }

        /// <summary>
        /// Erweiterungsmethode für <see cref="Type"/>: Returns <see cref="GeometricDimension.Unknown"/> if <c>null</c> is passed or the type doesn't implement
        /// a logical-layer.
        /// </summary>
        public static GeometricDimension GetGeometricDimensionFromLayerType(this Type t)
        {
            if (t == null)
                return GeometricDimension.Unknown;

            if (_typeDimensionMap == null)
                _typeDimensionMap = new Dictionary<string, GeometricDimension>();

            var dim = GeometricDimension.Unknown;

            if (_typeDimensionMap.TryGetValue(t.FullName, out dim))
                return dim;

            // Order matters: a type that implements both an area and a border interface is classed
            // as areal.
            if (_Implements(t, typeof(ILogicalAreaLayer)))
                dim = GeometricDimension.Areal;

            else if (_Implements(t, typeof(ILogicalBorderLayer)))
                dim = GeometricDimension.Linear;

            else if (_Implements(t, typeof(ILogicalPointLayer))
                || _Implements(t, typeof(ILogicalAreatextLayer))
                || _Implements(t, typeof(ILogicalAreasymbolLayer))
                || _Implements(t, typeof(ILogicalBordertextLayer))
                || _Implements(t, typeof(ILogicalDecorationLayer)))
                dim = GeometricDimension.Punctiform;
            else
                dim = GeometricDimension.Unknown;

            // Unknown is cached too, so a type is checked only once.
            _typeDimensionMap[t.FullName] = dim;

            return dim;
        }

        /// <summary>
        /// Erweiterungsmethode für <see cref="ILogicalLayer"/>: Ermittelt die Geometrische (Grund-)Dimension des übergebenen Objekts.
        /// </summary>
        /// <remarks>
        /// Ermittelt im Zweifelsfalle zunächst die Geometrische Dimension durch <see cref="SpecialSupports.IGeometricDimensionProvider"/>, über
        /// die anderen Methoden kann die Geometrische Dimension hingegen nicht direkt zuverlässig ermittelt werden.
        /// </remarks>
        public static GeometricDimension GetGeometricDimension(this ILogicalLayer ll)
        {
            {
                // An object that reports its own dimension overrides the interface-based lookup.
                // This is checked first because, for some types, the interfaces alone do not give
                // a reliable answer.
                var hrs = ll as SpecialSupports.IGeometricDimensionProvider;
                if (hrs != null)
                    return hrs.GetGeometricDimension();
            }

            // A null layer gives a null type, which maps to Unknown.
            var t = ll?.GetType();

            return t.GetGeometricDimensionFromLayerType();
        }

        /// <summary>
        /// Erweiterungsmethode für <see cref="Type"/>: Returns <see cref="GeometricDimension.Unknown"/> if <c>null</c> is passed or the type doesn't implement
        /// an element-type.
        /// </summary>
        public static GeometricDimension GetGeometricDimensionFromElementType(this Type t)
        {
            if (t == null)
                return GeometricDimension.Unknown;

            if (_typeDimensionMap == null)
                _typeDimensionMap = new Dictionary<string, GeometricDimension>();

            var dim = GeometricDimension.Unknown;

            if (_typeDimensionMap.TryGetValue("element:" + t.FullName, out dim))
                return dim;

            if (_Implements(t, typeof(IElementArea)))
                dim = GeometricDimension.Areal;

            else if (_Implements(t, typeof(IElementBorder)))
                dim = GeometricDimension.Linear;

            else if (_Implements(t, typeof(IElementAreasymbol))
                || _Implements(t, typeof(IElementBordertextPoint))
                || _Implements(t, typeof(IElementPoint)))
                dim = GeometricDimension.Punctiform;
            else
                dim = GeometricDimension.Unknown;

            _typeDimensionMap["element:" + t.FullName] = dim;

            return dim;
        }

        /// <summary>
        /// Erweiterungsmethode für <see cref="ILayerElement"/>: Ermittelt die Geometrische (Grund-)Dimension des übergebenen Objekts.
        /// </summary>
        /// <remarks>
        /// Ermittelt im Zweifelsfalle zunächst die Geometrische Dimension durch <see cref="SpecialSupports.IGeometricDimensionProvider"/>, über
        /// die anderen Methoden kann die Geometrische Dimension hingegen nicht direkt zuverlässig ermittelt werden.
        /// </remarks>
        public static GeometricDimension GetGeometricDimension(this ILayerElement le)
        {
            var hrs = le as SpecialSupports.IGeometricDimensionProvider;
            if (hrs != null)
                return hrs.GetGeometricDimension();

            // A null element gives a null type, which maps to Unknown.
            var t = le?.GetType();

            return t.GetGeometricDimensionFromElementType();
        }
    }
}
