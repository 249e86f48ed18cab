using System.Windows.Forms;

namespace BriveVik.Common.Winforms.UIElements
{
	/// <summary>
	/// Stellt eine Schnittstelle für einen Ersatz für ein Windows-Fenster bereit.
	/// </summary>
	public interface IWindowImpl
	{
		/// <summary>
		/// Liefert das Fenster als IWin32Window zurueck.
		/// </summary>
		IWin32Window ToWin32Window();
	}

}
