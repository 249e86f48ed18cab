/*
 * Gives a format a read-only Name.
 */
namespace BriveVik.Data
{
  public interface IFormatName
  {
    string Name { get;}
  }
}
