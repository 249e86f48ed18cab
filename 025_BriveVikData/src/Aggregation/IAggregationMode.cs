using System;
using System.Collections;

namespace BriveVik.Data.Aggregation
{
  public enum AggregationMode
  {
    /// <summary>
    /// No aggregation chosen (an empty selection in the editors); not offered in the lists.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    None = -1,

    Sum,
    Average,
    Minimum,
    Maximum,
    First,
    Last,
    Median,

    MostOften,

    KommaSeparatedList, //aus Kompatibilitätsgründen; durch SeparatedList ersetzt
    SeparatedList,

    /// <summary>
    /// Hidden from browsable property lists.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    ObjectList,
    [System.ComponentModel.Browsable(false)]
    NonNullObjectList,

    /// <summary>
    /// Count is pinned to 32, CountValues to 33 and CountDistinct to 34. Inserting modes above
    /// leaves these unchanged but shifts the numbers from Sum to NonNullObjectList.
    /// </summary>
    Count = 32,
    CountValues,
    [System.ComponentModel.Browsable(false)]
    CountDistinct,

    // The distinct values, ascending, as an object list (later versions); not offered here.
    [System.ComponentModel.Browsable(false)]
    ConcatenateDistinctValuesContentAsc = 12,

    // Modes of the territory planning (063), never offered in the lists.
    /// <summary>The value is the analysis' own source column, not an aggregate of it.</summary>
    [System.ComponentModel.Browsable(false)]
    SourceColumn = 96,
    /// <summary>A lookup expecting one match per key: the first matching value is taken.</summary>
    [System.ComponentModel.Browsable(false)]
    Tightest,
    /// <summary>Repeated matches of a key are dropped: the first matching value is taken.</summary>
    [System.ComponentModel.Browsable(false)]
    DropDoubles,
    /// <summary>The row is left out of the aggregation.</summary>
    [System.ComponentModel.Browsable(false)]
    Ignore,
    /// <summary>Of several matches the last one is taken.</summary>
    [System.ComponentModel.Browsable(false)]
    LastWins,
  }

  /// <summary>
  /// Das Interface definiert die Mindestanforderung an ein AggregationMode Objekt
  /// (bzw. intern an ein 'AggregationMode' Objekt .
  /// </summary>
  public interface IAggregationMode
  {
    /// <summary>
    /// Every shown implementation throws ArgumentNullException for a null sequence.
    /// </summary>
    object Calc(IEnumerable objs);

    string Description
    {
      get;
    }

    Type ResultType(Type inputType);

    bool CanUseFor(Type t);

    AggregationMode AggregationMode { get;}

    /// <summary>
    /// The shown implementations return false for counts and lists and true for all other modes.
    /// </summary>
    bool SingleValueIdentity{get; }
  }
}
