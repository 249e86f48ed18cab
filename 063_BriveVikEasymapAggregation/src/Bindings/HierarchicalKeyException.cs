/*
 * Exception type that adds nothing to Exception beyond its two constructors.
 */
using System;

namespace BriveVik.Easymap.Aggregation.Bindings
{
  internal class HierarchicalKeyException : Exception
  {
    public HierarchicalKeyException()
    {
    }

    public HierarchicalKeyException(string s)
      : base(s)
    {
    }
  }
}
