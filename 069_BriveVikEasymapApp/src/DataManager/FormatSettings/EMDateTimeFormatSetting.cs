using BriveVik.Data.FormatSettings;

namespace BriveVik.Easymap.App.DataManager.FormatSettings
{
	/// <summary>
	/// Date and time format of the application.
	/// </summary>
	public class EMDateTimeFormatSetting : DateTimeFormatSetting
	{
		public EMDateTimeFormatSetting()
		{
		}
	}
}
