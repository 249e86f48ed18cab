using BriveVik.Data.FormatSettings;

namespace BriveVik.Easymap.App.CalculatedData.Geographic.TypeConverters
{
	/// <summary>
	/// Format of a "liegt in" column: its values are the keys of the areas as text (or the
	/// ambiguity text), shown as they are.
	/// </summary>
	public class LiegtInColumnTypeConverter : TextFormatSetting
	{
	}
}
