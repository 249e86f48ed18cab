/*
 * Type converter that shows true and false as two resource texts, paired by position across the
 * two arrays.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Controls.MapView_;

namespace BriveVik.Easymap.Controls
{
    public class PersistancyTypeConverter : KlartextTypeConverter
    {
        public PersistancyTypeConverter():
			base(new object[] { true, false },new string[] { PersistancyTypeConverter_Resources.Permanent,PersistancyTypeConverter_Resources.Einmalig})
		{
		}

    }
}
