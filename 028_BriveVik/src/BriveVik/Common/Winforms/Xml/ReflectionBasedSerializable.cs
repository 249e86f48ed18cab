/*
 * Serializes an object to XML by reflecting over its public properties that can be both read and
 * written. WriteXml stores the runtime type as the "Object_Type" attribute. It then writes simple
 * properties as attributes and, after WriteBaseClass, writes Font, Pen and Brush properties as
 * elements. ReadXml mirrors this: it creates the object from the stored type, sets attribute
 * values, then registers delayed reads for the elements. Both directions take their properties
 * from GetReflectedProperties, so reading and writing see the same set. Any other property type
 * throws NotSupportedException.
 */
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Winforms.Xml
{
    public class ReflectionBasedSerializable : IXmlSerializable
    {
        public ReflectionBasedSerializable()
        {
        }

        public ReflectionBasedSerializable(object obj)
        {
            this.Object = obj;
        }

        /// <summary>
        /// This must be set before WriteXml is called. ReadXml replaces it with a newly created
        /// instance.
        /// </summary>
        public object Object { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Liefert alle Properties, die serialisiert werden sollen.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<PropertyInfo> GetReflectedProperties()
        {
            // The runtime type is used, so properties declared on derived classes are included
            // too.
            Type t=Object.GetType();
            foreach (PropertyInfo pi in t.GetProperties())
            {
                // Properties marked with RedundantPropertyAttribute or ReadOnlyAttribute are
                // skipped in both directions.
                if (pi.CanWrite && pi.CanRead 
                    && !Attribute.IsDefined(pi, typeof(RedundantPropertyAttribute))
                    && !Attribute.IsDefined(pi, typeof(ReadOnlyAttribute))) //Read Only Properties find wir nicht schön.
                {
                    yield return pi;
                }
            }
        }

        private static bool SerializeAsAttribute(Type t)
        {
            // These properties become attributes. The string and Color branches in ReadXml and
            // WriteXml are handled inside this case. Every other attribute type is carried as a
            // double.
            return t.IsPrimitive || t.MatchType(typeof(IConvertible)) || t == typeof(Color);
        }

        public void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            // A missing or unknown type stops reading here. Otherwise Activator.CreateInstance
            // needs a public parameterless constructor on that type.
            Type type = helper.GetAttribute("Object_Type", (Type)null);

            if (type == null)
                throw new NotSupportedException("284952858: Invalid Type.");

            Object = Activator.CreateInstance(type);

            foreach (var pi in GetReflectedProperties())
            {
                if (SerializeAsAttribute(pi.PropertyType))
                {
                    object o = null;
                    if (pi.PropertyType == typeof(string))
                        o = helper.GetAttribute(pi.Name, (string)null);
                    else if (pi.PropertyType == typeof(Color))
                        o = helper.GetAttribute(pi.Name, Color.Transparent);
                    else
                    {
                        // Numeric values are read as double, with 0d passed as the fallback, and
                        // then converted to the property type. Example: an int property written as
                        // 3.0 is read as 3.0 and converted back to 3. A failed conversion throws.
                        o = helper.GetAttribute(pi.Name, 0d);
                        bool b = false;
                        o = LTConvert.TryChangeType(o, pi.PropertyType, out b);
                        if (!b)
                            throw new NotSupportedException("284952857: Property cannot be converted.");
                    }
                    // A string property is set even when the helper returns null.
                    pi.SetValue(Object, o, null);

                }
            }
            // Elements are handled in a second pass because WriteXml writes every attribute before
            // any element.
            foreach (var pi in GetReflectedProperties())
            {
                if (!SerializeAsAttribute(pi.PropertyType))
                {
                    if (pi.PropertyType == typeof(Font))
                        helper.ReadDelayed(pi.Name, (Font _f) => { pi.SetValue(Object, _f, null); });
                    else if (pi.PropertyType == typeof(Pen))
                        helper.ReadDelayed(pi.Name, (Pen _p) => { pi.SetValue(Object, _p, null); });
                    else if (pi.PropertyType == typeof(Brush))
                        helper.ReadDelayed(pi.Name, (Brush _b) => { pi.SetValue(Object, _b, null); });
                    else throw new NotSupportedException("284952853: Property of Type " + pi.PropertyType);
                }
            }

            //Throw the rest away.
            helper.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Without an object there is no type to reflect over, so writing is refused.
            if (Object == null)
                throw new InvalidOperationException("Kein Objekt gesetzt.");

            var helper = new LTXmlWriterHelper(writer);
            helper.WriteAttributeString("Object_Type", Object.GetType());

            foreach (var pi in GetReflectedProperties())
            {
                if (SerializeAsAttribute(pi.PropertyType))
                {
                    object o = pi.GetValue(Object, null);
                    if (pi.PropertyType == typeof(string))
                        helper.WriteAttributeString(pi.Name, (string)o);
                    else if (pi.PropertyType == typeof(Color))
                        helper.WriteAttributeString(pi.Name, (Color)o);
                    else
                    {
                        double d;
                        // Example: an int value 3 is written as 3.0. A value that cannot become a
                        // double throws instead of being skipped.
                        if (LTConvert.TryToDouble(o, out d))
                            helper.WriteAttributeString(pi.Name, d);
                        else
                            throw new NotSupportedException("284952852: Property of Type " + pi.PropertyType);
                    }
                }
            }

            // This is called after the last attribute and before the first element, matching the
            // two passes in ReadXml.
            helper.WriteBaseClass();

            foreach (var pi in GetReflectedProperties())
            {
                if (!SerializeAsAttribute(pi.PropertyType))
                {
                    object o = pi.GetValue(Object, null);
                    if (pi.PropertyType == typeof(Font))
                        helper.Write(pi.Name, (Font)o);
                    else if (pi.PropertyType == typeof(Pen))
                        helper.Write(pi.Name, (Pen)o);
                    else if (pi.PropertyType == typeof(Brush))
                        helper.Write(pi.Name, (Brush)o);
                    else throw new NotSupportedException("284952853: Property of Type " + pi.PropertyType);
                }
            }
        }
    }
}
