/*
 * Converts drawing objects and other values to Newtonsoft JObjects. Brushes, pens and
 * IXmlSerializable objects are first written to an XML string, the root element named by an XPath
 * is located, and its tree is copied recursively. Each child node becomes a nested object under
 * its name and each attribute becomes a string property, with names passed through the
 * serializer's naming strategy. ToJsonObjectByTypeDescription builds the object from property
 * descriptors instead and serializes each value with the given serializer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Color = BriveVik.Drawing.Color;

namespace BriveVik.Easymap.App.Export.Legendenbeschreibung.JsonSerialization
{
    internal static class JsonByXmlSerialization
    {
        private static void InternalToJsonObject(string xml, string xpathRoot, JObject addTo, JsonSerializer serializer,
                                                 StringValueHandling stringValueHandling)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // SelectSingleNode takes the first match anywhere in the document; when nothing
            // matches, addTo stays empty.
            var node = (xpathRoot == null ? doc : doc.SelectSingleNode(xpathRoot));
            if (node != null)
                InternalToJsonObject(node, addTo, serializer, stringValueHandling);
        }

        private static void InternalToJsonObject(XmlNode nd, JObject addTo, JsonSerializer serializer,
                                                 StringValueHandling stringValueHandling)
        {
            // A node that is not an element adds nothing, so a text child still shows up under its
            // node name, such as "#text", as an empty object.
            if (nd == null || nd.NodeType != XmlNodeType.Element)
                return;

            // Children are added before attributes, and JObject.Add throws on a repeated key, so
            // sibling elements and attributes must have distinct names after formatting.
            foreach (XmlNode child in nd.ChildNodes)
            {
                var newNode = new JObject();
                InternalToJsonObject(child, newNode, serializer, stringValueHandling);
                string key = JsonWriterHelper.FormatForJson(child.Name, serializer);
                addTo.Add(key, newNode);
            }

            foreach (XmlAttribute attribute in nd.Attributes)
            {
                string key = JsonWriterHelper.FormatForJson(attribute.Name, serializer);
                string value = attribute.Value;
                // With a camel-case strategy, an attribute value "Solid" becomes "solid"; brushes
                // and pens use this, while obj_data values are kept as they are.
                if (stringValueHandling == StringValueHandling.ApplyNamingStrategy && value != null)
                    value = JsonWriterHelper.FormatForJson(value.ToString(), serializer);
                addTo.Add(new JProperty(key, new JValue(value)));
            }
        }

        public static JObject ToJsonObject(Brush b, JsonSerializer serializer)
        {
            string xml = b.BrushToStringRepresentation();
            var toRet = new JObject();
            InternalToJsonObject(xml, "//default_brush", toRet, serializer, StringValueHandling.ApplyNamingStrategy);
            return toRet;
        }

        public static JObject ToJsonObject(Pen p, JsonSerializer serializer)
        {
            string xml = p.PenToStringRepresentation();
            var toRet = new JObject();
            InternalToJsonObject(xml, "//default_pen", toRet, serializer, StringValueHandling.ApplyNamingStrategy);
            return toRet;
        }

        public static JObject ToJsonObject(IXmlSerializable obj, JsonSerializer serializer, IServiceProvider serviceProvider)
        {
            string xml = ObjectToStringConverter.ToXmlString(obj, serviceProvider);
            var toRet = new JObject();
            InternalToJsonObject(xml, "//obj_data", toRet, serializer, StringValueHandling.None);
            return toRet;
        }

        public static JObject ToJsonObjectByTypeDescription(object obj, JsonSerializer serializer, Predicate<PropertyDescriptor> filter)
        {
            JObject toRet = new JObject();
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj, null))
            {
                // A null filter keeps every property; properties whose value is null are left out
                // entirely.
                if (filter != null && !filter(descriptor))
                    continue;
                object value = descriptor.GetValue(obj);
                if (value == null)
                    continue;
                string key = JsonWriterHelper.FormatForJson(descriptor.Name, serializer);
                // Going through the given serializer lets its registered converters handle nested
                // values.
                JToken objVal = JToken.FromObject(value, serializer);
                toRet.Add(new JProperty(key, objVal));
            }
            return toRet;
        }
    }
}
