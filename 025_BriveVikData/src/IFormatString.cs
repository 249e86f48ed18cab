/*
 * Exposes the read-only format string of a format.
 */
namespace BriveVik.Data
{
  public interface IFormatString
  {
    string FormatString { get; }
  }
}
