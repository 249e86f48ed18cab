/*
 * Expression converter for enum properties whose expressions hold enum values as string constants.
 * Values from the inner converter become string constants, and literal constants become enum
 * values before display.
 */
using System;
using System.ComponentModel;
using System.Text;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.ComponentModel.TypeConverters
{
	class StyleTemplateEnumExpressionConverter<TEnum>
		: StyleTemplateExpressionConverter<string>
		where TEnum : Enum
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Remembered so a later failed conversion can name the property; this is instance
			// state, so it reflects whichever property called last.
			_lastPropertyName = context?.PropertyDescriptor?.Name;
			return base.CanConvertFrom(context, sourceType);
		}

		protected override string ConvertFromInnerConverter(object obj)
		{
			var enumObj = (TEnum)obj;
			var s = ScriptingEnumExpression<TEnum>.ToStringConstant(enumObj);
			return s;
		}

		protected override object ConvertToInnerConverter(string obj)
		{
			try
			{
				var enumObj = ScriptingEnumExpression<TEnum>.FromStringConstant(obj);
				return enumObj;
			}
			catch (Exception)
			{
				// Any parse failure is reported as out of range, together with the list of allowed
				// names.
				throw new ArgumentOutOfRangeException(_lastPropertyName, GetConversionErrorText());
			}
		}

		/// <summary>
		/// Example: for an enum with members A and B, gives the header line followed by "A", "B" in
		/// quotes.
		/// </summary>
		public static string GetConversionErrorText()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Der angegebene Wert ist ungültig. Folgende Zeichenkettenkonstanten sind erlaubt:");
			var first = true;
			foreach (var obj in Enum.GetValues(typeof(TEnum)))
			{
				if (!first)
					stringBuilder.Append(", ");
				first = false;
				stringBuilder.Append("\"" + obj.ToString() + "\"");
			}
			return stringBuilder.ToString();
		}

		private string _lastPropertyName;
	}
}
