/*
 * ToNative returns the window's platform object untyped, for callers to cast.
 */
namespace BriveVik.Common.UIElements
{
    public interface IWindow
    {
        object ToNative();
    }
}
