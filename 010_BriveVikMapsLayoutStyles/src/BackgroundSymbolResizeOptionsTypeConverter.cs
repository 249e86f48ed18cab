/*
 * Gives a KlartextTypeConverter the three BackgroundSymbolResizeOptions values and their resource
 * display strings, matched by position, so both arrays must keep the same order.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Maps.Layout.Styles
{
	public class BackgroundSymbolResizeOptionsTypeConverter : KlartextTypeConverter
	{
		public BackgroundSymbolResizeOptionsTypeConverter()
			: base(new object[] { BackgroundSymbolResizeOptions.SpecifiedSize, BackgroundSymbolResizeOptions.AdaptToText, BackgroundSymbolResizeOptions.AdaptToTextProportional },
				new[] { Styles_Resources.BackgroundSymbolResizeOptions_SpecifiedSize, Styles_Resources.BackgroundSymbolResizeOptions_AdaptToText, Styles_Resources.BackgroundSymbolResizeOptions_AdaptToTextProportional })
		{ }
	}
}
