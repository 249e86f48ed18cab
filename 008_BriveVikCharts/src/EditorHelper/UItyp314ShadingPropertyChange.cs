namespace BriveVik.Charts.EditorHelper
{
    /// <summary>
    /// Handler signature for the event raised when UseShading changes. Editors use it to show the
    /// properties that depend on shading.
    /// </summary>
    public delegate void UseShadingPropertyChangeHandler(object sender, UseShadingPropertyChangeArgs args);
    /// <summary>
    /// Soll die zugehörige Eigenschaft im ObjectManager benachrichtigt werden?
    /// </summary>
    public interface IUseShadingPropertyChangeEvent
    {
        /// <summary>
        /// Dem ObjectManager signalisieren, daß Chart-Editoren neue Properties 
        /// anteigen können, wenn die UseShading-Property gesetzt wird.
        /// </summary>
        event UseShadingPropertyChangeHandler UseShadingPropertyChange;
    }
}
