/*
 * Offers a restricted anchor choice of none, top or bottom and pairs each value with a display
 * text. Top and bottom reuse the general anchor converter's wording, while none gets its own
 * resource text.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	public class AnchorStylesVerticalOnlyTypeConverter
		: KlartextTypeConverter
	{
		public AnchorStylesVerticalOnlyTypeConverter()
			: base(new object[] { AnchorStyles.None, AnchorStyles.Top, AnchorStyles.Bottom },
				  new string[] { StyleTemplatesResource.AnchorStyles_LinearNone, AnchorStylesTypeConverter.Instance.ConvertToString(AnchorStyles.Top), AnchorStylesTypeConverter.Instance.ConvertToString(AnchorStyles.Bottom) })
		{
		}
	}
}
