using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.AppHelper
{
	/// <summary>
	/// The icon of the running application, for the dialogs it opens.
	/// </summary>
	public static class ApplicationIcon
	{
		private static Icon s_icon;

		public static Icon Icon
		{
			get
			{
				if (s_icon == null)
					s_icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
				return s_icon;
			}
		}
	}
}
