/*
 * Exposes a read-only internal filter expression string.
 */
namespace BriveVik.Data.Common.Interfaces
{
    public interface IInternalFilterExpression
    {
        string InternalFilterExpression { get; }
    }
}
