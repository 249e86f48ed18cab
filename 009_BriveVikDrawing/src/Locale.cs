namespace BriveVik.Drawing
{
	/// <summary>
	/// Klasse die für die Lokalisierung von Texten gedacht ist.
	/// </summary>
	internal class Locale
	{
		#region Methods
		/// <summary>
		/// Formatiert den angegebenen Text mit den zusätzlichen Parametern.
		/// </summary>
		/// <param name="text">Der Text, der formatiert werden soll.</param>
		/// <param name="args">Zustäzliche Parameter.</param>
		/// <returns>Der formatierte Text.</returns>
		internal static string GetText(string text, params object[] args)
		{
			// The text is a composite format string. A brace without a matching argument makes
			// string.Format throw a FormatException.
			return string.Format(text, args);
		}
		#endregion
	}
}
