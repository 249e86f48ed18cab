/*
 * Maps each EbeneInsertBlocks value to a German display text by passing two parallel arrays to the
 * KlartextTypeConverter base; entry i of the value array pairs with entry i of the text array.
 */
using BriveVik.Common.TypeConverter;

using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
	internal class EbeneInsertBlocksConverter : KlartextTypeConverter
	{
		public EbeneInsertBlocksConverter() : base
			(
			  new object[] { EbeneInsertBlocks.Text, EbeneInsertBlocks.GebTextGrz, EbeneInsertBlocks.GebGrzFl, EbeneInsertBlocks.GebFl },
			  new string[] { "Vor den Gebietstexten", "Zwischen Gebietstexten und Gebietsgrenzen", "Zwischen Gebietsgrenzen und Gebietsflächen", "Hinter den Gebietsflächen" }
			)
		{

		}
	}
}
