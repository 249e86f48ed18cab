using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Holds several copied windowless components while they are pasted together; inserting it
    /// moves its children into the target container, the holder itself is never inserted.
    /// </summary>
    public class MultiComponent : WindowlessContainer
    {
        public MultiComponent()
        {
        }
    }
}
