using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Xml.Schema;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using System.Xml.Serialization;
using System.Xml;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Data.FormatSettings
{
  /// <summary>
  /// Basisklasse aller von FormatSettingsControl-verwendeten Settings
  /// 
  /// Änderungen:
  /// 26.07.2008
  /// - IXmlSerializable -> Ermöglicht Konfigurationspeicherung
  /// - ICloneable -> Erlaubt Klonen von Formateinstellungen
  /// </summary>
  public abstract class BaseFormatSetting : System.ComponentModel.TypeConverter, IFormatSetting, IFormatName, IFormatAlignment, IFormatString, IXmlSerializable, ICloneable
  {

    #region IFormatName

    /// <summary>
    /// Name der Einstellung
    /// </summary>
    public abstract string Name { get; }

    #endregion

    #region IFormatType

    /// <summary>
    /// Hält die Liste der unterstützten Typen
    /// </summary>
    public abstract Type[] SupportedTypes { get; }

    /// <summary>
    /// Überprüft ob der Typ unterstützt wird
    /// </summary>
    public abstract bool IsTypeSupported(Type t);

    #endregion

    #region BaseFormatSetting

    /// <summary>
    /// Hält den Typen der immer unterstützt wird
    /// </summary>
    public abstract Type DefaultType { get; }

    /// <summary>
    /// Gibt die Ausrichtung der anzuzeigenden Elemente an
    /// </summary>
    public abstract FormatAlignment FormatAlignment { get; }

    /// <summary>
    /// Hält den FormatierungsString
    /// </summary>
    public abstract string FormatString { get; }

    /// <summary>
    /// Speichert den internen Zustand der Einstellung als String
    /// </summary>
    /// <returns></returns>
    public abstract string SaveState();

    /// <summary>
    /// Lädt den internen Zustand der Einstellung mittels eines Strings
    /// </summary>
    /// <param name="val"></param>
    public abstract void LoadState(string val);

    /// <summary>
    /// Setzt den Zustand der Einstellung zurück
    /// </summary>
    public abstract void Clear();

    /// <summary>
    /// Formatiert das Objekt einzeln
    /// </summary>
    /// <param name="o"></param>
    /// <param name="formatProvider"></param>
    /// <returns></returns>
    protected virtual string InternalFormat(object o, IFormatProvider formatProvider)
    {
      // Null stays null rather than becoming an empty string; Format passes this through.
      if (o == null)
      {
        return null;
      }
      if (o is IFormattable)
      {
        // Only IFormattable values see FormatString and the provider; any other value uses its
        // plain ToString.
        return ((IFormattable)o).ToString(FormatString, PrepareFormatProvider(formatProvider));
      }
      return o.ToString();
    }

    /// <summary>
    /// Erstellt einen Formatprovider der für das Formatting verwendet wird
    /// </summary>
    /// <param name="formatProvider"></param>
    /// <returns></returns>
    protected virtual IFormatProvider PrepareFormatProvider(IFormatProvider formatProvider)
    {
      return formatProvider;
    }

    /// <summary>
    /// Formatiert das Objekt
    /// </summary>
    public string Format(object o, IFormatProvider formatProvider)
    {
      // Array items are joined with ", " and each formatted alone; a null item adds nothing but
      // still gets a separator after the first output.
      if (o is Array)
      {
        StringBuilder sb = new StringBuilder();
        foreach (object oo in ((Array)o))
        {
          // Tests the built text, not the item index, so an empty first result puts no comma
          // before the second.
          if (sb.Length > 0)
          {
            sb.Append(", ");
          }
          sb.Append(InternalFormat(oo, formatProvider));
        }
        return sb.ToString();
      }
      return InternalFormat(o, formatProvider);
    }

    #endregion

    #region TypeConverter

    /// <summary>
    /// Kann keinen Wert aus Sourcetype holen
    /// </summary>
    /// <param name="context"></param>
    /// <param name="sourceType"></param>
    /// <returns></returns>
    public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
    {
      // This base accepts no source type, yet ConvertFrom still lets null and strings through
      // unchanged.
      return false;
    }

    /// <summary>
    /// Gibt null oder Strings unverändert zurück
    /// </summary>
    /// <returns></returns>
    public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value == null || value is String)
      {
        return value;
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// string wird unterstützt
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
    public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof (string);
    }

    /// <summary>
    /// Formatiert Wert mittels Format nach
    /// </summary>
    /// <param name="context"></param>
    /// <param name="destinationType"></param>
    /// <returns></returns>
    public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      //
      // Nur auf String umwandeln
      //
      if (destinationType != typeof (String))
      {
        // Any target other than string yields null instead of throwing.
        return null;
      }
      // The culture serves as the format provider, so culture-based format strings follow it.
      return Format(value, culture);
    }

    #endregion

    #region IXmlSerializable-Implementation

    /// <summary>
    /// Wird von XmlSerializer verwendet
    /// </summary>
    /// <returns>Gibt NULL zurück</returns>
    public XmlSchema GetSchema()
    {
      return null;
    }

    /// <summary>
    /// Load - Zustand von Konfiguration laden
    /// </summary>
    public virtual void ReadXml(XmlReader reader)
    {
      // The base keeps no state of its own; it only reads over its elements so a subclass reader
      // can continue.
      LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
      helper.ReadElements(null);
    }

    /// <summary>
    /// Save - Zustand in Konfiguration speichern
    /// </summary>
    public virtual void WriteXml(XmlWriter writer)
    {
      LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
      helper.WriteBaseClass(null);
    }

    #endregion

    #region ICloneable

    /// <summary>
    /// Erstellt einen Clone von sich selbst
    /// </summary>
    public object Clone()
    {
      // Cloning goes through SaveState/LoadState, so only what SaveState writes is copied; the
      // type needs a public parameterless constructor.
      string s = SaveState();
      BaseFormatSetting bfs = (BaseFormatSetting)Activator.CreateInstance(this.GetType());
      bfs.LoadState(s);
      return bfs;
    }

    #endregion

    /// <summary>
    /// gibt potenziell Name aus
    /// </summary>
    public override string ToString()
    {
      return Name;
    }
  }
}
