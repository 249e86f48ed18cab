namespace LumenWorks.Framework.IO.Csv {
	/// <summary>
	/// Defines actions to apply when a logically separated data field is missing a value.
	/// </summary>
	public enum MissingFieldAction {
		/// <summary>
		/// When a logically separated data field is missing a value, a <see cref="MissingFieldCsvException"/> is thrown.
		/// </summary>
       	ParseError = 0,

		/// <summary>
		/// When a logically separated data field is missing a value, it is replaced with <see cref="String.Empty"/>.
		/// </summary>
		ReplaceByEmpty = 1,

		/// <summary>
		/// When a logically separated data field is missing a value, it is replaced with <see langword="null"/>.
		/// </summary>
		ReplaceByNull = 2
	}
}
