/*
 * Names a location by joining, with "/", the names of the districts it is built from. It applies
 * only when the location structure's base layer is the district structure used as naming source.
 * GetNameFor asks AggregationStructure.GetBaseAreaKeysIn for the base-area keys inside the
 * location, turns each key into a district name through GetDistrictName, and drops null or empty
 * names before joining.
 */
using BriveVik.Common.Utilities;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using System.Linq;

namespace BriveVik.Easymap.Aggregation.Commands.Bearbeiten.NamingAlgorithms
{
    /// <summary>
    /// Geography dependent naming algorithm using parental districts
    /// </summary>
    public class DistrictLocationNamingByDistrictsAlgorithm : IDistrictNamingAlgorithm
    {
        public DistrictLocationNamingByDistrictsAlgorithm() { }

        /// <summary>
        /// Four checks in order: the target must be a Locations structure, the source an
        /// AggregationStructure, the target's BaseLayer equal to that source, and the source a
        /// Districts structure; any failure makes the algorithm unavailable.
        /// </summary>
        public override bool CanUseFor(AggregationStructure ast, IGeographicStructure namingSource)
        {
            if (ast.StructureType != AggregationStructure.AggregationStructureTypes.Locations)
                return false;
            if (!(namingSource is AggregationStructure astSource))
                return false;
            if (!(ast.BaseLayer == astSource))
                return false;
            return (astSource.StructureType == AggregationStructure.AggregationStructureTypes.Districts);
        }

        public override string Description => NamingAlgorithms_Resources.DistrictLocationNamingByDistrictsAlgorithmDesc;

        /// <summary>
        /// A null key yields null. Otherwise the district element is looked up in the naming source
        /// and its Name is returned.
        /// </summary>
        string GetDistrictName(object distriktKey)
        {
            if (distriktKey == null)
                return null;
            var elem = (m_namingSource.Elements[distriktKey] as AggregationStructureElement);
            return elem.Name;
        }

        public override string GetNameFor(object key)
        {
            var distriktKeys = AggregationStructure.GetBaseAreaKeysIn(
                            m_ast,
                            key,
                            AggregationStructure.CheckAreaInFlags.Default);
            var distriktNames
                = distriktKeys.Cast<object>()
                .Select(_k => GetDistrictName(_k))
                .Where(sKey => !string.IsNullOrEmpty(sKey));
            // The filtered names are joined with "/". A null result or an empty text, for example
            // when no district has a name, both give null, so callers never receive an empty name.
            var name = SeparatedList.CalcSeparatedList(distriktNames, "/");
            if (name == null)
                return null;
            var nameString = name.ToString();
            if(nameString.Length == 0)
                return null;
            return nameString;
        }
    }
}
