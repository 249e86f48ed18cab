using System.Collections.Generic;
using BriveVik.Common.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace BriveVik.Data.List
{
    /// <summary>
    /// A single filter expression
    /// </summary>
    public abstract class FilterExpression : IXmlSerializable
	{
		protected string m_ColumnName;
		protected string m_sValue;
		protected double m_dValue;

		#region Props
		/// <summary>
		/// Evaluates this filter expression for the specified object
		/// </summary>
		public abstract bool Evaluate(object obj1);


        /// <summary>
		/// Returns the column name this filter expression evaluates
		/// </summary>
		public string ColumnName { get { return m_ColumnName; } set { m_ColumnName = value; } }

		/// <summary>
		/// The value to compare this column with, as string
		/// </summary>
		public string Value { 
            get { return m_sValue; }
            set {
                m_sValue = value;
                // Text that cannot be parsed, or null, stores NaN, and NaN compares false with
                // every number. Parsing uses the current culture.
                if (!double.TryParse(m_sValue, out m_dValue))
                {
                    m_dValue = double.NaN;
                }
            }
        }
        #endregion

        #region XML
        public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xr = new LTXmlReaderHelper(reader);
			this.ColumnName = xr.GetAttribute("ColumnName");
			this.Value = xr.GetAttribute("Value");
			// Moves past the element's content so the reader ends after this element.
			xr.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xw = new LTXmlWriterHelper(writer);
			xw.WriteAttributeString("ColumnName", this.ColumnName);
			xw.WriteAttributeString("Value", this.Value);
		}
		#endregion
	}
}
