using System.Linq;

using BriveVik.Common.PropertyGrid;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Layer.DistrictLocations;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Elements.DistrictLocations
{
    /// <summary>
    /// The location (Standort) of a district, shown on a location layer. Its districts are the
    /// areas of the base structure that refer to this location.
    /// </summary>
    [DefaultResourceClass(typeof(Elements_Resources))]
    internal class DistrictLocationElement : AggregationPointElement
    {
        static DistrictLocationElement()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(DistrictLocationElement));
        }

        public DistrictLocationElement(DistrictLocationsLayer layer, object key)
            : base(layer, key)
        {
        }

        /// <summary>
        /// The first area of the base structure assigned to this location, or null.
        /// </summary>
        public ILayerElement? GetFirstAssignedArea()
        {
            AggregationStructure? ast = Structure;
            AggregationStructure? baseStructure = ast?.BaseLayer as AggregationStructure;
            IReference? reference = ast?.Reference;
            if (baseStructure == null || reference == null)
                return null;

            foreach (object src in reference.SourceKeys)
            {
                if (reference.BelongsTo(src).Cast<object>().Contains(Key))
                    return baseStructure.Elements[src];
            }
            return null;
        }

        /// <summary>
        /// Drops the position set for this location, so it is placed by default again. A location
        /// whose position may not be changed keeps it.
        /// </summary>
        public void ResetLocation()
        {
            AggregationStructure? ast = Structure;
            if (ast == null || ast.ReadOnly || ast.DistrictPropertyStore == null
                || !ast.DistrictPropertyStore.CanModify(DistrictMetadataCategories.LocationPosition))
                return;
            if (ast.Loc_GetLocation(Key) == null)
                return;
            ast.Loc_SetLocation(Key, null);
        }
    }
}
