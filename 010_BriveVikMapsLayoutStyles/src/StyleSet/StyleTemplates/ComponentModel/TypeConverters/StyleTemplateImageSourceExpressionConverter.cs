/*
 * Expression converter for image-source text. Its dropdown offers each well-known symbol except
 * None as a quoted name, while any other typed text is still accepted.
 */
using System.Collections.Generic;
using System.ComponentModel;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateImageSourceExpressionConverter
		: StyleTemplateExpressionConverter<string>
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var l = new List<string>();

			foreach (WellKnownSymbols wkt in System.Enum.GetValues(typeof(WellKnownSymbols)))
				if (wkt != WellKnownSymbols.None)
					l.Add("\"" + WellKnownSymbolsExtensions.ToString(wkt) + "\"");

			return new StandardValuesCollection(l);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

	}
}
