using System;
using System.Windows.Forms;
using System.Xml;

namespace BriveVik.Easymap.Controls.Docking
{
    /// <summary>
    /// Sammlung vom von formulargebundenen Dockbereichen.
    /// </summary>
    public interface IDockingManager
    {
        /// <summary>
        /// Zugriff auf die registrierten DockingContent Objekte
        /// </summary>
        IDockingContentCollection Contents { get; }

        /// <summary>
        /// Speichert die Anzeigekonfiguration in XML
        /// </summary>
        void SaveConfigToXml(XmlTextWriter xmlOut);

        /// <summary>
        /// Lädt die Anzeigekonfiguration aus XML
        /// </summary>
        void LoadConfigFromXml(XmlTextReader xmlIn);

        /// <summary>
        /// Versteckt den Content (pendant zu ShowContent).
        /// </summary>
        void HideContent(IDockingContent c, Boolean record, Boolean reorder, Boolean closeOnHide);

        /// <summary>
        /// Pendant zu HideContent
        /// </summary>
        void ShowContent(IDockingContent c);

        /// <summary>
        /// Fügt den übergebenen Content dem übergebenen Fenster hinzu.
        /// </summary>
        IDockingContentWindow AddContentToWindowContent(IDockingContent c, IDockingContentWindow w);

        /// <summary>
        /// Schaltet im State AutoHide die Anzeige ein/aus
        /// </summary>
        void ToggleContentAutoHide(IDockingContent c);

        /// <summary>
        /// Setzt ein Content auf einen bestimmten State.
        /// </summary>
        IDockingContentWindow AddContentWithState(IDockingContent c, Crownwood.DotNetMagic.Docking.State newState);
        
        /// <summary>
        /// Gibt dem dem DockingContent einen Platz innerhalb einer Zone.
        /// </summary>
        IDockingContentWindow AddContentToZone(IDockingContent c, IDockingZone z, Int32 index);

        /// <summary>
        /// Informiert über das Anzeigen
        /// </summary>
        event EventHandler<DockingContentEventArgs> ContentShown;
        
        /// <summary>
        /// Informiert über das Vorhaben das Verstecken eines Docking Contents.
        /// </summary>
        event EventHandler<DockingContentCancelEventArgs> ContentHiding;

        /// <summary>
        /// Informiert über das Verstecken eines Docking Contents.
        /// </summary>
        event EventHandler<DockingContentEventArgs> ContentHidden;

        /// <summary>
        /// Informiert, dass der DockContent fokussiert wurde.
        /// </summary>
        event EventHandler<DockingWindowEventArgs> WindowActivated;

        /// <summary>
        /// Informiert, dass AutoHideContent geschlossen wurde.
        /// </summary>
        event EventHandler<DockingContentEventArgs> ContentAutoHideClosed;

        /// <summary>
        /// Informiert, dass das AutoHideContent geöffnet wird.
        /// </summary>
        event EventHandler<DockingContentEventArgs> ContentAutoHideOpening;
    }
}
