namespace BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen
{
#pragma warning disable 1591

	/// <summary>
	/// Reprsenentiert eine Sammlung von Objekten, die als lineares Array streng sequenziell aufgebaut ist.
	/// </summary>
	/// <remarks>
	/// Diese Schnittstelle ist nicht dazu gedacht, die Indizierung, auf Basis ghaltener Schlüssel, die auf den Index abgebildet werden, sondern die Abbildung vom Index auf den Schlüssel. 
	/// Im Grunde handelt es sich hierbei um eine Teilmenge von IList allerdings werden stets 
	/// alle Schlüssel, die einer Implementation übergeben werden, zwangsläufig in einem Array vorgehalten 
	/// (was besonders bei großen Datenmengen zu Performance-Problemen führen kann)
	/// und andererseits werden auch die Eigenschaften des verwendeten arrays und die Änderbarkeit nicht abgebildet.
	/// </remarks>
	public interface IKeyData
	{
		/// <summary>
		/// Valid indices are 0 to Length - 1.
		/// </summary>
		int Length { get; }
		/// <summary>
		/// Maps index to key only; there is no reverse lookup.
		/// </summary>
		object this[int n] { get; }
	}
}
