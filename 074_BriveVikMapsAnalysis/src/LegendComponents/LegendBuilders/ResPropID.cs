namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
	/// <summary>
	/// Names of the standard property categories of the legend builders; CategoryRes looks them up
	/// in the builder's resource class.
	/// </summary>
	internal static class ResPropID
	{
		public const string StandardCategoryLayout = "Layout";
		public const string StandardCategoryDarstellung = "Darstellung";
	}
}
