/*
 * Tests two IComparable values for equality: two nulls are equal, one null or differing runtime
 * types are unequal, and otherwise CompareTo must return zero.
 */
namespace BriveVik.Classify.Helper
{
  using System;

  public static class ComparableHelper
  {
    public static bool Equals(IComparable c1, IComparable c2)
    {
      if (c1 is null && c2 is null)
        return true;
      if(c1 is null || c2 is null)
        return false;
      if(c1.GetType() != c2.GetType())
        return false;

      var comp = c1.CompareTo(c2);

      return comp == 0;
    }
  }
}
