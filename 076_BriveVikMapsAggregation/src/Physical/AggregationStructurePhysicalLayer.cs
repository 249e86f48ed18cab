using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Physical.Generic;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical
{
    /// <summary>
    /// Zeigt eine Aggregationsstruktur als Layer einer physischen Karte. Welche logischen Layer entstehen, hängt von
    /// der Geometrieart der Distrikte ab (<see cref="GeometricType"/>): Flächen bekommen Flächen-, Grenz- und
    /// Textlayer, Linien Linien- und Textlayer, Punkte Punkt-, Flächen- (um die Punkte) und Textlayer; eine Standortebene
    /// bekommt Standortsymbole und ihre Beschriftung.
    /// </summary>
    public class AggregationStructurePhysicalLayer : GenericPseudoPhysicalLayer<AggregationStructure>
    {
        /// <summary>
        /// Formatkennung gespeicherter Gebietsorganisationen.
        /// </summary>
        public const string FormatId = "REFX2";

        /// <summary>
        /// Geometrieart der Distrikte einer Struktur.
        /// </summary>
        public enum GeometricType
        {
            Area,
            Line,
            Point,
        }

        public AggregationStructurePhysicalLayer(AggregationStructure structure, IPhysicalMap pm)
            : base(structure, pm)
        {
        }

        /// <summary>
        /// Geometrieart, die eine Struktur auf der Ebene <paramref name="gs"/> (Wurzel- oder Basisebene) erbt.
        /// </summary>
        public static GeometricType RetrieveGeometricType(IGeographicStructure gs)
        {
            switch (AggregationStructure.GetInheritedGeometryType(gs))
            {
                case GeometricDimension.Point:
                    return GeometricType.Point;
                case GeometricDimension.Linear:
                    return GeometricType.Line;
                default:
                    return GeometricType.Area;
            }
        }

        /// <summary>
        /// Typen der logischen Layer, die für Strukturen der Geometrieart <paramref name="gt"/> erzeugt werden.
        /// </summary>
        public static IEnumerable<Type> GetAllowedLogicalLayers(GeometricType gt)
        {
            switch (gt)
            {
                case GeometricType.Line:
                    return new[] { typeof(AggregationLineLayer), typeof(AggregationLineTextLayer) };
                case GeometricType.Point:
                    return new[] { typeof(AggregationAreaLayerForPoints), typeof(AggregationMultipointLayer), typeof(AggregationTextLayer) };
                default:
                    return new[] { typeof(AggregationAreaLayer), typeof(AggregationBorderLayer), typeof(AggregationTextLayer) };
            }
        }

        public override string ID
        {
            get { return Structure == null ? string.Empty : Structure.Name ?? Structure.ToString(); }
        }

        public override IEnumerable<ILogicalLayer> GetLogicalLayers(EnumerateLogicalLayerArgs args)
        {
            if (Structure == null)
                return Enumerable.Empty<ILogicalLayer>();
            var gt = RetrieveGeometricType(Structure.BaseLayer);
            // Eine Standortebene zeigt ihre Standorte als Symbole mit Beschriftung (die Beschriftung findet die Symbole im
            // selben Compound).
            var types = Structure.StructureType == AggregationStructure.AggregationStructureTypes.Locations
                ? new[] { typeof(DistrictLocationsLayerBelowCompoundLayer), typeof(DistrictLocationsTextLayerBelowCompoundLayer) }
                : GetAllowedLogicalLayers(gt);
            var layers = new List<ILogicalLayer>();
            foreach (Type t in types)
            {
                var l = (AggregationBaseLayer)Activator.CreateInstance(t);
                l.Structure = Structure;
                layers.Add(l);
            }
            // Ein Compound je Struktur, benannt nach der Struktur; Hauptlayer ist der erste.
            return new ILogicalLayer[] { new BaseCompoundLayer(layers, 0, Name) };
        }
    }
}
