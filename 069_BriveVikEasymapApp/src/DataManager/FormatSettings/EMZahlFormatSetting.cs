using BriveVik.Data.FormatSettings;
using Registry = BriveVik.Common.Registry.Registry;

namespace BriveVik.Easymap.App.DataManager.FormatSettings
{
	/// <summary>
	/// Number format of the application (decimal places, thousands separator, number type and
	/// special formats); the formatting itself is that of the floating point format.
	/// </summary>
	public class EMZahlFormatSetting : FliesskommazahllFormatSetting
	{
		private const string RegistrySection = "Settings";
		private const string RegKeyDezimalstellen = "ZahlenformatDezimalstellen";
		private const string RegKeyTausendertrennzeichen = "ZahlenformatTausendertrennzeichen";
		private const string RegKeyAditionalText = "ZahlenformatTextzusatz";

		/// <summary>
		/// The stored number format (see <see cref="SerializeToRegistry"/>) becomes the default of
		/// new number formats.
		/// </summary>
		static EMZahlFormatSetting()
		{
			DefaultDezimalstellen = Registry.Default.ReadValue(RegistrySection, RegKeyDezimalstellen, DefDefaultDezimalstellen);
			DefaultTausendertrennzeichen = Registry.Default.ReadValue(RegistrySection, RegKeyTausendertrennzeichen, DefDefaultTausendertrennzeichen);
			DefaultAditionalText = Registry.Default.ReadValue(RegistrySection, RegKeyAditionalText, DefDefaultAditionalText);
		}

		public EMZahlFormatSetting()
		{
		}

		public EMZahlFormatSetting(int dezimalstellen)
			: base(dezimalstellen, DefaultTausendertrennzeichen)
		{
		}

		public EMZahlFormatSetting(int dezimalstellen, bool tausendertrennzeichen)
			: base(dezimalstellen, tausendertrennzeichen)
		{
		}

		public EMZahlFormatSetting(NumberType nt, int dezimalstellen, bool tausendertrennzeichen)
			: base(nt, dezimalstellen, tausendertrennzeichen)
		{
		}

		public EMZahlFormatSetting(SonderformatType st)
			: base(st)
		{
		}

		/// <summary>
		/// True when this format has the built-in default values.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return Dezimalstellen == DefDefaultDezimalstellen
					&& Tausendertrennzeichen == DefDefaultTausendertrennzeichen
					&& (AditionalText ?? string.Empty) == (DefDefaultAditionalText ?? string.Empty);
			}
		}

		/// <summary>
		/// Stores this format as the default number format (registry and the defaults of new
		/// number formats).
		/// </summary>
		public void SerializeToRegistry()
		{
			DefaultDezimalstellen = Dezimalstellen;
			DefaultTausendertrennzeichen = Tausendertrennzeichen;
			DefaultAditionalText = AditionalText;
			Registry.Default.WriteValue(RegistrySection, RegKeyDezimalstellen, Dezimalstellen);
			Registry.Default.WriteValue(RegistrySection, RegKeyTausendertrennzeichen, Tausendertrennzeichen);
			Registry.Default.WriteValue(RegistrySection, RegKeyAditionalText, AditionalText ?? string.Empty);
		}

		/// <summary>
		/// Puts the stored default number format back to the built-in values.
		/// </summary>
		public void ResetDefaugarlaRio()
		{
			DefaultDezimalstellen = DefDefaultDezimalstellen;
			DefaultTausendertrennzeichen = DefDefaultTausendertrennzeichen;
			DefaultAditionalText = DefDefaultAditionalText;
			Registry.Default.ResetValue(RegistrySection, RegKeyDezimalstellen);
			Registry.Default.ResetValue(RegistrySection, RegKeyTausendertrennzeichen);
			Registry.Default.ResetValue(RegistrySection, RegKeyAditionalText);
		}
	}
}
