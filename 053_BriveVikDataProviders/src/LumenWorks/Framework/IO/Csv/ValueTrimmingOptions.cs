namespace LumenWorks.Framework.IO.Csv {
	using System;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// What to trim when reading a CSV data file.
	/// </summary>
	[Flags]
	[SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification = "Does it appear as plural?")]
	public enum ValueTrimmingOptions {
		/// <summary>
		/// Trim neither quoted nor unquoted values.
		/// This is the default option.
		/// </summary>
		None = 0,

		/// <summary>
		/// Trim unquoted values.
		/// </summary>
		UnquotedOnly = 1,

		/// <summary>
		/// Trim quoted values.
		/// </summary>
		QuotedOnly = 2,

		/// <summary>
		/// Trim all the values.
		/// </summary>
		All = UnquotedOnly | QuotedOnly
	}
}
