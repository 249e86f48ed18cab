namespace BriveVik.Data.Common.Columns.Substring
{
	using System;
	using System.Xml;
	using BriveVik.Common.Xml;

	/// <summary>
	/// Calculated text column with a part of another column's text: the first (Left) or last
	/// (Right) Length characters, or (Mid) Length characters from position Start (1 for the first
	/// character). A part beyond the end of the text is cut short; an empty cell stays empty. The
	/// settings are saved with the column.
	/// </summary>
	public class SubstringColumnBase : CalculatedColumn
	{
		private string m_BaseColumn;
		private SubstringType m_SubstringType = SubstringType.Left;
		private int m_Start = 1;
		private int m_Length = 1;

		public SubstringColumnBase()
			: this(null)
		{
		}

		public SubstringColumnBase(string caption)
			: base(caption, typeof(string))
		{
		}

		/// <summary>Name of the column whose text is cut.</summary>
		public string BaseColumn
		{
			get { return m_BaseColumn; }
			set { m_BaseColumn = value; Invalidate(); }
		}

		public SubstringType SubstringType
		{
			get { return m_SubstringType; }
			set { m_SubstringType = value; Invalidate(); }
		}

		/// <summary>First character of a Mid part, counted from 1.</summary>
		public int Start
		{
			get { return m_Start; }
			set { m_Start = value; Invalidate(); }
		}

		public int Length
		{
			get { return m_Length; }
			set { m_Length = value; Invalidate(); }
		}

		/// <summary>Whether Start applies (only to Mid).</summary>
		public bool ShowStart
		{
			get { return m_SubstringType == SubstringType.Mid; }
		}

		private void Invalidate()
		{
			if (PropertyDescriptor is CalculatedColumnPropertyDescriptor)
				((CalculatedColumnPropertyDescriptor)PropertyDescriptor).Reset();
		}

		/// <summary>The part of text this column shows.</summary>
		public string GetSubstring(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			int length = Math.Max(0, m_Length);
			switch (m_SubstringType)
			{
				case SubstringType.Right:
					return length >= text.Length ? text : text.Substring(text.Length - length);
				case SubstringType.Mid:
					int start = Math.Max(1, m_Start) - 1;
					if (start >= text.Length)
						return string.Empty;
					return text.Substring(start, Math.Min(length, text.Length - start));
				default:
					return length >= text.Length ? text : text.Substring(0, length);
			}
		}

		protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor()
		{
			return new SubstringColumnPropertyDescriptor(this);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			m_BaseColumn = xml.GetAttribute("BaseColumn", m_BaseColumn);
			m_SubstringType = xml.GetEnumValue("SubstringType", m_SubstringType);
			m_Start = xml.GetAttribute("Start", m_Start);
			m_Length = xml.GetAttribute("Length", m_Length);
			base.ReadXml(reader);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("BaseColumn", m_BaseColumn);
			xml.WriteEnumValue("SubstringType", m_SubstringType);
			xml.WriteAttributeString("Start", m_Start);
			xml.WriteAttributeString("Length", m_Length);
			base.WriteXml(writer);
		}

		public class SubstringColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor
		{
			public SubstringColumnPropertyDescriptor(SubstringColumnBase column)
				: base(column, typeof(string))
			{
			}

			protected override object GetCalculatedValue(object row)
			{
				var column = (SubstringColumnBase)Column;
				var ds = column.DataSource;
				if (ds == null || string.IsNullOrEmpty(column.BaseColumn))
					return DBNull.Value;
				var baseColumn = ds.Columns[column.BaseColumn];
				if (baseColumn == null)
				{
					SetCurrentError(string.Format("Die Spalte {0} wurde nicht gefunden.", column.BaseColumn));
					return DBNull.Value;
				}
				object value = baseColumn[row];
				if (value == null || value == DBNull.Value)
					return DBNull.Value;
				string text = baseColumn.TypeConverter != null
					? baseColumn.TypeConverter.ConvertToString(value)
					: Convert.ToString(value);
				return column.GetSubstring(text);
			}

			protected override void SetCalculatedValue(object row, object value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
