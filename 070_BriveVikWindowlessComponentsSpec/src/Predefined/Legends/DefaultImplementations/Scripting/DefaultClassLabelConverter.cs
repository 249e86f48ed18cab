/*
 * Supplies the two standard class-label macros, the pattern macro and the label macro, each
 * wrapped in braces, with German or English names chosen by the current thread's culture.
 * GetAllStandardValueAliases returns both language forms for either form, which ties the German
 * and English spellings of one macro together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting
{
	public class DefaultClassLabelConverter : BaseClassLabelConverter
	{
		/// <summary>
		/// Klammert den übergebenen String ein.
		/// </summary>
		/// <returns>Der eingeklammerte String, z. B. übergeben: 'xy', Ergebnis: '{xy}'.</returns>
		/// <example>
		/// 	<code>String s = PutBrackets("xy"); // s = "{xy}"</code>
		/// </example>
		public static string PutBrackets(string s) => "{" + s + "}";

		public DefaultClassLabelConverter() : base(GetMacros(), new string[] { Scripting_Resources.Muster, Scripting_Resources.Standardbeschriftung }) { }

		private static object[] GetMacros()
		{
			// Only the two-letter language code is checked, so de-AT and de-CH also get the German
			// names; the display strings always come from the resources.
			if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("de", StringComparison.OrdinalIgnoreCase))
				return new object[] { PutBrackets("Muster"), PutBrackets("Bezeichnung") };
			else return new object[] { PutBrackets("Patch"), PutBrackets("Label") };
		}

		protected override IEnumerable<object> GetAllStandardValueAliases(object standardValue)
		{
			// Returns nothing for any other value; matching is exact and case-sensitive, since
			// string equality here is ordinal.
			if (Equals(standardValue, PutBrackets("Muster")) || Equals(standardValue, PutBrackets("Patch")))
			{
				yield return PutBrackets("Muster");
				yield return PutBrackets("Patch");
			}

			if (Equals(standardValue, PutBrackets("Bezeichnung")) || Equals(standardValue, PutBrackets("Label")))
			{
				yield return PutBrackets("Bezeichnung");
				yield return PutBrackets("Label");
			}
		}

		private LegendEntryListBuilder GetLegendEntryListBuilder(ITypeDescriptorContext context) => (context?.Instance as LegendEntryListBuilder) ?? (context?.GetService<LegendEntryListBuilder>());
	}
}
