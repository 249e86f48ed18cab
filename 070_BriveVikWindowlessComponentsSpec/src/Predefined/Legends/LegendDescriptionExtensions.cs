using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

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
			/// <summary>
		/// Gattungsname der Legende (z.B. "Flächenfärbung"), in den erweiterten Eigenschaften abgelegt.
		/// </summary>
		public static void SetLegendGenericName(this ILegendDescription ld, string name)
		{
			if (ld == null)
				return;
			ld.ExtendedProperties["LegendGenericName"] = name;
		}

		public static string GetLegendGenericName(this ILegendDescription ld)
		{
			if (ld == null)
				return null;
			return ld.ExtendedProperties["LegendGenericName"];
		}

		/// <summary>
		/// Bevorzugte Darstellung der Musterflächen; ein Builder übernimmt sie, sofern gesetzt.
		/// </summary>
		public static void SetPreferredRectElementAppearance(this ILegendDescription ld, RectElementAppearance appearance)
		{
			if (ld == null)
				return;
			ld.ExtendedProperties["PreferredRectElementAppearance", -1] = (int)appearance;
		}

		/// <summary>
		/// Die gesetzte Darstellung, sonst <paramref name="defaultValue"/>.
		/// </summary>
		public static RectElementAppearance GetPreferredRectElementAppearance(this ILegendDescription ld, RectElementAppearance defaultValue)
		{
			if (ld == null)
				return defaultValue;
			int v = ld.ExtendedProperties["PreferredRectElementAppearance", -1];
			return v < 0 ? defaultValue : (RectElementAppearance)v;
		}

		/// <summary>
		/// Bevorzugte Sortierung der Legendeneinträge.
		/// </summary>
		public static void SetPreferredSortOrder(this ILegendDescription ld, SortOrder sortOrder)
		{
			if (ld == null)
				return;
			ld.ExtendedProperties["PreferredSortOrder", -1] = (int)sortOrder;
		}

		/// <summary>
		/// Die gesetzte Sortierung, sonst <paramref name="defaultValue"/>.
		/// </summary>
		public static SortOrder GetPreferredSortOrder(this ILegendDescription ld, SortOrder defaultValue)
		{
			if (ld == null)
				return defaultValue;
			int v = ld.ExtendedProperties["PreferredSortOrder", -1];
			return v < 0 ? defaultValue : (SortOrder)v;
		}

		/// <summary>
		/// Pfad eines bevorzugten Legendenbildes (Symbol).
		/// </summary>
		public static void SetPreferredImage(this ILegendDescription ld, string imagePath)
		{
			if (ld == null)
				return;
			ld.ExtendedProperties["PreferredImage"] = imagePath;
		}

		/// <summary>
		/// Der gesetzte Bildpfad oder null.
		/// </summary>
		public static string GetPreferredImage(this ILegendDescription ld)
		{
			if (ld == null)
				return null;
			return ld.ExtendedProperties["PreferredImage"];
		}
	}
}
