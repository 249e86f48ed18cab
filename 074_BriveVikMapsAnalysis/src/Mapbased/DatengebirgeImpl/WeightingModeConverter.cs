using BriveVik.Common.TypeConverter;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Analysis.Mapbased.DatengebirgeImpl
{
	/// <summary>
	/// Shows the weighting modes of the data mountain with their plain-text names; the list of
	/// modes offered in the property grid comes from here.
	/// </summary>
	public class WeightingModeConverter : KlartextTypeConverter
	{
		public WeightingModeConverter()
			: base(new object[]
					   {
						   WeightingMode.WeightConstant,
						   WeightingMode.WeightLinearDegressive,
						   WeightingMode.WeightQuadraticDegressive
					   },
				   new[]
					   {
						   DatengebirgeImpl_Resources.WeightingMode_WeightConstant,
						   DatengebirgeImpl_Resources.WeightingMode_WeightLinearDegressive,
						   DatengebirgeImpl_Resources.WeightingMode_WeightQuadraticDegressive
					   })
		{
		}
	}

	/// <summary>
	/// Editor of the weighting mode; the choice is made from the list of WeightingModeConverter,
	/// the editor adds no dialog of its own.
	/// </summary>
	public class WeightingModeEditor : LTTypeEditor
	{
	}
}
