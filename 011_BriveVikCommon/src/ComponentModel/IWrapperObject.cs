/*
 * A read/write Wrapper reference that is stored on the wrapped object.
 */
namespace BriveVik.Common.ComponentModel
{
    public interface IWrapperObject
    {
        object Wrapper { get; set; }
    }
}
