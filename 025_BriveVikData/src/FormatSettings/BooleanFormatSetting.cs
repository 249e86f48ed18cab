using System;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
  /// <summary>
  /// TypeConverter für Booleans
  /// </summary>
  public class BooleanFormatSetting : BaseFormatSetting
  {

    /// <summary>
    /// Erstellt einen neuen Booleanconverter
    /// </summary>
    public BooleanFormatSetting()
    {
    }

    /// <summary>
    /// Formatiert das Objekt
    /// </summary>
    /// <param name="o"></param>
    /// <param name="formatProvider"></param>
    /// <returns></returns>
    protected override string InternalFormat(object o, IFormatProvider formatProvider)
    {
      // Only real booleans are mapped to the yes/no resource texts; every other value goes to the
      // base formatting.
      if (o is Boolean)
      {
        //
        // Wenn Boolean dann auf Ja / Nein Mappen
        //
        if (!((Boolean)o))
        {
          return Common.FormatSettings.FormatSettings_Resources.boolFalse;
        }
        return Common.FormatSettings.FormatSettings_Resources.boolTrue; 
      }
      //
      // In jedem anderen Fall ist die Basismethode fürs formatieren zuständig
      //
      return base.InternalFormat(o, formatProvider);
    }

    #region BaseFormatSetting

    /// <summary>
    /// Setzt auf Standardeinstellungen zurück // NO OPERATION
    /// </summary>
    public override void Clear()
    {
    }

    /// <summary>
    /// Gibt den Einstellungsnamen // Ja/Nein
    /// </summary>
    public override string Name
    {
      get
      {
        return Common.FormatSettings.FormatSettings_Resources.JaNein;
      }
    }

    /// <summary>
    /// Liefert die unterstützen Typen mittels bool
    /// </summary>
    public override Type[] SupportedTypes
    {
      get
      {
        return new Type[] { typeof(bool) };
      }
    }

    /// <summary>
    /// Prüft ob der Typ unterstützt wird
    /// </summary>
    public override bool IsTypeSupported(Type t)
    {
      // A type counts as supported when it equals or derives from a listed type.
      foreach (Type s in SupportedTypes)
      {
        if (t.IsSubclassOf(s) || s == t)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Gibt den Standardtypen // bool
    /// </summary>
    public override Type DefaultType
    {
      get
      {
        return typeof(bool);
      }
    }

    /// <summary>
    /// Zentriert
    /// </summary>
    public override FormatAlignment FormatAlignment
    {
      get
      {
        return FormatAlignment.Center;
      }
    }

    /// <summary>
    /// Keine Formateinstellung bei bool vorhanden
    /// </summary>
    public override string FormatString
    {
      get
      {
        string s = String.Empty;
        return s;
      }
    }

    /// <summary>
    /// Einstellungen können nicht geladen werden
    /// </summary>
    public override void LoadState(string val)
    {
    }

    /// <summary>
    /// Einstellungen können nicht gespeichert werden
    /// </summary>
    public override string SaveState()
    {
      // No state is kept, so a clone is simply a new instance.
      return String.Empty;
    }

    /// <summary>
    /// Gibt Namen aus
    /// </summary>
    public override string ToString()
    {
      return Name;
    }

    #endregion

    #region TypeConverter

    /// <summary>
    /// Kann String konvertieren
    /// </summary>
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
    {
      // Only strings convert; ConvertFrom returns null for other input instead of throwing.
      if (sourceType != typeof(string))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Parst einen String
    /// </summary>
    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      if (!(value is String))
      {
        return null;
      }
      return sConvertFromString((string) value);
    }

    /// <summary>
    /// Parst einen String
    /// </summary>
    public static object sConvertFromString(String sVal)
    {
      // Null or empty gives null, not false, so an empty cell stays empty.
      if (String.IsNullOrEmpty(sVal))
      {
        return null;
      }
      // Case-insensitive; "1" and "-1" both count as true; any other text, even unknown, gives
      // false.
      if (String.Equals(sVal, "true", StringComparison.OrdinalIgnoreCase) 
        || String.Equals(sVal, "wahr", StringComparison.OrdinalIgnoreCase)
        || String.Equals(sVal, "ja", StringComparison.OrdinalIgnoreCase)
        || String.Equals(sVal, "yes", StringComparison.OrdinalIgnoreCase)
        || String.Equals(sVal, "1", StringComparison.OrdinalIgnoreCase)
        || String.Equals(sVal, "-1", StringComparison.OrdinalIgnoreCase)
        )
      {
        return true;
      }
      return false;
    }

    #endregion
  }

}
