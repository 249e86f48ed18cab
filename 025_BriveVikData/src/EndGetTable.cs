/*
 * Delegate type that takes one DataTable argument and returns nothing.
 */
using System.Data;

namespace BriveVik.Data
{
  public delegate void EndGetTable(DataTable tbl);
}
