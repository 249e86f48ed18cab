/*
 * Receives an error as a type string plus a message through SetError.
 */
namespace BriveVik.Data.Common
{
  public interface IErrorProvider
  {
    void SetError(string type, string message);
  }

}
