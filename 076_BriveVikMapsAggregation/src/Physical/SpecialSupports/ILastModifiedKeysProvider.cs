/*
 * Exposes the keys last modified, as a ModifiedKeysCollection.
 */
namespace BriveVik.Maps.Aggregation.Physical.SpecialSupports {
  public interface ILastModifiedKeysProvider {
    ModifiedKeysCollection LastModifiedKeys { get; }
  }
}
