/*
 * Names a district by joining, with "/", the names of the locations it belongs to. It applies only
 * when the naming source is a Locations structure whose base layer is the district structure being
 * named. GetNameFor gets the location keys from the source's Reference.BelongsTo and maps each
 * through GetLocationName. It drops null or empty names before joining.
 */
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// Geography dependent naming algorithm using parental locations
    /// </summary>
    public class DistrictNamingByLocationsAlgorithm : IDistrictNamingAlgorithm
    {
        public DistrictNamingByLocationsAlgorithm() { }

        /// <summary>
        /// Mirror of the location-by-district check: the target must be a Districts structure, the
        /// source an AggregationStructure with the target as its BaseLayer, and the source a
        /// Locations structure.
        /// </summary>
        public override bool CanUseFor(AggregationStructure ast, IGeographicStructure namingSource)
        {
            if (ast.StructureType != AggregationStructure.AggregationStructureTypes.Districts)
                return false;
            if (!(namingSource is AggregationStructure astSource))
                return false;
            if (!(astSource.BaseLayer == ast))
                return false;
            return (astSource.StructureType == AggregationStructure.AggregationStructureTypes.Locations);
        }

        public override string Description => NamingAlgorithms_Resources.DistrictNamingByLocationsAlgorithmDesc;

        string GetLocationName(object standortKey)
        {
            if (standortKey == null)
                return null;
            // A key that is not found, or that does not resolve to an AggregationStructureElement,
            // gives null. Such names are filtered out later.
            var elem = (m_namingSource.Elements[standortKey] as AggregationStructureElement);
            if(elem != null)
                return elem.Name;
            return null;
        }

        public override string GetNameFor(object key)
        {
            var ast = m_namingSource as AggregationStructure;
            if (ast == null)
                return null;
            var standortKeys = ast.Reference.BelongsTo(key);
            var standortNames
                = standortKeys.Cast<object>()
                .Select(_k => GetLocationName(_k))
                .Where(sKey => !string.IsNullOrEmpty(sKey));
            // A null or empty joined text becomes null, so a district whose locations all lack
            // names receives no name.
            var name = SeparatedList.CalcSeparatedList(standortNames, "/");
            if (name == null)
                return null;
            var nameString = name.ToString();
            if (nameString.Length == 0)
                return null;
            return nameString;
        }
    }
}
