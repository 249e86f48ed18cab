using System;

using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	/// <summary>
	/// Stands in the column list of a classification page for a data column that the table no
	/// longer offers, so the page shows the error instead of preselecting another column. Its name
	/// is ErrorColumnName; DataType keeps the type of the lost column.
	/// </summary>
	public class PlaceholderErrorColumn : Column
	{
		/// <summary>Name under which the placeholder stands in the column list.</summary>
		public const string ErrorColumnName = "<PlaceholderErrorColumn>";

		private static readonly PlaceholderErrorColumn s_instance = new PlaceholderErrorColumn(typeof(object));

		/// <summary>A placeholder without known data type.</summary>
		public static PlaceholderErrorColumn Instance
		{
			get { return s_instance; }
		}

		public PlaceholderErrorColumn(Type dataType)
			: base(ErrorColumnName, Editors_Resources.PlaceholderErrorColumn, dataType)
		{
		}
	}
}
