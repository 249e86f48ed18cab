using System.Windows.Forms;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// Schnittstelle für MainForms von Applikationen. Solche Hauptfenster können
    /// für diesen Fall StatusStrips anbieten. Ist es erwünscht, dass der StatusStrip
    /// nicht eingebettet wird, so muss EmbedStatusStrip auf false gesetzt werden.
    /// </summary>
    /// <description>
    /// Diese Schnittstelle ist optional und muss nur implementiert werden, wenn StatusStrips unterstützt
    /// werden soll.
    /// </description>
    public interface ILTStatusStripSupport
    {
        /// <summary>
        /// Erlaubt das Einbetten des StatusStrips, wenn moeglich
        /// </summary>
        bool EmbedStatusStrip { get; }

        /// <summary>
        /// Liefert das StatusStrip des Formulars.
        /// </summary>
        StatusStrip StatusStrip { get; }
    }
}
