/*
 * Offers a global flag and a per-pair test for non-atomic assignment restrictions between
 * aggregate keys.
 */
namespace BriveVik.Maps.Aggregation.References
{
  public interface IPretestAssignmentRestictions
    {
    bool ExistNonatomarAssignmentRestictions { get; }
    bool ExistNonatomarAssignmentRestiction(object aggregateKey1, object aggregateKey2);
    }
}
