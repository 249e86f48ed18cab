/*
 * Looks up a column by exact caption, returning the first match or null, and recognises names of
 * the form F plus digits.
 */
using System.Data;
using System.Text.RegularExpressions;

namespace BriveVik.Data.Helper
{
  public static class ColumnHelper
  {
    public static DataColumn FindByCaption(DataColumnCollection dcc, string caption)
    {
      foreach (DataColumn dc in dcc)
      {
        if (dc.Caption == caption)
        {
          return dc;
        }
      }
      return null;
    }

    public static bool IsDefaultColumnName(string s)
    {
      if (s == null)
      {
        return false;
      }
      // E.g. "F12" matches; "F", "f1" and "F1a" don't.
      string pattern = @"^F[0-9]+$";
      Regex reg = new Regex(pattern);
      return reg.IsMatch(s);
    }
  }
}
