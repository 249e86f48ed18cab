/*
 * Two converters map GenModes values to localized resource strings by array position.
 * GenModesTypeConverter supplies display names for the listed modes, including the four klassenlos
 * modes. GenModesDescriptionTypeConverter supplies tooltip texts for the six modes that have one.
 * Each converter exposes a single shared instance, created when its type is initialized.
 */
using BriveVik.Common.TypeConverter;


namespace BriveVik.Classify
{
	public class GenModesTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Both arrays must keep the same length and order, since entry i of one names entry i of
		/// the other; for example KlassenlosDirekt is shown with the Direkt text.
		/// </summary>
		public GenModesTypeConverter()
			: base(
				new object[] {
				GenModes.Benutzerdefiniert,
				GenModes.Gleichverteilt,
				GenModes.Äquidistant,
				GenModes.Merkmal,

				GenModes.KlassenlosInterval,
				GenModes.KlassenlosProportionalLinear,
				GenModes.KlassenlosProportionalSqrt,
				GenModes.KlassenlosDirekt,

				GenModes.Mittelwert, GenModes.Summengleich, GenModes.Gauss },

				new string[] {
				GenModes_Resources.Benutzerdefiniert,
				GenModes_Resources.Gleichverteilt,
				GenModes_Resources.Aequidistant,
				GenModes_Resources.Merkmal,

				GenModes_Resources.Stufenlos,
				GenModes_Resources.StufenlosLinearInterpoliert,
				GenModes_Resources.StufenlosQuadratischInterpoliert,
				GenModes_Resources.Direkt,

				GenModes_Resources.Durchschnitt, GenModes_Resources.Summengleich, GenModes_Resources.Gauss })
			{}

		public static GenModesTypeConverter Instance { get { return s_instance; } }
		private static GenModesTypeConverter s_instance = new GenModesTypeConverter();
	}

	public class GenModesDescriptionTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// Benutzerdefiniert and the klassenlos modes have no tooltip entry here.
		/// </summary>
		public GenModesDescriptionTypeConverter()
			: base(
				new object[] {
				GenModes.Gleichverteilt,
				GenModes.Äquidistant,
				GenModes.Merkmal,
				GenModes.Mittelwert, GenModes.Summengleich, GenModes.Gauss },
				new string[] {
				GenModes_Resources.Gleichverteilt_Tipp,
				GenModes_Resources.Aequidistant_Tipp,
				GenModes_Resources.Merkmal_Tipp,
				GenModes_Resources.Mittelwert_Tipp, GenModes_Resources.Summengleich_Tipp, GenModes_Resources.Gauss_Tipp })
		{ }

		public static GenModesDescriptionTypeConverter Instance { get { return s_instance; } }
		private static GenModesDescriptionTypeConverter s_instance = new GenModesDescriptionTypeConverter();


	}

}//namespace
