using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Stores one value per row, keyed by the row's key column values.
	/// </summary>
	public class RowDictionary : IXmlSerializable
	{
		protected Dictionary<string, object> values = new Dictionary<string, object>();

		public RowDictionary()
		{
		}

		/// <summary>
		/// Key columns missing from the row's table are skipped. Each value is preceded by its
		/// length, so "1","23" and "12","3" give different keys.
		/// </summary>
		protected string CalculateKey(DataRow row, DataColumn[] keyColumns)
		{
			StringBuilder sb = new StringBuilder();

			foreach (DataColumn dc in keyColumns)
			{
				if (row.Table.Columns.Contains(dc.ColumnName))
				{
					string text = row[dc.ColumnName].ToString();
					sb.Append(text.Length).Append(':').Append(text);
				}
			}

			return sb.ToString();
		}

		public void AddValue(DataRow row, DataColumn[] keyColumns, object value)
		{
			string key = CalculateKey(row, keyColumns);
			if (values.ContainsKey(key))
			{
				// A second value for the same key replaces the first.
				values[key] = value;
			}
			else
			{
				values.Add(key, value);
			}
		}

		public object GetValue(DataRow row, DataColumn[] keyColumns)
		{
			string key = CalculateKey(row, keyColumns);
			if (values.ContainsKey(key))
			{
				return values[key];
			}
			return null;
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			rh.AddCustomHandler("KeyValuePair", ReadPair);

			rh.ReadElements(null);
		}

		private void ReadPair(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			string keyStr = rh.GetAttribute("Key");
			string valueStr = rh.GetAttribute("Value");
			Type valueType = rh.GetAttribute("ValueType", typeof(string));

			// Keys are written as text by WriteXml; a duplicate key in the XML makes Add throw.
			string key = keyStr;
			// Values round-trip through ToString, so only types convertible back from their string
			// form survive reading.
			object value = Convert.ChangeType(valueStr, valueType);

			values.Add(key, value);

			rh.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

			foreach (KeyValuePair<string, object> pair in values)
			{
				wh.WriteStartElement("KeyValuePair");
				wh.WriteAttributeString("Key", pair.Key);
				wh.WriteAttributeString("Value", pair.Value.ToString());
				wh.WriteAttributeString("ValueType", pair.Value.GetType().FullName);

				wh.WriteEndElement();
			}
		}
		#endregion
	}
}
