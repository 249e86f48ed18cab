using System.Windows.Forms;
using BriveVik.Common.Interfaces;

namespace BriveVik.Common.Winforms.ComponentModel
{
	/// <summary>
	/// Schnittstelle für MainForms von Applikationen. Solche Hauptfenster können
	/// für diesen Fall ToolStrips anbieten.
	/// </summary>
	/// <description>
	/// Diese Schnittstelle ist optional und muss nur implementiert werden, wenn ToolStrips unterstützt
	/// werden soll.
	/// </description>		
	public interface ILTToolStripSupport
	{
		/// <summary>
        /// Erlaubt das Einbetten der ToolStrips
        /// </summary>
        bool EmbedToolStrips { get; }

        /// <summary>
        /// Liefert die ToolStrips der Komponente
        /// </summary>
        ToolStrip[] ToolStrips { get;  }

	}
}
