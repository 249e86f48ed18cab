/*
 * Tests one value against a single comparison (equal, unequal, smaller or greater) held by the
 * filter expression. It also reads and writes its comparison type as an XML attribute ahead of the
 * base class's data. Evaluate tries the most specific way to compare first: as a double, then as a
 * brush string, then by converting the stored text to the value's own type. It falls back to plain
 * string comparison when none of these fit or when any of them throws.
 */
#region Using directives

using System;
using System.Xml;

using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Graphics;
using BriveVik.Common.TypeConverter;

using BriveVik.Data.Common;
using BriveVik.Data.List;

#endregion

namespace BriveVik.Easymap.Controls.GridControl
{
	#region Class SimpleFilterExpression

	/// <summary>
	///		Summary description for SimpleFilterExpression.
	/// </summary>
	internal class SimpleFilterExpression : FilterExpression
	{
		#region Fields

		protected SimpleFilterExpressionType m_Type;

		private BrushRGBTypeConverter m_BrushConverter = new BrushRGBTypeConverter();

		#endregion

		#region Properties

		public SimpleFilterExpressionType Type
		{
			get
			{
				return m_Type;
			}
		}

		#endregion

		#region Evaluate

		/// <summary>
		/// comp holds the sign of obj1 compared with the stored value. For example, obj1 = 5.0
		/// against a stored 3 gives comp &gt; 0, so only greater returns true.
		/// </summary>
		public override bool Evaluate(object obj1)
		{
			int		comp = 0;
			bool	fComp = false;

			try
			{
				// The numeric path is skipped when the stored double is NaN, so a double is then
				// compared through the later branches.
				if (!double.IsNaN(m_dValue) && obj1 is double)
				{
					comp = ((double)obj1).CompareTo(m_dValue);
				}
				else if (obj1 is Brush || obj1 is EditableBrush)
				{
					// Brushes are compared by their RGB string form from the converter, not by
					// reference.
					comp = String.Compare(m_BrushConverter.ConvertToString(obj1), m_sValue);
				}
				else if (obj1 != null && obj1 is IComparable)
				{
					// If the stored text cannot be converted to obj1's type (for example "abc" for
					// an int), the exception leads to the string fallback.
					object	convertedValue = Convert.ChangeType(m_sValue, obj1.GetType());

					comp = ((IComparable)obj1).CompareTo(convertedValue);
				}
				else
					fComp = true;
			}
			catch
			{
				fComp = true;
			}

			if (fComp)
			{
				// A null value never matches any comparison type, not even unequal.
				if (obj1 == null)
					return false;

				comp = String.Compare(obj1.ToString(), m_sValue);
			}

			if (m_Type == SimpleFilterExpressionType.equal)
				return comp == 0;
			else if (m_Type == SimpleFilterExpressionType.unequal)
				return comp != 0;
			else if (m_Type == SimpleFilterExpressionType.smaller)
				return comp < 0;
			else if (m_Type == SimpleFilterExpressionType.greater)
				return comp > 0;

			// Any comparison type not listed above matches nothing.
			return false;
		}

		#endregion

		#region Constructors

		public SimpleFilterExpression()
		{
		}

		public SimpleFilterExpression(SimpleFilterExpressionType type, string columnName, string value)
		{
			m_Type = type;
			ColumnName = columnName;
			Value = value;
		}

		#endregion

		#region Methods

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper	ltReader = new LTXmlReaderHelper(reader);

			// The attribute's default is the current m_Type, so a missing attribute keeps the
			// existing value; child elements are then handed to the base reader.
			m_Type = (SimpleFilterExpressionType)ltReader.GetAttribute("ExpressionType", m_Type);

			ltReader.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper	ltWriter = new LTXmlWriterHelper(writer);

			// The attribute is written before the base class content, matching the order ReadXml
			// reads them.
			ltWriter.WriteAttributeString("ExpressionType", m_Type);

			ltWriter.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		#endregion

	}

	#endregion

}
