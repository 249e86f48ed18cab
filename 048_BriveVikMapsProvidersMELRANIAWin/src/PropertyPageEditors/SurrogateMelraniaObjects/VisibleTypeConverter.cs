/*
 * Boolean type converter that shows true and false as visibility display texts taken from the
 * resources.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects
{
	public class VisibleTypeConverter : BoolTypeConverter
	{
		public VisibleTypeConverter() : base(SurrogateMelraniaObjects_Resources.VisibleTypeConverter_True, SurrogateMelraniaObjects_Resources.VisibleTypeConverter_False)
		{
		}
	}
}
