/*
 * Cancelable event data for showing the settings dialog. SettingsDialog can only be set from
 * inside this assembly, so handlers elsewhere can read it but not replace it.
 */
#region Using directives


#endregion

namespace BriveVik.Easymap.Controls.GridControl
{
	#region Class SettingsDialogQueryShowEventArgs

	/// <summary>
	///		Summary description for SettingsDialogQueryShowEventArgs.
	/// </summary>
	public class SettingsDialogQueryShowEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Properties

		public frmSettings SettingsDialog
		{
			get;
			internal set;
		}
		#endregion

		#region Constructors

		public SettingsDialogQueryShowEventArgs()
            : base()
        {
		}

		#endregion

	}

	#endregion

}
