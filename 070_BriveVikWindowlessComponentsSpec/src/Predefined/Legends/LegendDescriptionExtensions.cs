using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends
{
	public static class LegendDescriptionExtensions
	{
		/// <summary>
		/// Legt Name und Beschriftung des liefernden Objekts (z.B. der Ebene) in den erweiterten
		/// Eigenschaften der Legendenbeschreibung ab, damit Legendentexte darauf zugreifen können.
		/// </summary>
		public static void AddProviderInfos(this ILegendDescription legendDescription, ILTComponent provider)
		{
			if (legendDescription == null || provider == null)
				return;
			legendDescription.ExtendedProperties["ProviderName"] = provider.Name;
			legendDescription.ExtendedProperties["ProviderCaption"] = provider.Caption;
		}
	}
}
