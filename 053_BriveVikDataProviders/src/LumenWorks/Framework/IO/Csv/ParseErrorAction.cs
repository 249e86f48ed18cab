namespace LumenWorks.Framework.IO.Csv {
	/// <summary>
	/// Defines actions to apply when a parse error occurs while reading a CSV data file.
	/// </summary>
	public enum ParseErrorAction {
		/// <summary>
		/// Raises a <see cref="CsvReader.ParseError"/> event.
		/// </summary>
		RaiseEvent = 0,

		/// <summary>
		/// Moves the cursor to the beginning of the next line and trigger a <see cref="CsvReader.ParseError"/> event.
		/// </summary>
		AdvanceToNextLine = 1,

		/// <summary>
		/// Throws a <see cref="MalformedCsvException"/> exception without triggering a <see cref="CsvReader.ParseError"/> event.
		/// </summary>
		ThrowException = 2
	}
}
