using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Data.Providers {
	/// <summary>
	/// Description of ILateProviderCheck.
	/// </summary>
	public interface ILateProviderCheck {
		/// <summary>
		/// Checked late, when the provider is about to be used, with wnd as owner for any message
		/// shown.
		/// </summary>
		bool CheckCanUseProvider(IWin32Window wnd);
	}
}
