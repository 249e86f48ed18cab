using System.Windows.Forms;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Winforms.ComponentModel
{
	/// <summary>
	/// Schnittstelle für MainForms von Applikationen. Solche Hauptfenster können
	/// für diesen Fall Main-Menüs anbieten. Ist es erwünscht, dass das Menü nicht
	/// eingebettet wird, so muss EmbedMenuStrip auf false gesetzt werden.
	/// </summary>
	/// <description>
	/// Diese Schnittstelle ist optional und muss nur implementiert werden, wenn Menüs unterstützt
	/// werden soll.
	/// </description>
    public interface ILTMenuStripSupport
    {
        /// <summary>
        /// Erlaubt das Einbetten des MenuStrips in der Titelzeile, wenn moeglich
        /// </summary>
        bool EmbedMenuStrip { get; }

        /// <summary>
        /// Liefert das MenuStrip des Formulars.
        /// </summary>
        MenuStrip MenuStrip { get; }
    }
}
