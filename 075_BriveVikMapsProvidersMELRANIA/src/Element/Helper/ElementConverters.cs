using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Converter;

namespace BriveVik.Maps.Providers.MELRANIA.Element.Helper
{
	/// <summary>
	/// Auswahl der Textdarstellung eines Elements aus den Textdarstellungen der Vorlage seiner Ebene.
	/// </summary>
	public class TextDarstellungConverter : MelraniaBaseConverter
	{
		/// <summary>
		/// Ob der Eintrag "Neue Darstellung..." (Wert 65535) angeboten wird.
		/// </summary>
		protected virtual bool AllowCreateNew(bool multiselect)
		{
			return false;
		}

		private bool m_bMultiselect;

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			m_bMultiselect = IsMultiselect(context);
			return base.GetStandardValues(context);
		}

		public override void FillValues(MelraniaLogicalLayer ll)
		{
			foreach (MTextdarstellung td in ll.GetTextdarstellungen(true).OrderBy(_td => _td.ID))
			{
				sBezeichnungen.Add(DarstellungText(td.ID, td.Legendentext));
				sNumbers.Add(td.ID);
			}
			if (AllowCreateNew(m_bMultiselect))
			{
				sBezeichnungen.Add(NeueDarstellung);
				sNumbers.Add(65535);
			}
		}

		internal static string NeueDarstellung
		{
			get { return "Neue Darstellung..."; }
		}

		internal static string DarstellungText(ushort id, string legendentext)
		{
			return string.IsNullOrEmpty(legendentext) ? id.ToString() : string.Format("{0} {1}", id, legendentext);
		}
	}

	/// <summary>
	/// Auswahl der Symboldarstellung eines Elements; "Neue Darstellung..." (65535) legt eine neue an.
	/// </summary>
	public class SymbolDarstellungConverter : MelraniaBaseConverter
	{
		public override void FillValues(MelraniaLogicalLayer ll)
		{
			foreach (MSymboldarstellung sd in ll.Symboldarstellungen.OrderBy(_sd => _sd.ID))
			{
				sBezeichnungen.Add(TextDarstellungConverter.DarstellungText(sd.ID, sd.Legendentext));
				sNumbers.Add(sd.ID);
			}
			sBezeichnungen.Add(TextDarstellungConverter.NeueDarstellung);
			sNumbers.Add(65535);
		}
	}

	/// <summary>
	/// Zeigt Schlüssel nur, wenn sie nicht negativ sind (negative Schlüssel sind interne Platzhalter).
	/// </summary>
	public class ShowOnlyPositiveTypeConverter : StringConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null)
			{
				long l;
				string s = value.ToString();
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) && l < 0)
					return string.Empty;
				return s;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// MELRANIA speichert Zeilenumbrüche in Texten als '#'; angezeigt und bearbeitet werden echte Zeilenumbrüche.
	/// </summary>
	public class MelraniaMultilineTextConverter : StringConverter
	{
		public static string NewlinesToHash(string s)
		{
			if (s == null)
				return null;
			return s.Replace("\r\n", "#").Replace("\n", "#").Replace("\r", "#");
		}

		public static string HashesToNewline(string s)
		{
			if (s == null)
				return null;
			return s.Replace("#", Environment.NewLine);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// One line in the grid: the line breaks are shown as the stored '#'.
			if (destinationType == typeof(string) && value is string s)
				return NewlinesToHash(s);
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string s)
				return HashesToNewline(s);
			return base.ConvertFrom(context, culture, value);
		}
	}
}
