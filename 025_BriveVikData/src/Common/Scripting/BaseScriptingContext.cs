/*
 * Supplies the built-in functions, properties and constants that the scripting runtime calls: null
 * and empty tests, three equality modes, text and number conversion, date parts and date
 * arithmetic, math, coordinate access and text handling. Most members have an English name and a
 * German-named twin that only forwards to it. Conversions prefixed with C use the current culture,
 * while Str, Val, Format and the I-prefixed date parsers use the invariant culture. Failed numeric
 * parses leave a message in CurrentError and return null instead of throwing. Per-expression
 * ExpressionContext objects are kept in a dictionary keyed by Guid and created on demand; In_Const
 * uses one to cache a parsed pattern.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using BriveVik.Common;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Properties;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Common.Spatial;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Comparison;

namespace BriveVik.Data.Common.Scripting
{

	/// <summary>
	/// Public methods, properties and fields make up the runtime's function set. Overload
	/// resolution in the caller picks among the typed variants, so a null argument can reach
	/// different overloads with different results, for example CStr of a null string versus a null
	/// object.
	/// </summary>
	[DefaultResourceClass ("BriveVik.Data.Common.Scripting.Resources")]
	public class BaseScriptingContext : IScriptingRuntimeContext
	{
		#region Operators

		#region IsNull

		[CategoryRes ("Cat_Operatoren")]
		[LTPropertyRes ("F_IsNull", "F_IsNull_Description")]
		[Syntax ("IstNull(«wert»)")]
		[SyntaxEn ("IsNull(«value»)")]
		[SyntaxParam ("IstNull({0})")]
		[SyntaxParamEn ("IsNull({0})")]
		public bool IsNull (object value)
		{
			// DBNull.Value counts as null as well, so a value read from a database row that holds
			// no data tests the same as a missing value.
			return value == null || value == DBNull.Value;
		}

		/// <summary>
		/// German-named twin; like every such alias in this class it only forwards, so any change
		/// in behaviour belongs in the English member.
		/// </summary>
		public bool IstNull (object value) {return IsNull (value);}

		#endregion

		#region Equals

		/// <summary>
		/// Mode values for the third argument of Equals and Gleich. They are plain instance fields,
		/// not constants, and Equals tests the literals 0 and 2 directly, so these numbers have to
		/// stay matched with that switch.
		/// </summary>
		public int cExakt = 0;
		public int cExact = 0;
		public int cÄhnlich = 1;
		public int cLike = 1;
		public int cNormalisiert = 2;
		public int cNormalized = 2;
		public bool Wahr = true;
		public bool Falsch = false;

		[CategoryRes ("Cat_Operatoren")]
		[LTPropertyRes ("F_Equals", "F_Equals_Description")]
		[Syntax ("Gleich(«wert», «wert», «cExakt|cÄhnlich|cNormalisiert»)")]
		[SyntaxEn ("Equals(«value», «value», «cExact|cLike|cNormalized»)")]
		public bool Equals (object a, object b, int typ)
		{
			// Mode 0 uses object.Equals, so the type must match as well: a boxed int 1 against a
			// double 1.0 is false. Mode 2 compares normalized text. Every other value, including
			// 1, uses the weak comparer.
			switch (typ)
			{
				case 0: return object.Equals (a, b);
				case 2: return CompareNormalized (a, b);
				default: return WeakEquals (a, b);
			}
		}

		public bool Gleich (object a, object b, int typ)
		{
			return Equals (a, b, typ);
		}

		public bool WeakEquals (object obj1, object obj2)
		{
			return LTGeneralKeyComparer.Instance.Equals (obj1, obj2);
		}

		/// <summary>
		/// Both values are turned into text, so values of different types can match when their text
		/// is the same. A null on only one side never matches. Two nulls match.
		/// </summary>
		private bool CompareNormalized (object obj1, object obj2)
		{
			var text1 = obj1?.ToString ();
			var text2 = obj2?.ToString ();
			var ci = CultureInfo.CurrentCulture;

			string result1 = Normalize (text1, ci, NormalizeOptions.Default);
			string result2 = Normalize (text2, ci, NormalizeOptions.Default);

			// Normalize returns null only for null input, so this tests whether obj1 was null.
			// Without this check the later Equals calls would dereference null.
			if (result1 == null)
			{
				return result2 == null;
			}

			// The first pass uses the current culture. It passes the German flag to
			// ReplaceDiacritics when the UI language is German, and it lowers the text with that
			// culture.
			bool exactCult = result1.Equals (result2, StringComparison.CurrentCultureIgnoreCase);
			if (exactCult)
			{
				return true;
			}

			// The second pass uses the invariant culture, whose language name is "iv", so
			// ReplaceDiacritics gets false. Two texts therefore count as equal when they match
			// under either treatment of diacritics.
			result1 = Normalize (text1, CultureInfo.InvariantCulture, NormalizeOptions.Default);
			result2 = Normalize (text2, CultureInfo.InvariantCulture, NormalizeOptions.Default);

			return result1.Equals (result2, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Flag values are powers of two so they can be combined. Default turns on all three steps.
		/// </summary>
		enum NormalizeOptions
		{
			None = 0,
			KeepOnlyAlphanumerics = 1,
			ReplaceDiacritics = 2,
			MakeLower = 4,
			Default = KeepOnlyAlphanumerics | ReplaceDiacritics | MakeLower
		}

		/// <summary>
		/// The steps always run in the same order: diacritics are replaced first, then only
		/// alphanumerics are kept, then the text is lowered. Null and empty input come back
		/// unchanged, and CompareNormalized relies on the null case.
		/// </summary>
		private string Normalize (string s, CultureInfo cultureInfo, NormalizeOptions options)
		{
			if (string.IsNullOrEmpty (s))
			{
				return s;
			}
			if (cultureInfo == null)
			{
				cultureInfo = CultureInfo.CurrentCulture;
			}

			var result = s;

			if ((options & NormalizeOptions.ReplaceDiacritics) != 0)
			{
				// Any German culture, such as de-DE or de-CH, has the two-letter name "de". No
				// other language sets the flag.
				bool isGerman = cultureInfo.TwoLetterISOLanguageName == "de";
				result = result.ReplaceDiacritics (isGerman);
			}

			//Alphanumerics
			if ((options & NormalizeOptions.KeepOnlyAlphanumerics) != 0)
			{
				result = result.KeepOnlyAlphanumerics ();
			}

			//Senken Sie!
			if ((options & NormalizeOptions.MakeLower) != 0)
			{
				result = result.ToLower (cultureInfo);
			}

			return result;
		}

		/// <summary>
		/// Uses the current UI culture, not CurrentCulture. The result depends on the display
		/// language, while the numbers and dates in the same output follow the formatting culture.
		/// </summary>
		public static string BoolToString (bool b)
		{
			return BriveVik.Common.TypeConverter.BoolDefaultTypeConverter.Instance.ConvertToString (null, CultureInfo.CurrentUICulture, b);
		}

		public static string BoolToInvariantString (bool b)
		{
			return BriveVik.Common.TypeConverter.BoolDefaultTypeConverter.GetInvariantText (b);
		}

		/// <summary>
		/// A value at midnight is shown as the short date only. The check ignores milliseconds, so
		/// 00:00:00.500 also prints as a date, and any other time, such as 14:30, prints with its
		/// time part.
		/// </summary>
		public static string DateToString (DateTime dt)
		{
			if (dt.Hour == 0 && dt.Minute == 0 && dt.Second == 0)
			{
				return dt.ToString ("d");
			}
			return dt.ToString ();
		}

		/// <summary>
		/// The invariant "d" pattern is MM/dd/yyyy. It always drops the time, unlike DateToString.
		/// </summary>
		public static string DateToInvariantString (DateTime dt)
		{
			return dt.ToString ("d", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Formats the types that need special text. Arrays go through the shared list converter,
		/// booleans through the bool converter, and dates through DateToString. It returns false
		/// with empty text for null and for every other type, so callers fall back to their general
		/// formatting.
		/// </summary>
		public static bool DefaultConvertToString (object val, out string text)
		{
			// Arrays are checked first so that a list value never reaches the scalar branches.
			if (val is object[])
			{
				text = _ObjectListConverter.Value.ConvertToString (val);
				return true;
			}
			else if (val is bool)
			{
				text = BoolToString ((bool)val);
				return true;
			}
			else if (val is bool?)
			{
				if (((bool?)val).HasValue)
				{
					text = BoolToString (((bool?)val).Value);
					return true;
				}
			}
			else if (val is DateTime)
			{
				text = DateToString ((DateTime)val);
				return true;
			}
			else if (val is DateTime?)
			{
				if (((DateTime?)val).HasValue)
				{
					text = DateToString (((DateTime?)val).Value);
					return true;
				}
			}

			// Also reached for a nullable that has no value, so null produces false and the caller
			// decides what null becomes.
			text = string.Empty;
			return false;
		}

		/// <summary>
		/// Invariant mirror of DefaultConvertToString. The two must handle the same set of types,
		/// or Str and CStr would treat them differently.
		/// </summary>
		public static bool DefaultConvertToInvariantString (object val, out string text)
		{
			if (val is object[])
			{
				text = _ObjectListConverter.Value.ConvertToInvariantString (val);
				return true;
			}
			else if (val is bool)
			{
				text = BoolToInvariantString ((bool)val);
				return true;
			}
			else if (val is bool?)
			{
				if (((bool?)val).HasValue)
				{
					text = BoolToInvariantString (((bool?)val).Value);
					return true;
				}
			}
			else if (val is DateTime)
			{
				text = DateToInvariantString ((DateTime)val);
				return true;
			}
			else if (val is DateTime?)
			{
				if (((DateTime?)val).HasValue)
				{
					text = DateToInvariantString (((DateTime?)val).Value);
					return true;
				}
			}

			text = string.Empty;
			return false;
		}

		#endregion //Equals

		#endregion //Operators

		#region Conversion and comparison

		#region CStr, CText 

		/// <summary>
		/// Current-culture formatting. With no format, special types use DefaultConvertToString.
		/// Otherwise the value goes through a composite format string built from the format
		/// argument.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_CFormat", "F_CFormat_Description")]
		[Syntax ("CFormat(«wert», «format»)")]
		[SyntaxEn ("CFormat(«value», «format»)")]
		[SyntaxParam ("CFormat({0})")]
		public string CFormat (object val, string format)
		{
			string text;
			// A special type is only bypassed when there is no format. With a format such as "N2",
			// a DateTime or bool is formatted by string.Format instead.
			if (string.IsNullOrEmpty (format) && DefaultConvertToString (val, out text))
			{
				return text;
			}

			if (!string.IsNullOrEmpty (format)) format = ":" + format;
			// Example: format "N2" becomes "{0:N2}", so 1234.5 prints with two decimals and the
			// current culture's separators. An empty format gives "{0}". An invalid format
			// specifier makes string.Format throw FormatException.
			return string.Format ("{0" + format + "}", val); //Culture-sensitive!
		}

		/// <summary>
		/// Same steps as CFormat, but with the invariant culture, so 1234.5 with "N1" always gives
		/// "1,234.5".
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_Format", "F_Format_Description")]
		[Syntax ("Format(«wert», «format»)")]
		[SyntaxEn ("Format(«value», «format»)")]
		[SyntaxParam ("Format({0})")]
		public string Format (object val, string format)
		{
			string text;
			if (string.IsNullOrEmpty (format) && DefaultConvertToInvariantString (val, out text))
			{
				return text;
			}

			if (!string.IsNullOrEmpty (format)) format = ":" + format;
			return string.Format (CultureInfo.InvariantCulture, "{0" + format + "}", val);
		}

		public string Format (object val) {return Format (val, null);}

		/// <summary>
		/// Current-culture text conversion. The typed overloads are chosen by argument type. A null
		/// string, double, bool or int gives null, while a null object gives an empty string
		/// through StaticCStr.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_CStr", "F_CStr_Description")]
		[Syntax ("CText(«wert»)")]
		[SyntaxEn ("CStr(«value»)")]
		[SyntaxParam ("CText({0})")]
		[SyntaxParamEn ("CStr({0})")]
		public string CStr (string value)
		{
			return Convert.ToString (value); //Culture-sensitive!
		}

		public string CStr (double? value)
		{
			// Convert.ToString of a null string returns null, so the nullable overloads return
			// null rather than an empty string.
			if (value == null) return Convert.ToString ((string)null);
			else return Convert.ToString (value); //Culture-sensitive!
		}

		public string CStr (bool? value)
		{
			if (value == null) return Convert.ToString ((string)null);
			else return BoolToString(value.Value); //Culture-sensitive!
		}

		public string CStr (int? value)
		{
			if (value == null) return Convert.ToString ((string)null);
			else return Convert.ToString (value); //Culture-sensitive!
		}

		public string CStr (object value)
		{
			return StaticCStr (value);
		}

		/// <summary>
		/// Static so that code without a context instance can format values the same way scripts
		/// do. For types without special handling it falls back to Convert.ToString in the current
		/// culture, and that returns an empty string for null.
		/// </summary>
		public static string StaticCStr (object value)
		{
			string text;
			if (DefaultConvertToString (value, out text))
			{
				return text;
			}
			return Convert.ToString (value); //Culture-sensitive!
		}

		public string CText (string value)
		{
			return CStr (value);
		}

		public string CText (double? value)
		{
			return CStr (value);
		}

		public string CText (bool? value)
		{
			return CStr (value);
		}

		public string CText (int? value)
		{
			return CStr (value);
		}

		public string CText (object value)
		{
			return CStr (value);
		}

		#endregion //CStr

		#region Str, Text 

		/// <summary>
		/// Invariant-culture counterpart of CStr, for text that must not change with the user's
		/// locale, such as stored or exchanged values. A null nullable gives null.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_Str", "F_Str_Description")]
		[Syntax ("Text(«wert»)")]
		[SyntaxEn ("Str(«value»)")]
		[SyntaxParam ("Text({0})")]
		[SyntaxParamEn ("Str({0})")]
		public string Str (double? value)
		{
			if (value == null)
				return Convert.ToString ((string)null, CultureInfo.InvariantCulture);
			else
				return Convert.ToString (value, CultureInfo.InvariantCulture);
		}

		public string Str (bool? value)
		{
			if (value == null)
				return Convert.ToString ((string)null, CultureInfo.InvariantCulture);
			else
				return BoolToInvariantString (value.Value);
		}

		public string Str (int? value)
		{
			if (value == null)
				return Convert.ToString ((string)null, CultureInfo.InvariantCulture);
			else
				return Convert.ToString (value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// A null object gives an empty string, because DefaultConvertToInvariantString returns
		/// false and Convert.ToString of a null object returns empty.
		/// </summary>
		public string Str (object value)
		{
			string text;
			if (DefaultConvertToInvariantString (value, out text))
			{
				return text;
			}
			return Convert.ToString (value, CultureInfo.InvariantCulture);
		}

		public string Text (double? value)
		{
			return Str (value);
		}

		public string Text (bool? value)
		{
			return Str (value);
		}

		public string Text (int? value)
		{
			return Str (value);
		}

		public string Text (object value)
		{
			return Str (value);
		}

		#endregion // Str / Text

		#region CVal, CWert

		/// <summary>
		/// Parses with the current culture. A failed parse sets CurrentError and returns null. A
		/// null string returns null without an error.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_CVal", "F_CVal_Description")]
		[Syntax ("CWert(«wert»)")]
		[SyntaxEn ("CVal(«value»)")]
		[SyntaxParam ("CWert({0})")]
		[SyntaxParamEn ("CVal({0})")]
		public double? CVal (string value)
		{
			if (value == null) return null;
			double dblVal;
			// Uses the default number styles and the current culture. Under a culture with a comma
			// decimal separator, "1,5" parses as 1.5, and under an invariant-style culture it
			// parses as 15 because the comma is read as a thousands separator.
			if (double.TryParse (value, out dblVal))
				return dblVal;

			// The error is only recorded and not thrown, so a script keeps running with null.
			// Callers must check CurrentError to see the failure.
			CurrentError = Resources.ErrorConvertingValue;
			return null;
		}

		public double? CVal (double? value)
		{
			return value;
		}

		public double? CVal (bool? value)
		{
			if (value == null)
				return null;
			else
				return value.Value ? 1d : 0d;
		}

		/// <summary>
		/// Entry point for untyped values. Null, DBNull and the empty string give null without
		/// setting an error. Primitives are converted directly. Any other value is turned into
		/// current-culture text and parsed.
		/// </summary>
		public double? CVal (object value)
		{
			if (value == null || value == DBNull.Value)
				return null;

			// The empty string is handled here so that a blank field yields null silently instead
			// of recording a conversion error.
			if (object.Equals (value, string.Empty))
				return null;

			if (value.GetType ().IsPrimitive)
				return Convert.ToDouble (value);

			// Only the first element of an array is used. An empty array gives null. A single null
			// element goes through CStr as an empty string, which fails to parse and sets
			// CurrentError.
			if (value is object[])
			{
				if (((object[])value).Length == 0)
				{
					return null;
				}
				value = ((object[])value) [0];
			}

			// CStr of the object overload applies the current-culture formatting, so the text
			// parsed here matches the culture that CVal(string) expects.
			return CVal (CStr (value));
		}

		public double? CWert (string value)
		{
			return CVal (value);
		}

		public double? CWert (double? value)
		{
			return CVal (value);
		}

		public double? CWert (bool? value)
		{
			return CVal (value);
		}

		public double? CWert (object value)
		{
			return CVal (value);
		}

		#endregion //CVal, CWert

		#region Val, Wert

		/// <summary>
		/// Invariant-culture parsing, so a script gets the same number on every machine. A failed
		/// parse sets CurrentError and returns null.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_Val", "F_Val_Description")]
		[Syntax ("Wert(«wert»)")]
		[SyntaxEn ("Val(«value»)")]
		[SyntaxParam ("Wert({0})")]
		[SyntaxParamEn ("Val({0})")]
		public double? Val (string value)
		{
			if (value == null) return null;
			double dblVal;
			// Leading and trailing white space, a leading sign, a decimal point, an exponent and
			// thousands separators are allowed. Example: " -1,234.5e1 " gives -12345. Currency
			// symbols and parentheses are rejected.
			if (double.TryParse (value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowThousands | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out dblVal))
				return dblVal;

			CurrentError = Resources.ErrorConvertingValue;
			return null;
		}

		/// <summary>
		/// Unlike CVal(object), an empty string is not treated specially. It becomes "", fails to
		/// parse and sets CurrentError.
		/// </summary>
		public double? Val (object value)
		{
			if (value == null || value == DBNull.Value)
				return null;

			if (value.GetType ().IsPrimitive)
				return Convert.ToDouble (value, CultureInfo.InvariantCulture);

			if (value is object[])
			{
				if (((object[])value).Length == 0)
				{
					return null;
				}
				value = ((object[])value) [0];
			}

			// The value is formatted with Str, so its text is invariant and parses back here with
			// the same separators.
			return Val (Str (value));
		}

		public double? Val (double? value)
		{
			return value;
		}

		public double? Val (bool? value)
		{
			if (value == null)
				return null;
			else
				return value.Value ? 1d : 0d;
		}

		public double? Wert (string value)
		{
			return Val (value);
		}

		public double? Wert (double? value)
		{
			return value;
		}

		public double? Wert (bool? value)
		{
			if (value == null)
				return null;
			else
				return value.Value ? 1d : 0d;
		}

		public double? Wert (object value)
		{
			return Val (value);
		}

		#endregion //Val, Wert

		#region CInt, CLng

		/// <summary>
		/// Uses Math.Round's default banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4, then
		/// casts to int. Null stays null.
		/// </summary>
		public int? CInt (double? value)
		{
			if (value == null) return null;
			return (int)Math.Round (value.Value, 0);
		}

		public int? CLng (double? value)
		{
			//Long = C#Int
			return CInt (value);
		}

		#endregion //CInt, CLng

		#region Dezimalgrad / DecimalDegree

		/// <summary>
		/// Converts a degree text into a decimal number. Blank or white-space-only text gives null
		/// without calling the parser.
		/// </summary>
		[CategoryRes ("Cat_Convert")]
		[LTPropertyRes ("F_DecimalDegree", "F_DecimalDegree_Description")]
		[Syntax ("Dezimalgrad(«wert»)")]
		[SyntaxEn ("DecimalDegree(«value»)")]
		[SyntaxParam ("DecimalDegree({0})")]
		public double? DecimalDegree (string dmsDegreeValue)
		{
			if (string.IsNullOrWhiteSpace (dmsDegreeValue))
			{
				return null;
			}
			// The invariant number format means the decimal separator inside the degree text is
			// always a point, whatever the current culture.
			return (double)DegreeFormatter.ParseFromDegree (dmsDegreeValue, CultureInfo.InvariantCulture.NumberFormat);
		}

		public double? Dezimalgrad (string dmsDegreeValue)
		{
			return DecimalDegree (dmsDegreeValue);
		}

		#endregion //Dezimalgrad / DecimalDegree

		#endregion //Conversion and comparison

		#region Context

		/// <summary>
		/// The context dictionary has to exist before any GetContext or GetNextContextId call, so
		/// it is created here.
		/// </summary>
		public BaseScriptingContext ()
		{
			InitExpressionContext ();
		}

		/// <summary>
		/// Example: type "Parse" and message "bad value" give "Parse: bad value", which overwrites
		/// any earlier error.
		/// </summary>
		public void SetError (string type, string message)
		{
			CurrentError = string.Format ("{0}: {1}", type, message);
		}

		/// <summary>
		/// Holds the last recorded error message. The conversion methods only set it and never
		/// clear it, so a value set earlier stays until a caller resets it.
		/// </summary>
		public string CurrentError
		{
			get;
			set;
		}
		public Exception CurrentException
		{
			get;
			set;
		}

		/// <summary>
		/// Maps context ids to the state kept for one expression, such as the pattern cache of
		/// In_Const. Protected so that derived contexts can read it.
		/// </summary>
		protected Dictionary<Guid, ExpressionContext> _ExpressionContexts;

		/// <summary>
		/// Returns the existing entry or adds an empty one, so any Guid, even an unknown one,
		/// yields a usable context.
		/// </summary>
		private ExpressionContext InternalCreateContext (Guid contectIdentifier)
		{
			if (!_ExpressionContexts.TryGetValue (contectIdentifier, out ExpressionContext result))
			{
				result = new ExpressionContext ();
				_ExpressionContexts [contectIdentifier] = result;
			}
			return result;
		}

		/// <summary>
		/// A fresh Guid gets its empty context registered at once, so the first GetContext call
		/// finds it.
		/// </summary>
		public Guid GetNextContextId ()
		{
			Guid result = Guid.NewGuid ();
			InternalCreateContext (result);
			return result;
		}

		public ExpressionContext GetContext (Guid contextIdentifier)
		{
			return InternalCreateContext (contextIdentifier);
		}

		/// <summary>
		/// Replaces the whole dictionary. Ids handed out earlier then map to new, empty contexts,
		/// and any cached state such as an In_Const pattern is built again on next use.
		/// </summary>
		protected void ClearExpressionContext ()
		{
			InitExpressionContext ();
		}

		private void InitExpressionContext ()
		{
			_ExpressionContexts = new Dictionary<Guid, ExpressionContext> ();
		}

		#endregion

		#region DateTime

		/// <summary>
		/// Local time, read again on each access, so two reads within one expression can differ.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("P_Now", "P_Now_Description")]
		[Syntax ("Jetzt")]
		[SyntaxEn ("Now")]
		public DateTime Now
		{
			get
			{
				return DateTime.Now;
			}
		}

		public DateTime Jetzt
		{
			get { return Now; }
		}

		/// <summary>
		/// The short date and short time of the current culture, as text. Use Now when a DateTime
		/// value is needed.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("P_Date", "P_Date_Description")]
		[Syntax ("Datum")]
		[SyntaxEn ("Date")]
		public string Date
		{
			get
			{
				return DateTime.Now.ToShortDateString ();
			}
		}

		public string Datum
		{
			get { return Date; }
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("P_Time", "P_Time_Description")]
		[Syntax ("Zeit")]
		[SyntaxEn ("Time")]
		public string Time
		{
			get
			{
				return DateTime.Now.ToShortTimeString ();
			}
		}

		public string Zeit
		{
			get { return Time; }
		}

		#endregion

		#region Date

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Datetimefromstring", "F_Datetimefromstring_Description")]
		[Syntax ("DatumUhrzeitAusText(«datum»)")]
		[SyntaxEn ("DateTimeFromString(«date»)")]
		[SyntaxParam ("DatumUhrzeitAusText({0})")]
		[SyntaxParamEn ("DateTimeFromString({0})")]
		public DateTime? DateTimeFromString (string dateString)
		{
			return CDateTime (dateString);
		}

		public DateTime? DatumUhrzeitAusText (string dateString)
		{
			return DateTimeFromString (dateString);
		}

		/// <summary>
		/// Invariant-culture parse. Text without time-zone information is taken as local time.
		/// Returns null when parsing fails or the text is null.
		/// </summary>
		public DateTime? IDateTime (string dateString)
		{
			if (DateTime.TryParse (dateString, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime dt))
			{
				return dt;
			}
			return null;
		}

		/// <summary>
		/// Current-culture parse, so "03/04" can mean different days on different machines. Returns
		/// null when parsing fails or the text is null.
		/// </summary>
		public DateTime? CDateTime (string dateString)
		{
			if (DateTime.TryParse (dateString, out DateTime dt))
			{
				return dt;
			}
			return null;
		}

		public DateTime? CDate (string dateString)
		{
			return CDateTime (dateString);
		}

		public DateTime? IDate (string dateString)
		{
			return IDateTime (dateString);
		}



		/// <summary>
		/// Returns null for a null date. A null or empty format gives the default current-culture
		/// text, and an invalid format string makes ToString throw FormatException.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Datetimetostring", "F_Datetimetostring_Description")]
		[Syntax ("DatumUhrzeitZuText(«datum», «format»)")]
		[SyntaxEn ("DateTimeToString(«date», «format»)")]
		public string DateTimeToString (DateTime? dt, string format)
		{
			if (dt == null)
				return null;

			return dt.Value.ToString (format);
		}

		public string DatumUhrzeitZuText (DateTime? dt, string format)
		{
			return DateTimeToString (dt, format);
		}

		/// <summary>
		/// The overloads without arguments use the current local time. The string overloads parse
		/// with the current culture and return null when the text cannot be read. The same pattern
		/// repeats for Year, Day, Hour, Minute and Second.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Month", "F_Month_Description")]
		[Syntax ("Monat(«datum»)")]
		[SyntaxEn ("Month(«date»)")]
		[SyntaxParam ("Monat({0})")]
		[SyntaxParamEn ("Month({0})")]
		public int Month ()
		{
			// DateTime.Now converts to a non-null DateTime?, so the cast of the int? result cannot
			// fail.
			return (int)Month (DateTime.Now);
		}

		public int? Month (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Month;
		}

		public int? Month (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Month;
			}
			return null;
		}

		public int Monat ()
		{
			return Month ();
		}

		public int? Monat (DateTime? dt)
		{
			return Month (dt);
		}

		public int? Monat (string dateString)
		{
			return Month (dateString);
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Year", "F_Year_Description")]
		[Syntax ("Jahr(«datum»)")]
		[SyntaxEn ("Year(«date»)")]
		[SyntaxParam ("Jahr({0})")]
		[SyntaxParamEn ("Year({0})")]
		public int Year ()
		{
			return (int)Year (DateTime.Now);
		}

		public int? Year (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Year;
		}

		public int? Year (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Year;
			}
			return null;
		}

		public int Jahr ()
		{
			return Year ();
		}

		public int? Jahr (DateTime? dt)
		{
			return Year (dt);
		}

		public int? Jahr (string dateString)
		{
			return Year (dateString);
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Day", "F_Day_Description")]
		[Syntax ("Tag(«datum»)")]
		[SyntaxEn ("Day(«date»)")]
		[SyntaxParam ("Tag({0})")]
		[SyntaxParamEn ("Day({0})")]
		public int Day ()
		{
			return (int)Day (DateTime.Now);
		}

		public int? Day (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Day;
		}

		public int? Day (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Day;
			}
			return null;
		}

		public int Tag ()
		{
			return Day ();
		}

		public int? Tag (DateTime? dt)
		{
			return Day (dt);
		}

		public int? Tag (string dateString)
		{
			return Day (dateString);
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Hour", "F_Hour_Description")]
		[Syntax ("Stunde(«datum»)")]
		[SyntaxEn ("Hour(«date»)")]
		[SyntaxParam ("Stunde({0})")]
		[SyntaxParamEn ("Hour({0})")]
		public int Hour ()
		{
			return (int)Hour (DateTime.Now);
		}

		public int? Hour (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Hour;
		}

		public int? Hour (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Hour;
			}
			return null;
		}

		public int Stunde ()
		{
			return Hour ();
		}

		public int? Stunde (DateTime? dt)
		{
			return Hour (dt);
		}

		public int? Stunde (string dateString)
		{
			return Hour (dateString);
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Minute", "F_Minute_Description")]
		[Syntax ("Minute(«datum»)")]
		[SyntaxEn ("Minute(«date»)")]
		[SyntaxParam ("Minute({0})")]
		public int Minute ()
		{
			return (int)Minute (DateTime.Now);
		}

		public int? Minute (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Minute;
		}

		public int? Minute (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Minute;
			}
			return null;
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_Second", "F_Second_Description")]
		[Syntax ("Sekunde(«datum»)")]
		[SyntaxEn ("Second(«date»)")]
		[SyntaxParam ("Sekunde({0})")]
		[SyntaxParamEn ("Second({0})")]
		public int Second ()
		{
			return (int)Second (DateTime.Now);
		}

		public int? Second (DateTime? dt)
		{
			if (dt == null)
				return null;

			return dt.Value.Second;
		}

		public int? Second (string dateString)
		{
			DateTime dt;
			if (DateTime.TryParse (dateString, out dt))
			{
				return dt.Second;
			}
			return null;
		}

		public int Sekunde ()
		{
			return Second ();
		}

		public int? Sekunde (DateTime? dt)
		{
			return Second (dt);
		}

		public int? Sekunde (string dateString)
		{
			return Second (dateString);
		}

		/// <summary>
		/// Returns end minus start, which is negative when end is earlier. Returns null when either
		/// date is missing.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DateDiff", "F_DateDiff_Description")]
		[Syntax ("DateDiff(«datum», «datum», «cTag|cStunde|cMinute|cSekunde»)")]
		[SyntaxEn ("DateDiff(«date», «date», «cDay|cHour|cMinute|cSecond»)")]
		public double? DateDiff (DateTime? start, DateTime? end, int type)
		{
			TimeSpan ts;

			if (start == null || end == null)
				return null;

			ts = end.Value.Subtract (start.Value);
			// Type 3 gives total days, 4 total hours, 5 total minutes and 6 total seconds.
			// Example: from 08:00 to 14:30 on the same day, type 4 gives 6.5 and type 5 gives 390.
			switch (type)
			{
				case 3:
					return ts.TotalDays;
				case 4:
					return ts.TotalHours;
				case 5:
					return ts.TotalMinutes;
				case 6:
					return ts.TotalSeconds;
				// Any other type, including the year and month constants 1 and 2, returns the
				// span's Milliseconds component rather than a total. A span of 1.25 seconds gives
				// 250.
				default:
					return ts.Milliseconds;
			}
		}

		/// <summary>
		/// Both texts are parsed with the current culture. Text that cannot be parsed becomes null,
		/// so the result is null.
		/// </summary>
		public double? DateDiff (string start, string end, int type)
		{
			DateTime? dt1 = CDateTime(start);
			DateTime? dt2 = CDateTime(end);

			return DateDiff (dt1, dt2, type);
		}

		public double? DateDiff (DateTime? start, string end, int type)
		{
			DateTime? dt1 = start;
			DateTime? dt2 = CDateTime (end);

			return DateDiff (dt1, dt2, type);
		}

		public double? DateDiff (string start, DateTime? end, int type)
		{
			DateTime? dt1 = CDateTime (start);
			DateTime? dt2 = end;

			return DateDiff (dt1, dt2, type);
		}

		/// <summary>
		/// Unit codes shared by DateAdd and DateDiff. German and English names carry equal values,
		/// so either name selects the same case.
		/// </summary>
		public const int cYear = 1;
		public const int cJahr = 1;
		public const int cMonth = 2;
		public const int cMonat = 2;
		public const int cDay = 3;
		public const int cTag = 3;
		public const int cHour = 4;
		public const int cStunde = 4;
		public const int cMinute = 5;
		public const int cSecond = 6;
		public const int cSekunde = 6;


		/// <summary>
		/// Adds value units to date. The unit is one of the constants above.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DateAdd", "F_DateAdd_Description")]
		[Syntax ("DateAdd(«wert», «datum», «cJahr|cMonat|cTag|cStunde|cMinute|cSekunde»)")]
		[SyntaxEn ("DateAdd(«value», «date», «cYear|cMonth|cDay|cHour|cMinute|cSecond»)")]
		public DateTime? DateAdd (double? value, DateTime? date, int? type)
		{
			DateTime? result = null;
			// Any missing argument gives null. A result outside the DateTime range makes the Add
			// call throw ArgumentOutOfRangeException.
			if (date == null || value == null || type == null)
				return result;

			if (type != null)
			{
				switch (type)
				{
					// Years and months accept whole numbers only. The cast truncates toward zero,
					// so 1.9 adds one year and -1.5 subtracts one month.
					case cYear:
						return date.Value.AddYears ((int)value.Value);
					case cMonat:
						return date.Value.AddMonths ((int)value.Value);
					// Days, hours, minutes and seconds keep the fraction, so 1.5 days adds 36
					// hours.
					case cTag:
						return date.Value.AddDays (value.Value);
					case cHour:
						return date.Value.AddHours (value.Value);
					case cMinute:
						return date.Value.AddMinutes (value.Value);
					case cSecond:
						return date.Value.AddSeconds (value.Value);
				}
			}
			// Reached for a unit code outside 1 to 6, such as 7, which gives null.
			return result;
		}

		public DateTime? DateAdd (double? value, string sDate, int? type)
		{
			DateTime? parsedDate = CDateTime (sDate);

			return DateAdd (value, parsedDate, type);
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DatumTag", "F_DatumTag_Description")]
		[Syntax ("DatumTag(«datum»)")]
		[SyntaxEn ("DateDay(«date»)")]
		[SyntaxParam ("DatumTag({0})")]
		[SyntaxParamEn ("DateDay({0})")]
		public string DatumTag (DateTime? dt)
		{
			return DateDay (dt);
		}

		/// <summary>
		/// Fixed "yyyy-MM-dd" text, which sorts in date order, so it can serve as a grouping key
		/// per day. DateMonth does the same per month with "yyyy-MM".
		/// </summary>
		public string DateDay (DateTime? dt)
		{
			if (dt == null)
				return null;
			return dt.Value.ToString ("yyyy-MM-dd");
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DatumMonat", "F_DatumMonat_Description")]
		[Syntax ("DatumMonat(«datum»)")]
		[SyntaxEn ("DateMonth(«date»)")]
		[SyntaxParam ("DatumMonat({0})")]
		[SyntaxParamEn ("DateMonth({0})")]
		public string DatumMonat (DateTime? dt)
		{
			return DateMonth (dt);
		}

		public string DateMonth (DateTime? dt)
		{
			if (dt == null)
				return null;
			return dt.Value.ToString ("yyyy-MM");
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DatumQuartal", "F_DatumQuartal_Description")]
		[Syntax ("DatumQuartal(«datum»)")]
		[SyntaxEn ("DateQuarter(«date»)")]
		[SyntaxParam ("DatumQuartal({0})")]
		[SyntaxParamEn ("DateQuarter({0})")]
		public string DatumQuartal (DateTime? dt)
		{
			return DateQuarter (dt);
		}

		/// <summary>
		/// Months 1 to 3 give Q1, 4 to 6 give Q2, 7 to 9 give Q3, and the rest give Q4. Example:
		/// month 8 gives "yyyy-Q3" with the date's year.
		/// </summary>
		public string DateQuarter (DateTime? dt)
		{
			if (dt == null)
				return null;
			var m = dt.Value.Month;
			if (m < 4)
			{
				return dt.Value.ToString ("yyyy") + "-Q1";
			}
			if (m < 7)
			{
				return dt.Value.ToString ("yyyy") + "-Q2";
			}
			if (m < 10)
			{
				return dt.Value.ToString ("yyyy") + "-Q3";
			}
			// Q4
			return dt.Value.ToString ("yyyy") + "-Q4";
		}

		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DatumWoche", "F_DatumWoche_Description")]
		[Syntax ("DatumWoche(«datum»)")]
		[SyntaxEn ("DateWeek(«date»)")]
		[SyntaxParam ("DatumWoche({0})")]
		[SyntaxParamEn ("DateWeek({0})")]
		public string DatumWoche (DateTime? dt)
		{
			return DateWeek (dt);
		}

		/// <summary>
		/// Builds a "year-week" key with a two-digit week, such as "-07".
		/// </summary>
		public string DateWeek (DateTime? dt)
		{
			if (dt == null)
				return null;

			var date = dt.Value;
			// The invariant culture's calendar is Gregorian, so the result does not depend on the
			// user's calendar.
			var day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek (date);
			// Moves the date within its Monday-based week: Monday to Wednesday go forward three
			// days, to Thursday, Friday or Saturday. Friday and Saturday go back to Thursday, and
			// Sunday goes back three days to Thursday. Thursday stays as it is.
			if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
				date = date.AddDays (3);
			else if (day >= DayOfWeek.Friday || day == DayOfWeek.Sunday)
				date = date.AddDays (day == DayOfWeek.Sunday ? -3 : DayOfWeek.Thursday - day);
			// The week number comes from FirstFourDayWeek with Monday as the first day, applied to
			// the moved date.
			var week = CultureInfo.InvariantCulture.Calendar.GetWeekOfYear (date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
			// The year in the key is taken from the moved date, not the original one.
			return date.ToString ("yyyy") + "-" + week.ToString ("00");
		}

		/// <summary>
		/// Returns the DayOfWeek number: Sunday is 0 and Saturday is 6. Null gives null.
		/// </summary>
		[CategoryRes ("Cat_Date")]
		[LTPropertyRes ("F_DayOfWeek", "F_DayOfWeek_Description")]
		[Syntax ("Wochentag(«datum»)")]
		[SyntaxEn ("Weekday(«date»)")]
		[SyntaxParam ("Wochentag({0})")]
		[SyntaxParamEn ("Weekday({0})")]
		public int? Weekday (DateTime? dt)
		{
			var wd = dt?.DayOfWeek;
			if (wd == null)
				return null;
			else
				return (int)wd;
		}

		public int? Wochentag (DateTime? dt)
		{
			return Weekday (dt);
		}

		#endregion

		#region Math

		/// <summary>
		/// Both overloads use banker's rounding: Round(2.5) gives 2 and Round(0.125, 2) gives 0.12.
		/// Null stays null.
		/// </summary>
		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Round", "F_Round_Description")]
		[Syntax ("Runden(«zahl», «stellen»)")]
		[SyntaxEn ("Round(«number», «digits»)")]
		[SyntaxParam ("Runden({0}, «stellen»)")]
		[SyntaxParamEn ("Round({0}, «digits»)")]
		public double? Round (double? val, int numDecimalPlaces)
		{
			if (val == null)
				return val;

			// Math.Round throws ArgumentOutOfRangeException when numDecimalPlaces is below 0 or
			// above 15.
			return Math.Round (val.Value, numDecimalPlaces);
		}

		public double? Round (double? val)
		{
			if (val == null)
				return val;

			return Math.Round (val.Value);
		}

		public double? Runden (double? val, int numDecimalPlaces)
		{
			return Round (val, numDecimalPlaces);
		}

		public double? Runden (double? val)
		{
			return Round (val);
		}

		/// <summary>
		/// Angles are in radians, as Math.Sin expects. Cos and Tan follow the same rule.
		/// </summary>
		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Sin", "F_Sin_Description")]
		[Syntax ("Sin(«zahl»)")]
		[SyntaxEn ("Sin(«number»)")]
		[SyntaxParam ("Sin({0})")]
		public double? Sin (double? val)
		{
			if (val == null)
				return null;

			return Math.Sin (val.Value);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Cos", "F_Cos_Description")]
		[Syntax ("Cos(«zahl»)")]
		[SyntaxEn ("Cos(«number»)")]
		[SyntaxParam ("Cos({0})")]
		public double? Cos (double? val)
		{
			if (val == null)
				return null;

			return Math.Cos (val.Value);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Tan", "F_Tan_Description")]
		[Syntax ("Tan(«zahl»)")]
		[SyntaxEn ("Tan(«number»)")]
		[SyntaxParam ("Tan({0})")]
		public double? Tan (double? val)
		{
			if (val == null)
				return null;

			return Math.Tan (val.Value);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Min", "F_Min_Description")]
		[Syntax ("Min(«zahl», «zahl»)")]
		[SyntaxEn ("Min(«number», «number»)")]
		public double? Min (double? a, double? b)
		{
			if (a == null || b == null)
				return null;

			return Math.Min (a.Value, b.Value);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Max", "F_Max_Description")]
		[Syntax ("Max(«zahl», «zahl»)")]
		[SyntaxEn ("Max(«number», «number»)")]
		public double? Max (double? a, double? b)
		{
			if (a == null || b == null)
				return null;

			return Math.Max (a.Value, b.Value);
		}

		/// <summary>
		/// One argument gives the natural logarithm. Zero gives negative infinity and a negative
		/// number gives NaN.
		/// </summary>
		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Log", "F_Log_Description")]
		[Syntax ("Log(«zahl», «basis»)")]
		[SyntaxEn ("Log(«number», «base»)")]
		[SyntaxParam ("Log({0}, «basis»)")]
		[SyntaxParamEn ("Log({0}, «base»)")]
		public double? Log (double? val)
		{
			if (val == null)
				return null;

			return Math.Log (val.Value);
		}

		/// <summary>
		/// Logarithm to any base: Log(8, 2) gives 3. A base of 1 or below 0 gives NaN.
		/// </summary>
		public double? Log (double? val, double newBase)
		{
			if (val == null)
				return null;

			return Math.Log (val.Value, newBase);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Log10", "F_Log10_Description")]
		[Syntax ("Log10(«zahl»)")]
		[SyntaxEn ("Log10(«number»)")]
		[SyntaxParam ("Log10({0})")]
		public double? Log10 (double? val)
		{
			if (val == null)
				return null;

			return Math.Log10 (val.Value);
		}

		/// <summary>
		/// A negative input gives NaN, not null.
		/// </summary>
		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Sqrt", "F_Sqrt_Description")]
		[Syntax ("Wurzel(«zahl»)")]
		[SyntaxEn ("Sqrt(«number»)")]
		[SyntaxParam ("Wurzel({0})")]
		[SyntaxParamEn ("Sqrt({0})")]
		public double? Sqrt (double? val)
		{
			if (val == null)
				return null;

			return Math.Sqrt (val.Value);
		}

		public double? Wurzel (double? val)
		{
			return Sqrt (val);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Pow", "F_Pow_Description")]
		[Syntax ("Potenz(«zahl», «potenz»)")]
		[SyntaxEn ("Pow(«number», «number»)")]
		[SyntaxParam ("Potenz({0}, «potenz»)")]
		[SyntaxParamEn ("Pow({0}, «number»)")]
		public double? Pow (double? x, double? y)
		{
			if (x == null || y == null)
				return null;

			return Math.Pow (x.Value, y.Value);
		}

		public double? Potenz (double? x, double? y)
		{
			return Pow (x, y);
		}

		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Abs", "F_Abs_Description")]
		[Syntax ("Abs(«zahl»)")]
		[SyntaxEn ("Abs(«number»)")]
		[SyntaxParam ("Abs({0})")]
		public double? Abs (double? val)
		{
			if (val == null)
				return null;

			return Math.Abs (val.Value);
		}

		/// <summary>
		/// Removes the fraction toward zero: -2.7 gives -2, whereas Round would give -3.
		/// </summary>
		[CategoryRes ("Cat_Math")]
		[LTPropertyRes ("F_Truncate", "F_Truncate_Description")]
		[Syntax ("Ganzzahl(«zahl»)")]
		[SyntaxEn ("Truncate(«number»)")]
		[SyntaxParam ("Ganzzahl({0})")]
		[SyntaxParamEn ("Truncate({0})")]
		public double? Truncate (double? val)
		{
			if (val == null)
				return null;

			return Math.Truncate (val.Value);
		}

		public double? Ganzzahl (double? val)
		{
			return Truncate (val);
		}

		#endregion // Math

		#region Spatial

		/// <summary>
		/// Lat and Lng take either a LatLng or text that LatLngConverter reads. Null input gives
		/// null.
		/// </summary>
		[CategoryRes ("Cat_Spatial")]
		[LTPropertyRes ("F_Lat", "F_Lat_Description")]
		[Syntax ("Lat(«Koordinate»)")]
		[SyntaxEn ("Lat(«Coordinate»)")]
		[SyntaxParam ("Lat({0})")]
		[SyntaxParamEn ("Lat({0})")]
		public double? Lat (LatLng value)
		{
			if (value == null) return null;
			return value.Lat;
		}

		public double? Lat (string value)
		{
			// The ?. operator turns a null result from the converter into a null latitude. The
			// cast needs the converter to return a LatLng or null.
			return ((LatLng)LatLngConverter.Default.ConvertFromString (value))?.Lat;
		}

		[CategoryRes ("Cat_Spatial")]
		[LTPropertyRes ("F_Lng", "F_Lng_Description")]
		[Syntax ("Lng(«Koordinate»)")]
		[SyntaxEn ("Lng(«Coordinate»)")]
		[SyntaxParam ("Lng({0})")]
		[SyntaxParamEn ("Lng({0})")]
		public double? Lng (LatLng value)
		{
			if (value == null) return null;
			return value.Lon;
		}

		public double? Lng (string value)
		{
			return ((LatLng)LatLngConverter.Default.ConvertFromString (value))?.Lon;
		}

		public double? Lon (LatLng value)
		{
			return Lng (value);
		}

		public double? Lon (string value)
		{
			return Lng (value);
		}

		[CategoryRes ("Cat_Spatial")]
		[LTPropertyRes ("F_LatLng", "F_LatLng_Description")]
		[Syntax ("LatLng(«Koordinate»)")]
		[SyntaxEn ("LatLng(«Coordinate»)")]
		[SyntaxParam ("LatLng({0})")]
		[SyntaxParamEn ("LatLng({0})")]
		public LatLng LatLng (string value)
		{
			return (LatLng)LatLngConverter.Default.ConvertFromString (value);
		}

		#endregion

		#region Text

		/// <summary>
		/// Environment.NewLine depends on the platform running the script: "\r\n" on Windows and
		/// "\n" elsewhere.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("P_NewLine", "P_NewLine_Description")]
		[Syntax ("Zeilenumbruch")]
		[SyntaxEn ("NewLine")]
		public string NewLine
		{
			get
			{
				return System.Environment.NewLine;
			}
		}

		public string Zeilenumbruch
		{
			get { return NewLine; }
		}

		/// <summary>
		/// Always a single line feed, whatever the platform.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("P_NewLineLinux", "P_NewLine_Description")]
		[Syntax ("ZeilenumbruchLinux")]
		[SyntaxEn ("NewLineLinux")]
		public string NewLineLinux
		{
			get
			{
				return "\n";
			}
		}

		public string ZeilenumbruchLinux
		{
			get { return NewLineLinux; }
		}


		/// <summary>
		/// Turns the script's numeric arguments into counts and positions. Null gives def, and
		/// values are rounded to even before the cast, so 2.5 gives 2 and 2.6 gives 3.
		/// </summary>
		private static int ToInt (double? n, int def = 0)
		{
			if (n == null)
			{
				return def;
			}
			double dblNumber = Math.Round (n.Value);
			return (int)dblNumber;
		}

		/// <summary>
		/// The first length characters. A null text gives null. A null, zero or negative length
		/// gives an empty string.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Left", "F_Left_Description")]
		[Syntax ("Links(«text», «zeichen»)")]
		[SyntaxEn ("Left(«text», «length»)")]
		[SyntaxParam ("Links({0}, «zeichen»)")]
		[SyntaxParamEn ("Left({0}, «length»)")]
		public string Left (string val, double? length)
		{
			if (val == null)
			{
				return null;
			}
			// Example: Left("abcdef", 3.6) rounds the length to 4 and returns "abcd". A length
			// past the end is cut to the text length.
			int numChars = ToInt (length);

			if (val.Length < numChars)
			{
				numChars = val.Length;
			}

			return numChars <= 0 ? string.Empty : val.Substring (0, numChars);
		}

		public string Links (string val, double? length)
		{
			return Left (val, length);
		}

		/// <summary>
		/// The last right characters. Right("abcdef", 2) gives "ef", and a count above the length
		/// gives the whole text.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Right", "F_Right_Description")]
		[Syntax ("Rechts(«text», «zeichen»)")]
		[SyntaxEn ("Right(«text», «length»)")]
		[SyntaxParam ("Rechts({0}, «zeichen»)")]
		[SyntaxParamEn ("Right({0}, «length»)")]
		public string Right (string val, double? right)
		{
			if (val == null)
			{
				return null;
			}
			int numChars = ToInt (right);

			return numChars <= 0 ? string.Empty : val.Substring (val.Length > numChars ? val.Length - numChars : 0);
		}

		public string Rechts (string val, double? right)
		{
			return Right (val, right);
		}

		/// <summary>
		/// The start is zero-based. Mid("abcdef", 2, 10) shortens the length to 4 and returns
		/// "cdef".
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Mid", "F_Mid_Description")]
		[Syntax ("Teil(«text», «start», «zeichen»)")]
		[SyntaxEn ("Mid(«text», «start», «length»)")]
		[SyntaxParam ("Teil({0}, «start», «zeichen»)")]
		[SyntaxParamEn ("Mid({0}, «start», «length»)")]
		public string Mid (string val, double? start, double? length)
		{
			if (val == null)
			{
				return null;
			}
			int start_ = ToInt (start);
			int length_ = ToInt (length);

			// A negative start, a length of zero or less, or a start at or past the end gives an
			// empty string instead of an exception from Substring.
			if (start_ < 0 || length_ <= 0 || start_ >= val.Length)
			{
				return string.Empty;
			}

			if (start_ + length_ >= val.Length)
			{
				length_ = val.Length - start_;
			}

			return val.Substring (start_, length_);
		}

		public string Teil (string val, double? start, double? length)
		{
			return Mid (val, start, length);
		}

		/// <summary>
		/// Returns the zero-based position of the first match at or after start, or -1. A null
		/// argument gives -1.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Find", "F_Find_Description")]
		[Syntax ("Finden(«textmuster», «text», «start»)")]
		[SyntaxEn ("Find(«textpattern», «text», «start»)")]
		[SyntaxParam ("Finden(«textmuster», {0}, «start»)")]
		[SyntaxParamEn ("Find(«textpattern», {0}, «start»)")]
		public int Find (string searchFor, string searchIn, double? start)
		{
			int pos;
			if (searchFor == null || searchIn == null)
			{
				return -1;
			}
			int strt = ToInt (start);
			// A start of -1, after rounding, means the last occurrence in the whole text. Example:
			// Find("a", "banana", -1) gives 5.
			if (strt == -1)
			{
				pos = searchIn.LastIndexOf (searchFor);
			}
			else
			{
				// Any other negative start, or one past the length, gives -1. IndexOf with a
				// string compares by the current culture.
				pos = strt < 0 || strt > searchIn.Length ? -1 : searchIn.IndexOf (searchFor, strt);
			}
			return pos;
		}

		public int Finden (string searchFor, string searchIn, double? start)
		{
			return Find (searchFor, searchIn, start);
		}

		/// <summary>
		/// Replaces every occurrence exactly, with case significant.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Replace", "F_Replace_Description")]
		[Syntax ("Ersetzen(«text», «suchen», «ersetzen»)")]
		[SyntaxEn ("Replace(«text», «find», «replace»)")]
		[SyntaxParam ("Ersetzen({0}, «suchen», «ersetzen»)")]
		[SyntaxParamEn ("Replace({0}, «find», «replace»)")]
		public string Replace (string val, string find, string replaceWith)
		{
			if (val == null)
			{
				return null;
			}
			// A null search text leaves the input unchanged. An empty search text makes
			// string.Replace throw ArgumentException.
			if (find == null)
			{
				return val;
			}
			// A null replacement removes the found text.
			if (replaceWith == null)
			{
				replaceWith = string.Empty;
			}
			return val.Replace (find, replaceWith);
		}

		public string Ersetzen (string val, string find, string replaceWith)
		{
			return Replace (val, find, replaceWith);
		}

		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Len", "F_Len_Description")]
		[Syntax ("Länge(«text»)")]
		[SyntaxEn ("Len(«text»)")]
		[SyntaxParam ("Länge({0})")]
		[SyntaxParamEn ("Len({0})")]
		public int Len (string val)
		{
			if (val == null)
			{
				return 0;
			}
			return val.Length;
		}

		public int Länge (string val)
		{
			return Len (val);
		}

		/// <summary>
		/// Upper and lower case follow the current culture, so the result can differ between
		/// cultures such as Turkish and English.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_LCase", "F_LCase_Description")]
		[Syntax ("Klein(«text»)")]
		[SyntaxEn ("LCase(«text»)")]
		[SyntaxParam ("Klein({0})")]
		[SyntaxParamEn ("LCase({0})")]
		public string LCase (string val)
		{
			if (val == null)
			{
				return null;
			}
			return val.ToLower ();
		}

		public string Klein (string val)
		{
			return LCase (val);
		}

		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_UCase", "F_UCase_Description")]
		[Syntax ("Groß(«text»)")]
		[SyntaxEn ("UCase(«text»)")]
		[SyntaxParam ("Groß({0})")]
		[SyntaxParamEn ("UCase({0})")]
		public string UCase (string val)
		{
			if (val == null)
			{
				return null;
			}
			return val.ToUpper ();
		}

		public string Groß (string val)
		{
			return UCase (val);
		}

		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Trim", "F_Trim_Description")]
		[Syntax ("Glätten(«text»)")]
		[SyntaxEn ("Trim(«text»)")]
		[SyntaxParam ("Glätten({0})")]
		[SyntaxParamEn ("Trim({0})")]
		public string Trim (string val)
		{
			if (val == null)
			{
				return null;
			}
			return val.Trim ();
		}

		public string Glätten (string val)
		{
			return Trim (val);
		}


		/// <summary>
		/// Pads on the left with spaces to the given width, using alignment in a composite format.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_PadLeft", "F_PadLeft_Description")]
		[Syntax ("LinksAuffüllen(«text», «anzahl»)")]
		[SyntaxEn ("PadLeft(«text», «count»)")]
		[SyntaxParam ("LinksAuffüllen({0}, «anzahl»)")]
		[SyntaxParamEn ("PadLeft({0}, «count»)")]
		public string PadLeft (string val, double? num)
		{
			int width = ToInt (num);
			// Example: width 5 builds "{0,5}", so "ab" becomes "   ab". The absolute value is
			// used, so -5 pads the same way. A null text gives only spaces, and a text longer than
			// the width is returned whole.
			return string.Format (string.Format ("{{0,{0}}}", Math.Abs (width)), val);
		}

		public string LinksAuffüllen (string val, double? num)
		{
			return PadLeft (val, num);
		}

		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_PadRight", "F_PadRight_Description")]
		[Syntax ("RechtsAuffüllen(«text», «anzahl»)")]
		[SyntaxEn ("PadRight(«text», «count»)")]
		[SyntaxParam ("RechtsAuffüllen({0}, «anzahl»)")]
		[SyntaxParamEn ("PadRight({0}, «count»)")]
		public string PadRight (string val, double? num)
		{
			int width = ToInt (num);
			// The negative alignment "{0,-5}" pads on the right, so "ab" becomes "ab   ".
			return string.Format (string.Format ("{{0,{0}}}", Math.Abs (width) * -1), val);
		}

		public string RechtsAuffüllen (string val, double? num)
		{
			return PadRight (val, num);
		}

		/// <summary>
		/// Returns the part at the zero-based index after splitting on the delimiter.
		/// Split("a;b;c", ';', 1) gives "b". Null or empty text, or an index at or past the number
		/// of parts, gives an empty string.
		/// </summary>
		public string Split (string val, char delimiter, double? index)
		{
			if (string.IsNullOrEmpty (val)) return string.Empty;
			int partIndex = ToInt (index);
			string[] values = val.Split (delimiter);
			if (values.Length > partIndex)
				return values [partIndex];

			return string.Empty;
		}

		/// <summary>
		/// The three RegEx methods are virtual so a derived context can replace them. A new Regex
		/// is built on every call, and an invalid pattern makes the constructor throw
		/// ArgumentException.
		/// </summary>
		public virtual bool RegExIsMatch (string expression, string input)
		{
			if (string.IsNullOrEmpty (expression) || string.IsNullOrEmpty (input))
			{
				return false;
			}
			var regExp = new Regex (expression);
			return regExp.IsMatch (input);
		}

		/// <summary>
		/// Returns the text of the first match, or null when nothing matches or when the pattern or
		/// the input is null or empty.
		/// </summary>
		public virtual string RegEx (string expression, string input)
		{
			if (string.IsNullOrEmpty (expression) || string.IsNullOrEmpty (input))
			{
				return null;
			}
			var regExp = new Regex (expression);
			var match = regExp.Match (input);
			if (match != null && match.Success)
			{
				return match.Value;
			}
			return null;
		}

		/// <summary>
		/// Replaces every match. An empty or null input gives null rather than an empty string.
		/// </summary>
		public virtual string RegExReplace (string expression, string input, string replace)
		{
			if (string.IsNullOrEmpty (expression) || string.IsNullOrEmpty (input))
			{
				return null;
			}
			var regExp = new Regex (expression);
			return regExp.Replace (input, replace);
		}

		/// <summary>
		/// Delegates to the pattern matcher registered in AssemblyProperties. When none is
		/// registered the result is false.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_Like", "F_Like_Description")]
		[Syntax ("Wie(«text», «muster»)")]
		[SyntaxEn ("Like(«text», «pattern»)")]
		[SyntaxParam ("Wie({0}, «muster»)")]
		[SyntaxParamEn ("Like({0}, «pattern»)")]
		public bool Like (string value, string pattern)
		{
			return AssemblyProperties.LikeImplementation?.Like (value, pattern) ?? false;
		}

		public bool Wie (string value, string pattern)
		{
			return Like (value, pattern);
		}

		/// <summary>
		/// The pattern is a semicolon-separated list. Each entry is trimmed and compared to the
		/// whole value, ignoring case by the current culture. In("b", "a; B ;c") gives true, while
		/// the value itself is not trimmed.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_In", "F_In_Description")]
		[Syntax ("Enthält(«text», «muster»)")]
		[SyntaxEn ("In(«text», «pattern»)")]
		public bool In (string value, string pattern)
		{
			if (value == null)
			{
				return false;
			}

			string[] words = pattern.Split (';');

			foreach (string word in words)
			{
				if (string.Equals (value, word.Trim (), StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		public bool Enthält (string value, string pattern)
		{
			return In (value, pattern);
		}

		/// <summary>
		/// Caches the parsed pattern in the per-expression context, so the split and trim run only
		/// on the first call. HasValue is set before the dictionary is built. A word that the
		/// pattern repeats (case-insensitively) is kept once. The pattern is read only once, so a
		/// different pattern passed later with
		/// the same context is ignored.
		/// </summary>
		public bool In_Const (ExpressionContext context, string value, string pattern)
		{
			if (value == null)
			{
				return false;
			}
			// A context that was already used for another purpose holds some other type, and the
			// as cast then yields null.
			Dictionary<string, int> dict = context.Value as Dictionary<string, int>;
			if (dict == null && !context.HasValue)
			{
				context.HasValue = true;
				dict = new Dictionary<string, int> (StringComparer.CurrentCultureIgnoreCase);
				string[] words = pattern.Split (';');

				foreach (string word in words)
				{
					// The indexer is used instead of Add, so a repeated word does not throw.
					dict [word.Trim ()] = 0;
				}
				context.Value = dict;
			}
			// Reached when HasValue was set but Value holds no dictionary, so the context gives no
			// match.
			if (dict == null)
			{
				return false;
			}
			return dict.ContainsKey (value);

		}

		/// <summary>
		/// The params overloads compare the value with each argument. Text ignores case by the
		/// current culture, and numbers must be exactly equal, so 0.1 + 0.2 does not match 0.3.
		/// </summary>
		public bool In (string value, params string[] pattern)
		{
			if (value == null || pattern == null)
			{
				return false;
			}

			return pattern.Contains (value, StringComparer.CurrentCultureIgnoreCase);
		}

		public bool Enthält (string value, params string[] pattern)
		{
			return In (value, pattern);
		}

		public bool In (int? value, params int[] pattern)
		{
			if (value == null || pattern == null)
			{
				return false;
			}

			return pattern.Contains (value.Value);
		}

		public bool Enthält (int? value, params int[] pattern)
		{
			return In (value, pattern);
		}

		public bool In (double? value, params double[] pattern)
		{
			if (value == null || pattern == null)
			{
				return false;
			}

			return pattern.Contains (value.Value);
		}

		public bool Enthält (double? value, params double[] pattern)
		{
			return In (value, pattern);
		}





		/// <summary>
		/// Substring test that ignores case by the current culture. An empty search text always
		/// matches.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_TextContains", "F_TextContains_Description")]
		[Syntax ("EnthältText(«text», «find»)")]
		[SyntaxEn ("Contains(«text», «find»)")]
		public bool Contains (string text, string substring)
		{
			if (text == null || substring == null)
			{
				return false;
			}

			return (text.IndexOf (substring, StringComparison.CurrentCultureIgnoreCase) >= 0);
		}

		public bool EnthältText (string text, string substring)
		{
			return Contains (text, substring);
		}

		/// <summary>
		/// Null, DBNull, white-space strings and any object whose text is null or white space count
		/// as empty.
		/// </summary>
		[CategoryRes ("Cat_Text")]
		[LTPropertyRes ("F_IsEmpty", "F_IsEmpty_Description")]
		[Syntax ("IstLeer(«wert»)")]
		[SyntaxEn ("IsEmpty(«value»)")]
		[SyntaxParam ("IstLeer({0})")]
		[SyntaxParamEn ("IsEmpty({0})")]
		public bool IsEmpty (object value)
		{
			if (BaseScriptingContext.IsEmptyValue (value)) return true;

			// A non-string value is formatted, so for example an object whose ToString returns ""
			// also counts as empty.
			return string.IsNullOrWhiteSpace (value.ToString ());
		}

		/// <summary>
		/// Static test without the ToString step, used by IsEmpty and available to code without an
		/// instance.
		/// </summary>
		public static bool IsEmptyValue (object value)
		{
			return value == null || value == DBNull.Value || (value is string && string.IsNullOrWhiteSpace (value as string));
		}

		public bool IstLeer (object value)
		{
			return IsEmpty (value);
		}

		#endregion //Text

		/// <summary>
		/// Created once on first use and shared by all instances. The Convert methods use it for
		/// arrays.
		/// </summary>
		protected static Lazy<ObjectListConverter> _ObjectListConverter = new Lazy<ObjectListConverter> ();

	}

}
