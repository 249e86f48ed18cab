namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
	/// <summary>
	/// A virtual column for not given, not mappable data.
	/// </summary>
	/// <seealso cref="BriveVik.Data.Common.Column" />
	internal class NotGivenDummyColumn : BriveVik.Data.Common.Column
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="NotGivenDummyColumn"/> class.
		/// </summary>
		public NotGivenDummyColumn()
		{
			HasIdentity = true;
			HasSettings = true;
			// The caption is read from a freshly constructed wizard page, so building this column
			// also builds a PageAskGivenDistrictData instance.
			Caption = (string)new PageAskGivenDistrictData().localizedTextNichtVerfuegbar;
			Name = null;
			// DBNull as the data type marks the column as holding no values.
			DataType = typeof(System.DBNull);
		}

		public static NotGivenDummyColumn Instance = new NotGivenDummyColumn();
	}
}
