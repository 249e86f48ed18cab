/*
 * A wrapper whose GetValue hands back the wrapped value as an object.
 */
namespace BriveVik.Common.ComponentModel
{
    public interface IServiceWrapper
    {
        object GetValue();
    }
}
