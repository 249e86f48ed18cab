using System;
using System.Linq;
using System.Text;
using BriveVik.Common.Logging;
using System.Globalization;

namespace BriveVik.Data.Common.FormatSettings
{
	/// <summary>
	/// Diese Klasse parsed und erkennt Excel-Formatstrings soweit, dass eine ordentliche Anzeige möglich wird.
	/// Leider ist das Parsen leider mehr oder weniger Fummelei, da die Format-Zeichen im Zahlen-Format nicht mit den
	/// Format-Zeichen im Datum-Format übereinstimmen. Weitere Probleme sind die vier-Block-Repräsentation und auch die
	/// Probleme im Zusammenhang mit Zahlen die zwischen den Nicht-Format-Zeichen in der Format-Zeichenkette stehen müssen.
	/// Außerdem spielen "Macros" eine Rolle, mit denen z.B. das Farbformat und das Währungosymbol und Format definiert wird.
	/// </summary>
	public class ExcelFormatStringConverter
	{
		public static ExcelFormatStringConverter Instance { get; private set; } = new ExcelFormatStringConverter();

		private ExcelFormatStringConverter()
		{
		}

		private static char[] s_formattingChars = new[] { '#', '0', '.', '?', '%', ',', '@' };
		private static char[] s_dateTimeChars = new[] { 'y', 'm', 'd', 'h', 'm', 's', '.', ' ' };

		public ParseResult Parse(string excelFormatString)
		{
			var pr = new ParseResult();
			ParseFourTypeFormat(excelFormatString, pr);

			return pr;
		}

		private void ParseFourTypeFormat(string s, ParseResult pr)
		{
			if (string.IsNullOrEmpty(s))
				return;
			var split = s.Split(';');
			if (split.Length >= 1)
			{
				ParsePrefix(split[0], pr);
			}

			pr.Postfix = RemoveMacros(pr.Postfix);
			pr.Prefix = RemoveMacros(pr.Prefix);
		}

		private static bool IsFormattingChar(char c)
		{
			return s_formattingChars.Contains(c);
		}

		private static string RemoveControlChars(string s)
		{
			var sb = new StringBuilder();
			bool isBackslashed = false;
			bool isSpaced = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				bool isControlChar = (!isBackslashed && (c == '\\' || c == '_'));
				isControlChar |= (c == '"' && !isBackslashed);
				isControlChar |= isSpaced;

				if (!isControlChar)
					sb.Append(c);

				isBackslashed = (c == '\\');
				isSpaced = (c == '_');
			}
			return sb.ToString();
		}

		private static string RemoveMacros(string s)
		{
			if (s == null)
				return null;

			var sb = new StringBuilder();
			int macroLevel = 0;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '[')
					macroLevel++;
				else if (c == ']')
					macroLevel--;
				else if (macroLevel == 0)
					sb.Append(c);
			}

			return sb.ToString();
		}

		private void ParsePrefix(string s, ParseResult pr)
		{
			if (s == "@") // Kein Format.
			{
				pr.DontFormat = true;
				return;
			}

			int i = 0;
			int firstFormatCharPosition = -1;
			int bracketLevel = 0;
			bool isBackslashed = false;
			while (i < s.Length)
			{
				char c = s[i];
				if (!isBackslashed)
				{
					switch (c)
					{
						case '"':
						case '[':
						case ']':
							bracketLevel++; // Die wird weiter unten noch entfernt, daher das Level erhöhen.
							break;
					}
				}

				if (!isBackslashed && IsFormattingChar(c) && bracketLevel % 2 == 0)
				{
					break;
				}
				isBackslashed = (c == '\\');

				// Nil wird als letzte wirkliche Position erfasst.
				firstFormatCharPosition = i;
				i++;
			}
			if (firstFormatCharPosition >= 0)
			{
				pr.Prefix = RemoveControlChars(s.SubstringSafe(0, firstFormatCharPosition + 1));
				ParsePostfix(s.SubstringSafe(firstFormatCharPosition + 1), pr);
			}
			else
			{
				ParsePostfix(s, pr);
			}
		}

		private void ParsePostfix(string s, ParseResult pr)
		{
			int i = s.Length - 1;
			int firstFormatCharPosition = -1;
			int bracketLevel = 0;
			bool isBackslashed = false;
			while (i >= 0)
			{
				char c = s[i];
				isBackslashed = (i > 0 && s[i - 1] == '\\');
				if (!isBackslashed)
				{
					switch (c)
					{
						case '"':
						case '[':
						case ']':
							bracketLevel++; // Die wird weiter unten noch entfernt, daher das Level erhöhen.
							break;
					}
				}

				if (!isBackslashed && IsFormattingChar(c) && bracketLevel % 2 == 0)
				{
					break;
				}

				// Nil wird als letzte wirkliche Position erfasst.
				firstFormatCharPosition = i;
				i--;
			}
			if (firstFormatCharPosition > 0)
			{
				pr.Postfix = RemoveControlChars(s.SubstringSafe(firstFormatCharPosition));
				ParseNumberFormatting(s.SubstringSafe(0, firstFormatCharPosition), pr);
			}
			else
			{
				ParseNumberFormatting(s, pr);
			}

			DetectCurrency(pr);
		}

		private void ParseNumberFormatting(string s, ParseResult pr)
		{
			s = RemoveMacros(s);
			if (s.Length == 0)
				return;

			if (s == "@") // Kein Format.
			{
				pr.DontFormat = true;
				return;
			}

			TraceHelper.Assert(IsFormattingChar(s[0]), false);

			int i = 0;
			bool isBeforeDecimalSeparator = true;
			while (i < s.Length)
			{
				char c = s[i];

				if (c == 'E' && i + 1 < s.Length && s[i + 1] == '+')
				{ // Resolve scientific format. 
					pr.Wissenschaftlich = true;
					return;
				}

				if (!IsFormattingChar(c) || c == '@')
				{
					pr.HasError = true;
				}

				if (pr.Prozent)
				{ // No char after '%'!
					pr.HasError = true;
				}

				if (c == '.')
				{
					isBeforeDecimalSeparator = false;
				}
				if (isBeforeDecimalSeparator && c == ',')
				{
					pr.Tausendertrennzeichen = true;
				}

				if (isBeforeDecimalSeparator && c == '0')
				{
					pr.Vorkommastellen++;
				}
				if (!isBeforeDecimalSeparator && c == '0')
				{
					pr.NachkommastellenMin++;
					pr.NachkommastellenMax++;
				}
				if (!isBeforeDecimalSeparator && c == '#')
				{
					pr.NachkommastellenMax++;
				} 
				if (c == '%')
				{
					pr.Prozent = true;
				}

				i++;
			}
		}

		private static bool IsCurrenyMacro(string s, string currencySymbol)
		{
			if (string.IsNullOrEmpty(s) || string.IsNullOrEmpty(currencySymbol))
				return false;

			if (s == "€" && currencySymbol == "€")
				return true;

			var prefix = "[" + currencySymbol;
			var endsWith = "]";

			return s.StartsWith(prefix) && s.EndsWith(endsWith);
		}

		private static Tuple<CultureInfo, string> GetCurrencyCultureInfo(string s)
		{
			if (s == null)
				return null;

			s = s.Trim();
			// Make '€' work... Since 0x20AC is not a valid windows culture format string...
			if (s == "€" && CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol == s)
				return new Tuple<CultureInfo, string>(CultureInfo.CurrentCulture, s);

			if (!s.StartsWith("[$") || !s.EndsWith("]"))
				return null;

			var innerSymbol = s.SubstringSafe(2, s.Length - 3);
			// Suche die hexadezimale Kultur-Kennung hinter dem '-'
			var dashIndex = innerSymbol.IndexOf('-');
			if (dashIndex < 0)
				return new Tuple<CultureInfo, string>(CultureInfo.InvariantCulture, innerSymbol);

			var cs = innerSymbol.SubstringSafe(0, dashIndex);
			var cultureId = innerSymbol.SubstringSafe(dashIndex + 1);
			int cultureIdAsInt = -1;
			CultureInfo ci = null;
			if (int.TryParse(cultureId, System.Globalization.NumberStyles.HexNumber, null, out cultureIdAsInt))
			{
				try
				{
					ci = CultureInfo.GetCultureInfo(cultureIdAsInt);
					if (ci.IsNeutralCulture)
						ci = null;
				}
				catch { }
			}

			if (ci != null)
			{
				TraceHelper.Assert(cs == ci.NumberFormat.CurrencySymbol, false);
				return new Tuple<CultureInfo, string>(ci, cs);
			}

			return new Tuple<CultureInfo, string>(CultureInfo.InvariantCulture, cs);
		}

		private static void ReplacePrePostfix(ExcelFormatStringConverter.ParseResult pr, Func<ParseResult,string> getter, Action<ParseResult, string> setter)
		{
			var val = getter(pr);

			var strToRemoveOut = GetCurrencyCultureInfo(val);
			if (strToRemoveOut != null)
			{ // Currency found...
				if (strToRemoveOut.Item1.NumberFormat.CurrencySymbol == strToRemoveOut.Item2)
				{ // This is a recognized standard culture currency...
					pr.Currency = true;
					pr.CurrencyCulture = strToRemoveOut.Item1;
					setter(pr, null);
				}
				else
				{
					setter(pr, strToRemoveOut.Item2);
				}
			}
		}

		/// <summary>
		/// Testet, ob das Postfix oder das Prefix ein Currency-Symbol enthält. Wird es gefunden, wird die Währung im ParseResult gesetzt.
		/// </summary>
		/// <param name="pr">Betreffendes ParseResult-Objekt.</param>
		private void DetectCurrency(ParseResult pr)
		{
			if (string.IsNullOrEmpty(pr.Postfix) && string.IsNullOrEmpty(pr.Prefix))
				return;

			ReplacePrePostfix(pr, (_pr) => { return _pr.Prefix; }, (_pr, v) => { _pr.Prefix = v; });
			ReplacePrePostfix(pr, (_pr) => { return _pr.Postfix; }, (_pr, v) => { _pr.Postfix = v; });
		}

		public class ParseResult
		{
			public string Prefix
			{
				get;
				set;
			}
			public string Postfix
			{
				get;
				set;
			}

			public bool Tausendertrennzeichen
			{
				get;
				set;
			}

			public int Vorkommastellen
			{
				get;
				set;
			}

			public int NachkommastellenMin
			{
				get;
				set;
			}

			public int NachkommastellenMax
			{
				get;
				set;
			}

			public bool Prozent
			{
				get;
				set;
			}

			public bool Wissenschaftlich
			{
				get;
				set;
			}

			public bool Currency
			{
				get;
				set;
			}

			public CultureInfo CurrencyCulture
			{
				get;
				set;
			}

			public bool DontFormat
			{
				get;
				set;
			}

			public bool HasError
			{
				get;
				set;
			}
		}

		public ParseDateResult ParseDate(string excelDateFormatString)
		{
			if (string.IsNullOrEmpty(excelDateFormatString))
				return null;

			var pr = new ParseDateResult();
			var split = excelDateFormatString.Split(';');

			if (split.Length >= 1)
			{
				ParseDateFormatting(split[0], pr);
			}

			return pr;
		}

		private void ParseDateFormatting(string s, ExcelFormatStringConverter.ParseDateResult pr)
		{
			s = RemoveMacros(s);
			s = s.Replace(@"\", string.Empty);

			if (s.Length == 0)
				return;

			var containsYY = s.Contains("yy");
			var containsYYYY = s.Contains("yyyy");
			var containsMMM = s.Contains("mmm");
			var containsMMMM = s.Contains("mmmm");
			var containsD = s.Contains("d");
			var containsDDDD = s.Contains("dddd");
			var containsH = s.Contains("h");
			var containsMM = s.Contains(":mm");
			var containsSS = s.Contains(":ss");

			if (containsH)
			{ // Uhrzeitanteil vorhanden?
				if (!containsD)
				{
					if (containsSS)
					{
						pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.UhrzeitLang;
						return;
					}
					else
					{
						pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.UhrzeitKurz;
						return;
					}
				}
				else
				{ // d vorhanden, dann auch YY/YYYY und d/dddd
					pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.DatumUhrzeit;
					return;
				}
			}
			else
			{
				if (!containsYYYY && !containsYY)
				{ // Kur zmonat und Tag.
					pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.DatumMonatJahr;
					return;
				}
				else
				{
					if (!containsD && !containsDDDD)
					{ // Datum mit Monat UND Jahr (wie oben aber d ist IMMER dabei, egal ob 01 oder 1)
						pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.DatumJahrMonat;
						return;
					}
					else if (containsDDDD)
					{ // Datum mit Wochen-Tag dddd (Do, 21.Okt 2021).
						pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.DatumLang;
						return;
					}
					else
					{ // Datum standard wie die anderen auch, ohne ddd oder dddd. Somit wnen nur ein Monat vorkommt, dann wird der ohne 0 en kommen. 
						pr.DateTimeFormatType = Data.FormatSettings.DateTimeFormatType.Default;
						return;
					}
				}
			}
		}

		public class ParseDateResult
		{
			public Data.FormatSettings.DateTimeFormatType DateTimeFormatType
			{
				get;
				set;
			}

			public bool HasError
			{
				get;
				set;
			}
		}
	}

	internal static class SubstringExtensions
	{
		public static string SubstringSafe(this string s, int startIndex)
		{
			if (startIndex >= s.Length)
				return String.Empty;
			return s.Substring(startIndex);
		}

		public static string SubstringSafe(this string s, int startIndex, int length)
		{
			if (startIndex >= s.Length)
				return String.Empty;
			return s.Substring(startIndex, Math.Min(length, s.Length - startIndex));
		}
	}
}
