/*
 * Exposes a read-only WrapperContext object for the implementing type.
 */
namespace BriveVik.Common.ComponentModel
{
    public interface IWrapperContext
    {
        object WrapperContext { get; }
    }
}
