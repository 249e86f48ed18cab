using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents {

	public interface IInteractivePanModeDisplay {

		/// <summary>
		/// Teste ob die Funktion DrawTranslated unterstützt wird.
		/// Derzeit (Update 2008-04-02) nur beim Wpf Pan-Mode
		/// </summary>
		bool IsSupported();

		/// <summary>
		/// Per the IsSupported contract, call this only after IsSupported returns true.
		/// </summary>
		bool DrawTranslated( int dx, int dy, int sx, int sy );
	}
}
