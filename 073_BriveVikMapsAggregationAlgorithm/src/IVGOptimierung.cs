/*
 * Supplies an iterative optimisation with Standort and Kunde data addressed by uint index
 * (positions, weights, labels, neighbours and pseudo-distances), together with iteration bounds,
 * progress, debug and abort callbacks, per-iteration hooks, and checks on which assignments and
 * exchanges are allowed.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Aggregation.Metrics;
using System.Collections.Generic;

#nullable disable
namespace BriveVik.Maps.Aggregation.Algorithms;

public interface IVGOptimierung
{
  PointF GetStandortPos(uint dw);

  double GetStandortWeight(uint dw);

  int GetStandortCount();

  void SetStandortPos(uint dw, PointF fpt);

  double GetStandortFixKundenWeight(uint dw);

  string GetStandortBez(uint dw);

  PointF GetKundePos(uint dw);

  double GetKundeWeight(uint dw);

  int GetKundeCount();

  /// <summary>
  /// Returns nothing; the neighbour indices come back through the caller-supplied list.
  /// </summary>
  void GetNachbarn(uint dw, List<uint> nachbarn);

  string GetKundeBez(uint dw);

  float GetGeomArithFaktor();

  /// <summary>
  /// GetPseudoDistanz takes a batch context of the type this method returns.
  /// </summary>
  IDistanceCalculationBatchContext GetPseudoDistanceBatchContext(
    CacheOptions cacheOptions);

  double GetPseudoDistanz(
    PointF fpt1,
    PointF fpt2,
    IDistanceCalculationBatchContext batchContext);

  bool UseFloatingStandorte();

  bool RecalcStandorte();

  PointF CalcWeightedCentroid(IEnumerable<uint> kunden);

  double GetMaxDist();

  int GetMinIterationen();

  int GetMaxIterationen();

  /// <summary>
  /// meldung defaults to null, so callers may omit the message.
  /// </summary>
  void ProgressCallback(string meldung = null);

  void DebugCallback(string meldung = null);

  bool AskAbort();

  bool UseNachbarschaftsmatrix();

  /// <summary>
  /// All three iteration hooks receive the iteration number and the calling algorithm object.
  /// </summary>
  void BeforeIteration(int nIteration, object pCallingAlgorithm);

  void AfterIteration(int nIteration, object pCallingAlgorithm);

  void AfterLastIteration(int nIteration, object pCallingAlgorithm);

  bool UsesDynamicConstraints();

  bool DarfZuordnenZu(uint dwKunde, uint dwMitarbeiter);

  bool DuerfenAustauschen(uint dwMitarbeiter1, uint dwMitarbeiter2);
}
