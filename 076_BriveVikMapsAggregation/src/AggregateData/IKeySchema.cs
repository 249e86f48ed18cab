/*
 * Declares one operation that returns an object adapted to the implementing schema.
 */
namespace BriveVik.Maps.Aggregation.AggregateData
{
    public interface IKeySchema
  {
        object AdaptToSchema(object obj);
  }
}
