using System;
using System.ComponentModel;
using System.Globalization;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using System.Xml.Serialization;
using System.Xml;

namespace BriveVik.Data.FormatSettings
{
  /// <summary>
  /// Diese Klasse implementiert die Typen von verschienenden Darstellung von DateTimeVariablen
  /// </summary>
  public class DateTimeFormatSetting : BaseFormatSetting
  {

    /// <summary>
    /// Holds the cached format string; null means it must be built again from _FormatType.
    /// </summary>
    private DateTimeFormatType _FormatType;
    private string _FormatString;

    public DateTimeFormatSetting()
    {
      // Goes through the property so the cache is cleared along with the type.
      FormatType = DateTimeFormatType.Default;
    }

    /// <summary>
    /// Gibt den Formattyp an
    /// </summary>
    public DateTimeFormatType FormatType
    {
      get
      {
        return _FormatType;
      }
      set
      {
        // Every type change must clear the cache, or FormatString keeps returning the old format.
        _FormatType = value;
        Invalidate();
      }
    }

    #region BaseFormatSetting

    /// <summary>
    /// Gibt den Standardtypen // DateTime
    /// </summary>
    public override Type DefaultType
    {
      get
      {
        return typeof(DateTime);
      }
    }

    /// <summary>
    /// Rechtsbündig
    /// </summary>
    public override FormatAlignment FormatAlignment
    {
      get
      {
        return FormatAlignment.Right;
      }
    }

    /// <summary>
    /// Liefert den Namen der Einstellung
    /// </summary>
    public override string Name
    {
      get
      {
        return Common.FormatSettings.FormatSettings_Resources.DateTimeFormatName;
      }
    }

    /// <summary>
    /// Liefert die unterstützen Typen mittels DateTime
    /// </summary>
    public override Type[] SupportedTypes
    {
      get
      {
        return new Type[]{typeof (DateTime)};
      }
    }

    /// <summary>
    /// Setzt die Einstellungen auf starndards zurück
    /// </summary>
    public override void Clear()
    {
      FormatType = DateTimeFormatType.Default;
      // Setting FormatType already clears the cache; the second call changes nothing.
      Invalidate();
    }

    /// <summary>
    /// Soll aufgerufen werden wenn der Format geändert wird.
    /// Invalidated internen Buffer
    /// </summary>
    protected virtual void Invalidate()
    {
      _FormatString = null;
    }

    /// <summary>
    /// Prüft ob der Typ unterstützt wird
    /// </summary>
    public override bool IsTypeSupported(Type t)
    {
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
    /// Gibt Formatstring aus
    /// </summary>
    public override string FormatString
    {
      // Built on first use and cached until Invalidate; a type without a case stays null and gets
      // built again each time.
      get
      {
        if (_FormatString != null)
        {
          return _FormatString;
        }
        switch (FormatType)
        {
          case DateTimeFormatType.Default:
            //
            // Tag.Monat.Jahr
            //
            _FormatString = "d";
            break;
          case DateTimeFormatType.DatumLang:
            //
            // langer Tagesname, Tag Monatsname Jahr
            //
            _FormatString = "D";
            break;
          case DateTimeFormatType.DatumUhrzeit:
            //
            // Tag.Monat.Jahr Stunde:Minute
            //
            _FormatString = "g";
            break;
          case DateTimeFormatType.DatumUhrzeitLang:
            //
            // langer Tagesname, Tag Monatsname Jahr Stunde:Minute:Sekunde
            //
            _FormatString = "F";
            break;
          case DateTimeFormatType.UhrzeitLang:
            //
            // Stunde:Minute:Sekunde
            //
            _FormatString = "T";
            break;
          case DateTimeFormatType.UhrzeitKurz:
            //
            // Stunde:Minute
            //
            _FormatString = "t";
            break;
          case DateTimeFormatType.ISOKurz:
            //
            // Jahr-Monat-Tag
            //
            _FormatString = "yyyy-MM-dd";
            break;
          case DateTimeFormatType.ISOLang:
            //
            // Jahr-Monat-Tag Stunde:Minute:Sekunde
            //
            _FormatString = "yyyy-MM-dd HH:mm:ss";
            break;
          case DateTimeFormatType.DatumMonatJahr:
            //
            // Monatsname Tag
            //
            _FormatString = "m";
            break;
          case DateTimeFormatType.DatumJahrMonat:
            //
            // Monat Jahr
            //
            _FormatString = "y";
            break;
        }
        return _FormatString;
      }
    }

    /// <summary>
    /// Bitte überschreiben, wenn weitere Parameter zu speichern sind.
    /// </summary>
    /// <param name="val"></param>
    public override void LoadState(string val)
    {
      // Null or empty keeps the current state rather than resetting it.
      if (String.IsNullOrEmpty(val))
      {
        return;
      }
      LTXmlReaderHelper.DeserializeSerializableObject(this, val);
    }

    /// <summary>
    /// Bitte überschreiben, wenn weitere Parameter zu speichern sind.
    /// </summary>
    /// <returns></returns>
    public override string SaveState()
    {
      return LTXmlWriterHelper.SerializeSerializableObject(this);
    }

    #endregion

    #region TypeConverter

    /// <summary>
    /// Holt aus string-Quelle
    /// </summary>
    /// <param name="context"></param>
    /// <param name="sourceType"></param>
    /// <returns></returns>
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
    {
      if (sourceType != typeof(string))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Holt aus string-Quelle
    /// </summary>
    /// <returns></returns>
    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      //
      // Falsche Quelle
      //
      if (!(value is String))
      {
        return null;
      }
      //
      // Datum parsen
      //
      if (DateTime.TryParse((string) value, culture, DateTimeStyles.AllowInnerWhite | DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AssumeLocal, out DateTime dt))
      {
        return dt;
      }
      return null;
    }


    #endregion

    #region IXmlSerializable-Implementation

    /// <summary>
    /// Load - Zustand von Konfiguration laden
    /// </summary>
    public override void ReadXml(XmlReader reader)
    {
      LTXmlReaderHelper helper = reader.LTReader();
      // The current type is the default, so a missing "Format" attribute leaves it as it is; the
      // setter clears the cache.
      FormatType = (DateTimeFormatType)helper.GetAttribute("Format", _FormatType);
      // The attribute must be read before the elements, since the reader moves on once they are
      // read.
      helper.ReadElements(base.ReadXml);
    }

    /// <summary>
    /// Save - Zustand in Konfiguration speichern
    /// </summary>
    public override void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = writer.LTWriter();
      // Written as an attribute to match ReadXml; renaming "Format" breaks loading saved settings.
      helper.WriteAttributeString("Format", _FormatType);
      helper.WriteBaseClass(base.WriteXml);
    }

    #endregion
  }
}
