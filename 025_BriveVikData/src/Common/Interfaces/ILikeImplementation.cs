/*
 * Tests a string value against a pattern and returns a bool result.
 */
namespace BriveVik.Data.Common.Interfaces
{
    public interface ILikeImplementation
    {
        bool Like(string value, string pattern);
    }
}
