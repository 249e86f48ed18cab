using BriveVik.Easymap.Controls.Dialogs;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Docking
{
    /// <summary>
    /// Stellt einen abdockbaren Bereich bereit.
    /// </summary>
    public interface IDockingContent
    {
        /// <summary>
        /// Ermittelt, ob die Eigenschaft Visible auf true gesetzt ist.
        /// </summary>
        bool Visible { get; }

        /// <summary>
        /// Opake Identifikation eines Docking-Bereich, um eine persistente Darstellung der Anordnung der DockingContents bzw. abdockbaren Bereiche zu finden. Für alle DockingContents müssen unterschiedliche Werte verwendet werden.
        /// </summary>
        string UniqueName { get; set; }

        /// <summary>
        /// Titel des Docking Content.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Titel des Docking Content, der im Titelbereich des Dockingcontent angezeigt wird.
        /// </summary>
        string FullTitle { get; set; }

        /// <summary>
        /// Größe für abgedockten Bereich.
        /// </summary>
        Size FloatingSize { get; set; }

        /// <summary>
        /// Gibt die Größe an, die verwendet wird, wenn der Bereich angedockt ist.
        /// </summary>
        Size DisplaySize { get; set; }

        /// <summary>
        /// Größe des Auto Hide Fensters.
        /// </summary>
        Size AutoHideSize { get; set; }

        /// <summary>
        /// Ermittelt, ob das Fenster gerade im AutoHide-Modus gezeigt wird.
        /// </summary>
        bool IsAutoHidden { get; }

        /// <summary>
        /// Ermittelt, ob sich das Fenster derzeit im angedockten State befindet.
        /// </summary>
        bool IsDocked { get; }

        /// <summary>
        /// Gibt den Control-Bereich an, auf dem sich das Control enthalten ist.
        /// </summary>
        Control Control { get; set; }

        /// <summary>
        /// Ermöglicht die Einstellung des Icons
        /// </summary>
        Icon Icon { get; set; }

        /// <summary>
        /// Ermöglicht Zugriff auf die Fensterbeschreibung, in dem sich der DockingContent derzeit befindet.
        /// </summary>
        IDockingContentWindow ParentWindowContent { get; }

        /// <summary>
        /// Bringt den Bereich in den Vordergrund.
        /// </summary>
        void BringToFront();
    }

    /// <summary>
    /// Auflistung von DockingContents
    /// </summary>
    public interface IDockingContentCollection : IList<IDockingContent>
    {
        /// <summary>
        /// Fügt einen DockingContent für das Control hinzu.
        /// </summary>
        IDockingContent Add(Control c);

        /// <summary>
        /// Returns the contents as a separate sequence, so the collection can be changed while
        /// iterating over the copy.
        /// </summary>
        IEnumerable<IDockingContent> Copy();
    }
}
