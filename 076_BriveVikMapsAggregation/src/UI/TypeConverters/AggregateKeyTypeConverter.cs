/*
 * Converts aggregate keys to and from display text, leaving the actual formatting to handlers
 * attached to the static FormattingKey and ExtractingKey events. Those events are shared by every
 * converter instance. ConvertTo and ConvertFrom take the structure from the Struktur property, or
 * else from a context instance that implements IStructureBound, and pass it to the handlers.
 * Without handlers, a key is shown as its current-culture string and extraction returns the text
 * itself.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.Data;

namespace BriveVik.Maps.Aggregation.UI.TypeConverters
{
  /// <summary>
  /// Anzeige von Distriktschlüsseln. Die Formatierung (z. B. hierarchische Schlüssel mit Trennzeichen) wird
  /// über die statischen Ereignisse <see cref="FormattingKey"/> und <see cref="ExtractingKey"/> von außen
  /// eingehängt; ohne Handler bleibt der Schlüssel, wie er ist.
  /// </summary>
  public class AggregateKeyTypeConverter : TypeConverter
  {
    public delegate void FormatEventHandler(object sender, FormatEventArgs e);

    public class FormatEventArgs : EventArgs
    {
      public FormatEventArgs(AggregationStructure struktur, object key, string formattedKey)
      {
        Struktur = struktur;
        Key = key;
        FormattedKey = formattedKey;
      }

      /// <summary>Struktur des Schlüssels; kann null sein.</summary>
      public AggregationStructure Struktur { get; private set; }
      /// <summary>
      /// This is settable so that ExtractingKey handlers can replace the text with the parsed key.
      /// </summary>
      public object Key { get; set; }
      public string FormattedKey { get; set; }
    }

    /// <summary>Beim Formatieren eines Schlüssels; Handler ändern <see cref="FormatEventArgs.FormattedKey"/>.</summary>
    public static event FormatEventHandler FormattingKey;

    /// <summary>Beim Zurückgewinnen eines Schlüssels aus seiner Anzeige; Handler setzen <see cref="FormatEventArgs.Key"/>.</summary>
    public static event FormatEventHandler ExtractingKey;

    public AggregateKeyTypeConverter()
    {
    }

    public AggregateKeyTypeConverter(AggregationStructure struktur)
    {
      Struktur = struktur;
    }

    public AggregationStructure Struktur { get; set; }

    public static string FormatKey(AggregationStructure struktur, object key)
    {
      // Null and DBNull show as empty text, and no handler is consulted.
      if (key == null || key is DBNull)
        return string.Empty;
      var e = new FormatEventArgs(struktur, key, Convert.ToString(key, CultureInfo.CurrentCulture));
      // All handlers share one args object, so each sees the FormattedKey left by the previous
      // one; with no handler attached, the culture text is returned.
      FormattingKey?.Invoke(null, e);
      return e.FormattedKey;
    }

    public static object ExtractKey(AggregationStructure struktur, string formattedKey)
    {
      if (formattedKey == null)
        return null;
      // Key starts out as the text, so without a handler ExtractKey returns the string unchanged.
      var e = new FormatEventArgs(struktur, formattedKey, formattedKey);
      ExtractingKey?.Invoke(null, e);
      return e.Key;
    }

    private AggregationStructure GetStruktur(ITypeDescriptorContext context)
    {
      // An explicitly set structure wins over the context; otherwise the structure comes from the
      // edited instance, or is null.
      if (Struktur != null)
        return Struktur;
      var sb = context == null ? null : context.Instance as IStructureBound;
      return sb == null ? null : sb.Struktur;
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // Every value goes through FormatKey, so a null value displays as empty text.
      if (destinationType == typeof(string))
        return FormatKey(GetStruktur(context), value);
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      var s = value as string;
      // Only strings are extracted; other source types go to the base converter.
      if (s != null)
        return ExtractKey(GetStruktur(context), s);
      return base.ConvertFrom(context, culture, value);
    }
  }
}
