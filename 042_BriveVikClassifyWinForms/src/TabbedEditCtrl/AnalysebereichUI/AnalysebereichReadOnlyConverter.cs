/*
 * Turns ranges into display text only. It never parses, so a property using it can be shown but
 * not typed in. Each end goes through ComparableConverter, or through the value's own ToString
 * when no converter is set. Open ends change the form: Von 5 with a null Bis gives '≥5', a null
 * Von with Bis 7 gives '≤7', and two null ends give an empty string.
 */
using System;
using System.ComponentModel;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI
{
  /// <summary>
  /// konvertiert einen Analysebereich in einen String der Form
  /// "von...bis", wobei die einzelnen Enden den ComparableConverter
  /// verwenden
  /// </summary>
  internal class AnalysebereichReadOnlyConverter : TypeConverter
  {
    public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType )
    {
      return false;
    }


    public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
    {
      return destinationType == typeof( String );
    }


    public TypeConverter ComparableConverter
    {
      get;
      set;
    }


    /// <summary>
    /// Null stays null so that ConvertTo can tell an open end apart from one whose text is empty.
    /// </summary>
    private string ToString( IComparable c )
    {
      if (c == null)
        return null;
      if (ComparableConverter != null)
        return ComparableConverter.ConvertToString( c );
      return c.ToString();
    }


    public override object ConvertTo( ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
       object value, Type destinationType )
    {
      if (destinationType != typeof( String ))
        return null; // kind of void or error...

      string von = null;
      string bis = null;
      // A value of any other type is treated like a range with both ends open, and it yields an
      // empty string.
      if (value is Analysebereich)
      {
        var v = (Analysebereich)value;
        von = ToString( v.Von );
        bis = ToString( v.Bis );
      }
      if (von != null && bis != null)
        return von + "..." + bis;
      if (von != null && bis == null)
        return "≥" + von;
      if (bis != null && von == null)
        return "≤" + bis;
      return string.Empty;
    }
  }
}
