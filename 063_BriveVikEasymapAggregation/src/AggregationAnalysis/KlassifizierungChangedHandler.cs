/*
 * Two interfaces: one receives a changed Klassifizierung, the other exposes a settable handler of
 * that kind.
 */
using BriveVik.Classify;

namespace BriveVik.Easymap.Aggregation.AggregationAnalysis
{
  public interface IKlassifizierungChangedHandler
  {
    void HandleKlassifizierungChanged(Klassifizierung kl);
  }

  public interface IProvidesKlassifizierungChangedHandler
  {
    IKlassifizierungChangedHandler KlassifizierungChangedHandler { get; set; }
  }
}
