namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
#pragma warning disable 1591

	/// <summary>
	/// Definiert die Art und Weise, in der Messwerte beim Datengebrige im Verhältnis zu ihrer Entfernung gewichtet werden.
	/// </summary>
	public enum WeightingMode
	{
		/// <summary>Messwert konstant gewichten.</summary>
		WeightConstant,

		/// <summary>Messwert linear degressiv gewichten.</summary>
		WeightLinearDegressive,

		/// <summary>Messwert quadratisch degressiv gewichten.</summary>
		WeightQuadraticDegressive,
	}

	/// <summary>
	/// Weight of a value at distance dEntf with the cutoff dEntfMax; for example, linear weighting
	/// might give wert * (1 - dEntf/dEntfMax).
	/// </summary>
	public delegate double DgWeightingFunc(double dEntf, double dEntfMax, double wert);
}
