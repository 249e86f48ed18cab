using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Maps.Aggregation.AggregateData;

using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.AggregateData
{
  /// <summary>
  /// IKeySchema that uses a TypeConverter for converting database-actual keys to schematic ones.
  /// 
  /// This class is internal for a reason: the AdaptToSchema uses the TypeConverter in a way
  /// that is inconsistent with the rest of it; we are not sure the results are sane at all.
  /// Therefore, we normally don't want anyone to rely on this functioning, but it
  /// throws exceptions on every occasion where we might have a weird result.
  /// </summary>
  internal class TypeConverterKeySchema : IKeySchema, System.Xml.Serialization.IXmlSerializable
  {
    public TypeConverterKeySchema()
    {
      // nothing here
    }

    public TypeConverter KeySchemaConverter
    {
      get;
      set;
    }

    #region IKeySchema

    /// <summary>
    /// Throws instead of returning the key unchanged when no converter is set.
    /// </summary>
    public object AdaptToSchema(object obj)
    {
      if (KeySchemaConverter == null)
        throw new InvalidOperationException("KeySchemaConverter == null");

      // it is completely unclear what the usual types are for obj or where AdaptToSchema is called at all.
      // however, for now and January 2016 ArcMap export, and 2015 Easymap version,
      // we are going to assume that conversion to invariant string is always the right thing to do.

      return KeySchemaConverter.ConvertToInvariantString(obj);
    }

    #endregion IKeySchema

    #region IXmlSerializable Members

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      var rb = new LTXmlReaderHelper(reader);
      rb.ReadElements(null);

      // The current converter is passed in as the target, so an existing instance may be filled in
      // place.
      KeySchemaConverter = rb.Read("KeyTypeConverter", KeySchemaConverter as IXmlSerializable) as TypeConverter;
    }

    public void WriteXml(XmlWriter writer)
    {
      var wb = new LTXmlWriterHelper(writer);
      wb.WriteBaseClass(null);

      var ixs = KeySchemaConverter as IXmlSerializable;

      // A converter that is not IXmlSerializable is not written; after a reload KeySchemaConverter
      // is null, and AdaptToSchema throws.
      if (ixs != null)
        wb.Write("KeyTypeConverter", ixs);
    }

    #endregion IXmlSerializable Members

    #region ICloneable Members

    public object Clone()
    {
      // The clone goes through WriteXml/ReadXml, so it loses any converter that cannot be
      // serialized.
      return SerializationBasedClone.CloneBySerialization(this);
    }

    #endregion ICloneable Members
  }
}
