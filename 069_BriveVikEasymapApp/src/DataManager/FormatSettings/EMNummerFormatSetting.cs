namespace BriveVik.Easymap.App.DataManager.FormatSettings
{
	/// <summary>
	/// Format of key numbers, left-padded with zeros up to Stellen digits.
	/// </summary>
	public class EMNummerFormatSetting : EMKeyFormatSetting
	{
		public EMNummerFormatSetting()
		{
		}

		public EMNummerFormatSetting(int stellen)
			: base(stellen)
		{
		}
	}
}
