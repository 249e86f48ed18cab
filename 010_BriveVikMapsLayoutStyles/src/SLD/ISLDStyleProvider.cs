namespace BriveVik.Maps.Layout.Styles.SLD
{
	/// <summary>
	/// Implemented by style implementations (like <see cref="VectorPointStyle"/>) that can
	/// save their style information in SLD (Styled Layer Definition) format.
	/// </summary>
	public interface ISLDStyleProvider
	{
		/// <summary>
		/// Returns this style as SLD text.
		/// </summary>
		string GetSLDDefinition();
	}
}
