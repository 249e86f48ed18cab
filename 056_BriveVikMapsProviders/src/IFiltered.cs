/*
 * Lets a type expose the IFilter for its elements as a read-only property.
 */
namespace BriveVik.Maps.Providers
{
    public interface IFiltered
    {
        IFilter ElementFilter { get; }
    }
}
