/*
 * Matches one column against several values by running the single-value base evaluation once per
 * value. The value list is stored in XML as a count plus numbered Item_ elements beside the base
 * data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Xml.Special;

namespace BriveVik.Easymap.Controls.GridControl
{
  /// <summary>
  /// Der Filter, der eine Spalte mit mehreren Werten vergleicht
  /// </summary>
  internal class MultiSimpleFilterExpression: SimpleFilterExpression
  {
		string[] m_values = null;

    public MultiSimpleFilterExpression()
    { }

    public MultiSimpleFilterExpression(SimpleFilterExpressionType type, string columnName, string[] values)
      : base(type, columnName, null)
    {
			m_values = values;
    }

		/// <summary>
		/// Erfasst die Filterwerte
		/// </summary>
    public string[] Values
    {
      get { return m_values; }
      set { m_values = value; }
		}

		/// <summary>
		/// Liefert das Ergebnis der evaluation
		/// </summary>
    public override bool Evaluate(object obj1)
    {
      // For unequal the early-exit result flips: equal with {"a","b"} returns true at the first
      // base true, while unequal returns false at the first base false. An empty list gives false
      // for equal and true for unequal.
      bool resultOnMatch = true;
      if (m_Type == SimpleFilterExpressionType.unequal)
        resultOnMatch = false;

			foreach (string value in Values)
			{
				// Value is overwritten on each pass so the base check sees the current item, and
				// it still holds the last value tried afterwards.
				Value = value;
				if (base.Evaluate(obj1) == resultOnMatch)
					return resultOnMatch;
			}

      return !resultOnMatch;
    }

    public override void ReadXml(XmlReader reader)
    {
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			int itemCount = helper.GetAttribute("ItemCount", 0);
			List<string> values = new List<string>();
			for (int i = 0; i < itemCount; i++)
				helper.ReadDelayed(string.Concat("Item_", i),new Action<StringAttributeElementSerializer>(serializer =>
				{
					values.Add(serializer.String);
				}));
			// The delayed reads above only register callbacks that fill the list while
			// ReadElements runs, so m_values is assigned after this call.
			helper.ReadElements(base.ReadXml);
			m_values = values.ToArray();
    }

    public override void WriteXml(XmlWriter writer)
    {
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			// ItemCount comes first as an attribute, then the base data, then Item_0 onward, which
			// are the names ReadXml asks for.
			helper.WriteAttributeString("ItemCount", m_values.GetLength(0));
			helper.WriteBaseClass(base.WriteXml);

			for (int i = 0; i < m_values.GetLength(0); i++)
				helper.Write(string.Concat("Item_", i), new  StringAttributeElementSerializer() {String=m_values[i] }, new BriveVik.Common.Xml.LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
		}
  }
}
