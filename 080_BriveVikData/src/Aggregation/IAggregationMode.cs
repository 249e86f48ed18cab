/*
 * Lists the aggregation kinds and the contract for a calculator that turns a sequence of values
 * into one result of one kind.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace BriveVik.Data.Aggregation
{
    /// <summary>
    /// Beschreibt, wie Berechnungen für Aggregatspalten durchgeführt werden.
    /// </summary>
    public enum AggregationMode
    {
        Sum = 0,
        Average = 1,
        Minimum = 2,
        Maximum = 3,
        First = 4,
        Last = 5,
        Median = 6,
        MostOften = 7,
        KommaSeparatedList = 8,
        SeparatedList = 9,
        /// <summary>
        /// Browsable(false) hides this value and the other marked ones from property grids, though
        /// code can still pick them.
        /// </summary>
        [Browsable(false)] ObjectList = 10,
        [Browsable(false)] NonNullObjectList = 11,
        Count = 32, // Alle Datenzeilen
        CountValues = 33, // Alle nicht NULL-Datenzeilen
        [Browsable(false)] CountDistinct = 34
    }

    /// <summary>
    /// Berechnet den Aggregationsergebniswert.
    /// </summary>
    public interface IAggregationMode
    {
        object Calc(IEnumerable objs);
        string Description { get; }
        /// <summary>
        /// Maps the input column type to the type Calc returns, so callers can check the result
        /// type before converting it.
        /// </summary>
        Type ResultType(Type inputType);
        bool CanUseFor(Type t);
        AggregationMode AggregationMode { get; }
        bool SingleValueIdentity { get; }
    }
}
