/*
 * A named, cloneable, XML-serializable format that lists its supported types and a default type,
 * formats objects, and saves, loads or clears its state as a string.
 */
using System;
using System.Xml.Serialization;

namespace BriveVik.Data
{
  public interface IFormatSetting : IFormatName, BriveVik.Common.TypeConverter.IFormatAlignment, IFormatString, IXmlSerializable, ICloneable
  {
    Type[] SupportedTypes { get; }
    bool IsTypeSupported(Type t);

    Type DefaultType { get; }

    string Format(object o, IFormatProvider formatProvider);

    string SaveState();
    void LoadState(string val);
    void Clear();
  }
}
