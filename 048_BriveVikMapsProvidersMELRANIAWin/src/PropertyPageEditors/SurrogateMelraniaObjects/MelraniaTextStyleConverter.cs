/*
 * Type converter that pairs each MelraniaTextStyle value (Solid, Shadowed, Halo) with the resource
 * display string in the same position, so a property grid shows readable names.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	public class MelraniaTextStyleConverter : KlartextTypeConverter
	{
		public MelraniaTextStyleConverter() : base(
				new object[] {MelraniaTextStyle.Solid, MelraniaTextStyle.Shadowed, MelraniaTextStyle.Halo},
				new string[] {SurrogateMelraniaObjects_Resources.Keine, SurrogateMelraniaObjects_Resources.Schatten, SurrogateMelraniaObjects_Resources.Kontur}
			)
		{
		}
	}
}
