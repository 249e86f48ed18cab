namespace BriveVik.Maps.Providers.MELRANIA.Element
{
	/// <summary>
	/// Reihenfolge der Kategorien im Eigenschaftenfenster der Elemente (Anzahl führender Tabulatoren:
	/// mehr Tabulatoren stehen weiter oben).
	/// </summary>
	internal static class AttributeOrder
	{
		public const int Allgemein = 3;
		public const int Geometrie = 2;
		public const int Darstellung = 1;
	}
}
