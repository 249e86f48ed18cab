namespace BriveVik.Data.Providers.Export {
	/// <summary>
	/// Definiert ein Property . . .
	/// </summary>
	public interface ISingleFilesProperty {
		/// <summary>
		/// If true, the dataprovider generates one File for each data row else all
		/// data in one file.
		/// </summary>
		bool SingleFiles { get; set; }
	}
}
