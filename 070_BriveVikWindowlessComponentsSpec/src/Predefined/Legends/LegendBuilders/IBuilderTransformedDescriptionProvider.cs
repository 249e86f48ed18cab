/*
 * Maps an original legend description to a transformed one for use by legend builders.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders
{
	public interface IBuilderTransformedDescriptionProvider
	{
		ILegendDescription GetTransformedDescription(ILegendDescription originalDescription);
	}
}
