using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Docking
{
    /// <summary>
    /// A docking window that holds one or more docking contents and belongs to a zone.
    /// </summary>
    public interface IDockingContentWindow
    {
        /// <summary>
        /// The zone that currently holds this window.
        /// </summary>
        IDockingZone ParentZone { get; }

        /// <summary>
        /// Ermöglicht eingeschränkten Zugriff auf das aktuelle Contentfenster.
        /// </summary>
        IDockingContent CurrentContent { get; }

        /// <summary>
        /// Ermöglicht Zugriff auf alle Docking Contents in Fensterbeschreibung.
        /// </summary>
        IEnumerable<IDockingContent> Contents { get; }

        /// <summary>
        /// Ermöglicht Zugriff auf die WindowDetails der Fensterdescription.
        /// </summary>
        ICollection WindowDetails { get; }

        /// <summary>
        /// Maximizes the window automatically. The force flag is passed to the implementation
        /// unchanged.
        /// </summary>
        void AutoMaximize(bool force);

        /// <summary>
        /// The control that represents this window.
        /// </summary>
        Control Control { get; }
    }


}
