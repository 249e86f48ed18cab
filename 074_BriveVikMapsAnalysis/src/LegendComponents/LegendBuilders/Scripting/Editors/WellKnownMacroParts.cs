#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors
{
	public enum WellKnownMacroParts
	{
		KeinText = 0,
		/// <summary>
		/// MusterAnfang and MusterEnde bracket the pattern at bits 0 and 28.
		/// </summary>
		MusterAnfang = 1<<0,
		/// <summary>
		/// Bit 1 is not assigned.
		/// </summary>
		ShowKlassengrenzen = 1<<2,
		ShowBezeichnungen = 1<<3,
		ShowBelegung = 1<<4,
		ShowKlassensummeAbsolut = 1<<5,
		ShowKlassensummeProzentual = 1<<6,
		ShowKlassengrenzen2 = 1<<7,
		/// <summary>
		/// Von, Zwischentext and Bis occupy bits 12 to 14, apart from the Show bits.
		/// </summary>
		Von = 1<<12,
		Zwischentext = 1<<13,
		Bis = 1<<14,
		ShowBelegungGeklammert = 1<<16,
		ShowKlassensummeAbsolutGeklammert = 1<<17,
		ShowKlassensummeProzentualGeklammert = 1<<18,
		MusterEnde = 1<<28,
		/// <summary>
		/// The default row of a classified legend: colour patch, class bounds, label.
		/// </summary>
		ShowKlassengrenzenUndBezeichnungen = MusterAnfang | ShowKlassengrenzen | ShowBezeichnungen,

		// Short names the upgrade of older legends uses for the parts above.
		Klassengrenzen = ShowKlassengrenzen,
		Bezeichnung = ShowBezeichnungen,
		Belegung = ShowBelegung,
		Absolut = ShowKlassensummeAbsolut,
		Prozentual = ShowKlassensummeProzentual,
		/// <summary>
		/// The empty start the upgrade adds the parts to.
		/// </summary>
		Value = KeinText,
		/// <summary>
		/// The one label of a legend without classes, after its colour patch.
		/// </summary>
		ShowSingleLabel = MusterAnfang | ShowBezeichnungen,
		/// <summary>
		/// The radius of shape output analyses is their class value, so the class bounds show it,
		/// after the circle's patch.
		/// </summary>
		Umkreisradius = MusterAnfang | ShowKlassengrenzen,

		/// <summary>
		/// The class sums, which only numeric data has.
		/// </summary>
		NumericOnlyFlags = ShowKlassensummeAbsolut | ShowKlassensummeProzentual | ShowKlassensummeAbsolutGeklammert | ShowKlassensummeProzentualGeklammert,
	}
}
