using BriveVik.Maps.Analysis.Layers;

#pragma warning disable 1591

namespace BriveVik.Maps.Analysis.LegendComponents
{
	public enum UniformAspectDisplayModes
	{
		AlwaysUseLegendSettings = 0,
		/// <summary>
		/// Analysis settings are used only when they are uniform across all objects.
		/// </summary>
		UseAnalysisSettingIfUniform = 1,

		// German names the property pages use for the values above.
		NutzeEinstellungLegende = AlwaysUseLegendSettings,
		NutzeEinstellungAuswertung = UseAnalysisSettingIfUniform,
	}
}
