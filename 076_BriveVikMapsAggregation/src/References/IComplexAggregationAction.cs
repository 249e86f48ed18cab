/*
 * Brackets composite operations with Begin and End events. The action type enum has Unknown at
 * zero, so an unset value reads as Unknown.
 */
namespace BriveVik.Maps.Aggregation.References
{
    public delegate void ComplexAggregationActionHandler(object sender, ComplexAggregationActionArgs e);

    public enum ComplexAggregationActionTypes
    {
        Unknown = 0,
        ChangingReferences,
        ChangingDistrictData
    }

    public interface IComplexAggregationAction
        {
        event ComplexAggregationActionHandler BeginComplexAction;
        event ComplexAggregationActionHandler EndComplexAction;
        }
    }
