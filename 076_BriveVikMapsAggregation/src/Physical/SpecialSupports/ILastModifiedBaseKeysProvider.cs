/*
 * Exposes the last modified base keys, with a flag telling whether they are available.
 */
namespace BriveVik.Maps.Aggregation.Physical.SpecialSupports {
  public interface ILastModifiedBaseKeysProvider {
    bool LastModifiedBaseKeysAvailable { get; }
    ModifiedKeysCollection LastModifiedBaseKeys { get; }
  }
}
