using System.ComponentModel;

using BriveVik.Data;
using BriveVik.Data.FormatSettings;

namespace BriveVik.Maps.Analysis.PropertyPages
{
	/// <summary>
	/// Decides whether the class limits of a classification are edited in the display format of
	/// the data column: columns with a format setting (numbers, dates) are, plain text is not.
	/// </summary>
	internal static class FormattedEditing
	{
		public static bool UseFormattedEditing(TypeConverter columnConverter)
		{
			return columnConverter is IFormatSetting && !(columnConverter is TextFormatSetting);
		}

		/// <summary>
		/// The converter the class editor uses for its values; null when the values are edited
		/// unformatted.
		/// </summary>
		public static TypeConverter GetFormattedEditingConverter(TypeConverter columnConverter)
		{
			return UseFormattedEditing(columnConverter) ? columnConverter : null;
		}
	}
}
