/*
 * A SeparatedList whose separator is fixed to ", " instead of the UI culture's list separator. It
 * reports its own mode and description.
 */
using System.Collections;
using Res = BriveVik.Data.Common.Aggregation.Aggregation_Resources;

namespace BriveVik.Data.Aggregation
{
  public class KommaSeparatedList : SeparatedList
	{
    public KommaSeparatedList() : base()
    {
      m_separator = DefaultSeparator;
    }

    public override AggregationMode AggregationMode
    {
      get
      {
        return AggregationMode.KommaSeparatedList;
      }
    }

    public override string Description
    {
      get
      {
        return Res.ListeKommaSepariert;
      }
    }

    /// <summary>
    /// The constructor assigns this to the base field m_separator, replacing the culture default
    /// set by that field's initializer.
    /// </summary>
    private static readonly string DefaultSeparator = ", ";

    public static object CalcKommaSeparatedList(IEnumerable objs)
    {
      return CalcSeparatedList(objs, DefaultSeparator);
    }

  }

}
