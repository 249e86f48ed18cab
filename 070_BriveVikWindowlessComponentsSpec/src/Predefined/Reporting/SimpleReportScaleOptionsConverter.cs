/*
 * Type converter pairing the two SimpleReportScaleOptions values with display texts from the
 * resources, matched by position, so both arrays must stay in the same order.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class SimpleReportScaleOptionsConverter : KlartextTypeConverter
	{
		public SimpleReportScaleOptionsConverter()
			: base(
				  new object[]
				  {
					  SimpleReportScaleOptions.UseSameScale,
					  SimpleReportScaleOptions.UseMaxScale,
				  },
				  new string[]
				  {
					  Reporting_Resources.GleicherMassstabFuerAlleBlaetter,
					  Reporting_Resources.MaximalerMassstabFuerJedesBlatt,
				  })
		{
		}
	}
}
