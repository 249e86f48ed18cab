/*
 * Converts a flags value to and from text, using a table of bit values and descriptions plus
 * optional exclusive values that are shown and parsed only as a whole. Parsing first tries the
 * whole trimmed text against the exclusive descriptions, then splits on '+' and ORs the values of
 * every part that matches. Formatting tries a zero entry, then an exact exclusive match, then
 * joins every overlapping value with " + ", so formatted text parses back. Values are held as int,
 * and parsing returns a boxed int.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BriveVik.Common.TypeConverter
{
  public class FlagsKlartextTypeConverter : System.ComponentModel.TypeConverter
  {
    /// <summary>
    /// Parallel arrays: m_Descriptions[i] names m_Values[i], and the exclusive pair works the same
    /// way.
    /// </summary>
    protected string[] m_Descriptions;
    protected int[] m_Values;
    protected string[] m_ExclusiveDescriptions;
    protected int[] m_ExclusiveValues;
    private Type m_type;

    public FlagsKlartextTypeConverter(Type type, object[] oValues, string[] descriptions, bool readOnly)
      : this(type, oValues, descriptions, (object[]) null, (string[]) null, readOnly)
    {
    }

    /// <summary>
    /// Each value is an int or a 32-bit enum (a uint enum's bits are taken as they are). Only the
    /// first pair is checked for equal length; the exclusive arrays must be parallel as well.
    /// </summary>
    public FlagsKlartextTypeConverter(Type type, object[] oValues, string[] descriptions, object[] exclusiveValues, string[] exclusiveDescriptions, bool readOnly)
    {
      BriveVik.Common.Logging.TraceHelper.Assert(oValues.Length == descriptions.Length, false);
      this.m_type = type;
      this.m_Descriptions = descriptions;
      // Truncating the Int64 keeps the low 32 bits; e.g. a uint flag 0x80000000 becomes
      // int.MinValue and still tests the same bit.
      this.m_Values = Enumerable.ToArray<int>(Enumerable.Select<object, int>(oValues, v => unchecked((int) Convert.ToInt64(v))));
      this.m_ExclusiveValues = exclusiveValues != null ? Enumerable.ToArray<int>(Enumerable.Select<object, int>(exclusiveValues, v => unchecked((int) Convert.ToInt64(v)))) : (int[])null;
      this.m_ExclusiveDescriptions = exclusiveDescriptions;
      this.ReadOnly = readOnly;
    }

    public int[] GetExclusiveValues()
    {
      // Returns the field itself, so a caller that changes the array changes this converter.
      return this.m_ExclusiveValues;
    }

    public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      // Flag values come first and exclusive values after; the list is not exclusive, so free
      // combined text is also allowed.
      List<int> values = new List<int>((IEnumerable<int>) this.m_Values);
      if (this.m_ExclusiveValues != null)
        values.AddRange((IEnumerable<int>) this.m_ExclusiveValues);
      return new System.ComponentModel.TypeConverter.StandardValuesCollection((ICollection) values);
    }

    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }

    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
    {
      return false;
    }

    public bool ReadOnly { get; set; }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Read-only turns off parsing from every source type, not only from string.
      if (this.ReadOnly)
        return false;
      if (sourceType == typeof (string))
        return true;
      return base.CanConvertFrom(context, sourceType);
    }

    protected char Separator
    {
      get
      {
        return '+';
      }
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      switch (value as string)
      {
        case null:
          // Non-string input goes to the base converter.
          return base.ConvertFrom(context, culture, value);
        default:
          string valueText = (string)value;
          if (this.m_ExclusiveDescriptions != null)
          {
            for (int index = 0; index < this.m_ExclusiveDescriptions.Length; ++index)
            {
              // An exclusive description must match the whole trimmed input exactly, case
              // included.
              if (this.m_ExclusiveDescriptions[index] == valueText.Trim())
                return this.m_ExclusiveValues[index];
            }
          }
          string[] descriptionParts = (valueText).Split(new char[1]
          {
            this.Separator
          });
          // Parts that match no description are skipped, so unknown text or an empty string gives
          // 0; e.g. with A=1 and C=4, "A + C" gives 5 and "A + X" gives 1.
          int combinedValue = 0;
          for (int index1 = 0; index1 < descriptionParts.Length; ++index1)
          {
            string partText = descriptionParts[index1].Trim();
            for (int index2 = 0; index2 < this.m_Descriptions.Length; ++index2)
            {
              // Every description equal to the part contributes, so duplicate descriptions OR all
              // of their values.
              if (this.m_Descriptions[index2] == partText)
                combinedValue |= this.m_Values[index2];
            }
          }
          return combinedValue;
      }
    }

    protected virtual bool CompareObjects(object objStandardValue, object objValue)
    {
      return object.Equals(objStandardValue, objValue);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      if (!(destinationType == typeof (string)))
        return base.ConvertTo(context, culture, value, destinationType);
      StringBuilder stringBuilder = new StringBuilder();
      int flagsValue = Convert.ToInt32(value);
      // Zero has no bits to list, so it uses the first description whose value is 0; without one
      // it falls through and yields an empty string unless an exclusive value is 0.
      if (flagsValue == 0)
      {
        for (int index = 0; index < this.m_Values.Length; ++index)
        {
          if (this.m_Values[index] == 0)
            return this.m_Descriptions[index];
        }
      }
      if (this.m_ExclusiveValues != null)
      {
        for (int index = 0; index < this.m_ExclusiveValues.Length; ++index)
        {
          // Exclusive values need an exact match, so a value with extra bits is listed as separate
          // flags instead.
          if (this.m_ExclusiveValues[index] == flagsValue)
            return this.m_ExclusiveDescriptions[index];
        }
      }
      // Lists every value that shares any bit with flagsValue. A multi-bit value is listed as soon as one
      // of its bits is set.
      for (int index = 0; index < this.m_Values.Length; ++index)
      {
        if ((this.m_Values[index] & flagsValue) != 0)
        {
          // Writes " + " between names, which ConvertFrom splits on and trims back.
          if (stringBuilder.Length > 0)
            stringBuilder.AppendFormat(" {0} ", (object) this.Separator);
          stringBuilder.AppendFormat(this.m_Descriptions[index], Array.Empty<object>());
        }
      }
      return stringBuilder.ToString();
    }
  }
}
