/*
 * Exposes a read-only HasVirtualChilds flag that callers can query on a component.
 */
namespace BriveVik.Common.ComponentModel
{
    public interface ILTHasVirtualChilds
    {
        bool HasVirtualChilds { get; }
    }
}
