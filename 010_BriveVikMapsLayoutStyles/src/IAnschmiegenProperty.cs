namespace BriveVik.Maps.Layout.Styles
{
	/// <summary>
	/// Implemented by style animations that are able to deflect the symbol position
	/// depending on text size.
	/// </summary>
	public interface IAnschmiegenProperty
	{
		/// <summary>
		/// When true, the symbol position may shift with the size of the text.
		/// </summary>
		bool Anschmiegen { get; }
	}
}
