using BriveVik.Common.UIElements;

namespace BriveVik.Common.UIServices
{
    /// <summary>
    /// Argumente für das Editieren von Properties
    /// </summary>
    public class EditPropertiesArgs
    {
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="owner">Fenster des Eigners</param>
        /// <param name="editedObjects">Zu editierende Objekte</param>
        public EditPropertiesArgs(IWindow owner, object[] editedObjects)
        {
            // The array is stored as given and not copied, and null is not checked here.
            this.Owner = owner;
            this.EditedObjects = editedObjects;
        }
        /// <summary>
        /// Konstruktor der Klasse
        /// </summary>
        /// <param name="owner">Fenster des Eigners</param>
        /// <param name="editedObject">Zu editierendes Objekt</param>
        public EditPropertiesArgs(IWindow owner, object editedObject) : this(owner, new object[] { editedObject })
        {
        }
        /// <summary>
        /// Fenster des Eigners
        /// </summary>
        public IWindow Owner { get; private set; }
        /// <summary>
        /// Titel 
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// Beschreibung ggf. im Kopf
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Zu editierende Objekte
        /// </summary>
        public object[] EditedObjects { get; private set; }
    }
}
