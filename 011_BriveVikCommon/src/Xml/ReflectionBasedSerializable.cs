/*
 * Wraps any object and writes its readable and writable public properties to XML by reflection, or
 * rebuilds such an object from XML. Simple values go into attributes and Font, Pen and Brush into
 * child elements; any other property type throws NotSupportedException. The concrete type is
 * stored in the Object_Type attribute, and reading creates it through its parameterless
 * constructor.
 */
using System;
using BriveVik.Common.Graphics;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml
{
	public class ReflectionBasedSerializable : IXmlSerializable
	{
		public ReflectionBasedSerializable()
		{}

		public ReflectionBasedSerializable(object obj)
		{
			Object = obj;
		}

		public object Object { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		IEnumerable<PropertyInfo> GetReflectedProperties()
		{
			System.Type type = Object.GetType();
			foreach (PropertyInfo pi in type.GetProperties())
			{
				// IsDefined checks only whether the attribute is present, so a property marked
				// ReadOnly(false) is also skipped.
				if (pi.CanWrite && pi.CanRead && !Attribute.IsDefined(pi, typeof(BriveVik.Common.PropertyGrid.RedundantPropertyAttribute)) && !Attribute.IsDefined(pi, typeof(System.ComponentModel.ReadOnlyAttribute)))
				{
					yield return pi;
				}
			}
		}

		private static bool SerializeAsAttribute(System.Type t)
		{
			// Strings, Color and whatever MatchType accepts as IConvertible become attributes;
			// everything else must be Font, Pen or Brush.
			return (t.IsPrimitive || ComponentModel.LTComponentHelper.MatchType(t, typeof(System.IConvertible)) || t == typeof(BriveVik.Drawing.Color));
		}

		#region IXmlSerializable Member
		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			System.Type type = helper.GetAttribute("Object_Type", (System.Type)null);
			if (type == null)
				throw new System.NotSupportedException("284952858: Invalid Type.");
			// Needs a public parameterless constructor on the stored type.
			Object = System.Activator.CreateInstance(type);

			#region Attribute
			foreach (PropertyInfo pi in GetReflectedProperties())
			{
				if (SerializeAsAttribute(pi.PropertyType))
				{
					object prpV = null;
					if (pi.PropertyType == typeof(string))
						prpV = helper.GetAttribute(pi.Name, (string)null);
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Color))
						prpV = helper.GetAttribute(pi.Name, BriveVik.Drawing.Color.Transparent, false);
					else
					{
						// Numbers go through double on both sides: an int 5 is written as 5, read
						// back as 5.0 and converted to int; a missing attribute yields 0.0 before
						// conversion.
						prpV = helper.GetAttribute(pi.Name, 0.0);
						bool bOk = true;
						prpV = BriveVik.Common.Conversion.LTConvert.TryChangeType(prpV, pi.PropertyType, out bOk);
						if (!bOk)
							throw new System.NotSupportedException("284952857: Property cannot be converted.");
					}
					pi.SetValue(Object, prpV, null);
				}
			}
			#endregion Attribute

			#region Complex properties
			// Runs as a second pass, so every attribute has been applied before any element setter
			// is registered.
			foreach (PropertyInfo pi in GetReflectedProperties())
			{
				if (!SerializeAsAttribute(pi.PropertyType))
				{
					if (pi.PropertyType == typeof(BriveVik.Drawing.Font))
						helper.ReadDelayed(pi.Name, (BriveVik.Drawing.Font f) => pi.SetValue(Object, f, null));
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Pen))
						helper.ReadDelayed(pi.Name, (BriveVik.Drawing.Pen p) => pi.SetValue(Object, p, null));
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Brush))
						helper.ReadDelayed(pi.Name, (BriveVik.Drawing.Brush b) => pi.SetValue(Object, b, null));
					else
						throw new System.NotSupportedException("284952853: Property of Type " + pi.PropertyType);
				}
			}
			#endregion Complex properties
			// Called last, after a setter has been registered for every complex property.
			helper.ReadElements();
		}

		public void WriteXml(XmlWriter writer)
		{
			if (Object == null)
				throw new System.InvalidOperationException("Kein Objekt gesetzt.");

			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			// All attributes are written before WriteBaseClass and the child elements, because
			// XmlWriter accepts attributes only before an element's content.
			helper.WriteAttributeString("Object_Type", Object.GetType());

			#region Attribute
			foreach (PropertyInfo pi in GetReflectedProperties())
			{
				if (SerializeAsAttribute(pi.PropertyType))
				{
					object prpV = pi.GetValue(Object, null);
					if (pi.PropertyType == typeof(string))
						helper.WriteAttributeString(pi.Name, (string)prpV);
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Color))
						helper.WriteAttributeString(pi.Name, (BriveVik.Drawing.Color)prpV);
					else
					{
						double dblValue;
						if (BriveVik.Common.Conversion.LTConvert.TryToDouble(prpV, out dblValue))
							helper.WriteAttributeString(pi.Name, dblValue);
						else
							throw new System.NotSupportedException("284952852: Property of Type " + pi.PropertyType);
					}
				}
			}
			#endregion Attribute

			#region Complex properties
			helper.WriteBaseClass();
			foreach (PropertyInfo pi in GetReflectedProperties())
			{
				if (!SerializeAsAttribute(pi.PropertyType))
				{
					object prpV = pi.GetValue(Object, null);
					if (pi.PropertyType == typeof(BriveVik.Drawing.Font))
						helper.Write(pi.Name, (BriveVik.Drawing.Font)prpV);
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Pen))
						helper.Write(pi.Name, (BriveVik.Drawing.Pen)prpV);
					else if (pi.PropertyType == typeof(BriveVik.Drawing.Brush))
						helper.Write(pi.Name, (BriveVik.Drawing.Brush)prpV);
					else
						throw new System.NotSupportedException("284952853: Property of Type " + pi.PropertyType);
				}
			}
			#endregion Complex properties
		}
		#endregion IXmlSerializable Member
	}
}
