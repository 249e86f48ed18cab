/*
 * Flags editor for StyleSet.StyleTypes that hands a StyleSet.StyleTypeConverter to its base, turns
 * off AutoCloseOnItemCheck, and removes the values the converter declares exclusive from the list
 * the base class offers.
 */
using System;
using System.Drawing.Design;
using System.Linq;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Controls.TypeEditors;

namespace BriveVik.Maps.Layout.Styles.Editors
{
	// Spezialisierter Editor, der StyleTypes zulässt:
	public class StyleTypeEditor : FlagsKlartextEditorWinforms
	{
		public StyleTypeEditor()
			: base(new StyleSet.StyleTypeConverter())
		{
			AutoCloseOnItemCheck = false;
		}

		public override object ConvertToTargetType(int value)
		{
            return (StyleSet.StyleTypes)value;
		}

		protected override int[] GetStandardValues()
		{
			var converter = ((StyleSet.StyleTypeConverter)m_converter);

			// jede FlagsKlartextTypeConverter können Werte als exklusiv deklarieren
			// Holen von dort:
			var exclusiveValues = converter.GetExclusiveValues();

			var baseStandardValues = base.GetStandardValues();

			// Keeps only base values that are not in the exclusive set, in the base order.
			return baseStandardValues.Where(i => exclusiveValues.Contains(i) == false).ToArray();
		}
	}
}
