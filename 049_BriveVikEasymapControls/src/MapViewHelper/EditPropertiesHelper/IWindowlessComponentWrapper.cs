using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapViewHelper.EditPropertiesHelper
{
    /// <summary>
    /// Stellt die umschlossene WindowlessComponent bereit.
    /// </summary>
    public interface IWindowlessComponentWrapper
    {
        /// <summary>
        /// The component held by this wrapper.
        /// </summary>
        WindowlessComponent WindowlessComponent { get; }
    }
}
