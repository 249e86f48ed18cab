/*
 * Pairs a list with the names of its from and to columns.
 */
namespace BriveVik.Maps.Providers.Data.References {
    using System.Collections;

    public interface IListReference {
        IList Reference { get; }
        string FromColumnName { get; }
        string ToColumnName { get; }
    }
}
