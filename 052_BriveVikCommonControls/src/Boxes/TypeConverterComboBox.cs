using System.ComponentModel;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// Combo box offering the standard values of a type converter; each item shows the
	/// converter's text for it. Value is the selected standard value.
	/// </summary>
	public class TypeConverterComboBox : ImageComboBox
	{
		private System.ComponentModel.TypeConverter m_typeConverter;

		public TypeConverterComboBox()
		{
			TextRequested += TypeConverterComboBox_TextRequested;
		}

		/// <summary>
		/// Setting the converter fills the list with its standard values.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.ComponentModel.TypeConverter TypeConverter
		{
			get { return m_typeConverter; }
			set
			{
				m_typeConverter = value;
				Items.Clear();
				if (value == null || !value.GetStandardValuesSupported())
					return;
				var values = value.GetStandardValues();
				if (values == null)
					return;
				foreach (object o in values)
					Items.Add(o);
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get { return SelectedItem; }
			set { SelectedItem = value; }
		}

		private void TypeConverterComboBox_TextRequested(object sender, object item, ref string text)
		{
			if (m_typeConverter != null && item != null && m_typeConverter.CanConvertTo(typeof(string)))
				text = m_typeConverter.ConvertToString(item);
		}
	}
}
