using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.Kopieren
{
    /// <summary>
    /// Holds several copied windowless components while they are pasted together; inserting it
    /// moves its children into the target container, the holder itself is never inserted. Its
    /// caption names them as several objects are named in a command ("Mehrere Objekte"), so the
    /// paste's undo step reads "Mehrere Objekte einfügen".
    /// </summary>
    public class MultiComponent : WindowlessContainer
    {
        public MultiComponent()
        {
            Caption = BriveVik.Common.Properties.Resources.MehrereObjekte;
        }
    }
}
