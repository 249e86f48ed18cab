using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    /// <summary>
    /// Supplies a WindowlessComponent through a method call, so an implementing object can stand in
    /// for one.
    /// </summary>
    public interface IWindowlessComponentSurrogate
    {
        WindowlessComponent GetWindowlessComponent();
    }
}
