namespace BriveVik.Data.Providers.ExcelDataProvider {
	/// <summary>
	/// Description of TableType.
	/// </summary>
	/// <example>to_translate;values</example>
	/// <example>de;Tabelle;Datenbereich</example>
	/// <example>en;Table;Range</example>
	/// <example>fr;Tabelle;Datenbereich</example>
	public enum TableType {
		/// <summary>
		/// Member order fixes the numeric values, so reordering changes any stored value.
		/// </summary>
		Table,
		Range
	}
}
