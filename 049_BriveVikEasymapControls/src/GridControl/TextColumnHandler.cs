/*
 * Handles editing, display and sizing for a grid column of plain values. Init decides once whether
 * the column's type converter offers standard values. If it does, a ComboBox becomes the column
 * editor, and SetupEditor, ApplyEdit, LeaveEdit, UpdateSubTotal and AutoSizeColumn all branch on
 * that decision, so Init must run before them. An applied edit is converted through the type
 * converter and written to every selected data row. The write is wrapped in
 * BeginSetData/EndSetData and, except while a new row is being added, a data batch update. Display
 * text goes through the type converter unless it is one of the boolean, double or string
 * converters.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common;
using BriveVik.Data.Common.FormatSettings;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.Controls.GridControl;
using ApplyEditEventArgs = BriveVik.Easymap.Controls.FlexGrid.ApplyEditEventArgs;

#region Class TextColumnHandler

/// <summary>
///		Summary description for TextColumnHandler.
///	</summary>
public class TextColumnHandler : TextColumnHandlerBase
{
	#region Constructors

	public TextColumnHandler()
	{
	}

	#endregion
}

#endregion

#region Class TextColumnHandlerBase

/// <summary>
///		Summary description for TextColumnHandlerBase.
/// </summary>
public class TextColumnHandlerBase : GridColumnHandler
{
	#region Fields

	/// <summary>
	/// Set only in Init; stays false until Init has run.
	/// </summary>
	private bool		m_UseStandardValues;

	#endregion

	#region Constructors

	public TextColumnHandlerBase()
	{
	}

	#endregion

	#region Methods

	public override string ToString()
	{
		return GridControl_Resources.Datenwert;
	}

	#endregion

	#region Properties

	public bool UsingStandardValues
	{
		get { return m_UseStandardValues; }
	}

    /// <summary>
    /// Gibt an, ob Standard Werte in den Dropdown Werten ignoriert werden.
    /// </summary>
	protected virtual bool IgnoreStandardValues
	{
		get { return false; }
	}

	/// <summary>
	/// True only when a converter exists and is not one of the three plain converters;
	/// GetDisplayText and OnDrawCell use it to decide whether to format cells through the
	/// converter.
	/// </summary>
	public virtual bool UseTypeConverter
	{
		get
		{
			TypeConverter	converter = m_GridCol.TypeConverter;

			if (converter == null)
				return false;

			Type	type = converter.GetType();

			return type != typeof(BooleanConverter) &&
					type != typeof(DoubleConverter) &&
					type != typeof(StringConverter);
		}
	}

	#endregion

	#region Event handlers
    
    public override void Init()
	{
		base.Init();

		// All four conditions must hold; a boolean converter never yields a combo editor even
		// though it can list standard values.
		m_UseStandardValues = !IgnoreStandardValues &&
							m_GridCol.TypeConverter != null &&
							m_GridCol.TypeConverter.GetStandardValuesSupported(this) &&
                            !(m_GridCol.TypeConverter is BooleanConverter);

		if (m_UseStandardValues)
		{
			m_GridCol.FlexGridColumn.StyleDisplay.TextAlign = TextAlignEnum.LeftCenter;

			ComboBox	comboBox = new ComboBox();

			// Exclusive standard values switch the combo to DropDownList, so no free text outside
			// the list can be entered.
			if (m_GridCol.TypeConverter.GetStandardValuesExclusive(this))
				comboBox.DropDownStyle = ComboBoxStyle.DropDownList;

			m_GridCol.FlexGridColumn.Editor = comboBox;
		}
	}

    protected override void StartEdit(object sender, GetValueEventArgs value, RowColEventArgs e)
	{
		// When the converter asks for the formatted value to be edited, a fresh multiline TextBox
		// replaces the grid editor; colours and alignment are copied only if an editor already
		// exists.
		IFormatEditValue	editValue = (m_GridCol?.TypeConverter) as IFormatEditValue;

		if (editValue != null && editValue.ShouldEditFormattedValue())
		{
			TextBox		textBox = new TextBox();

			if (m_GridCol.FlexGrid.Editor != null)
			{
				textBox.BackColor = m_GridCol.FlexGrid.Editor.BackColor;
				textBox.ForeColor = m_GridCol.FlexGrid.Editor.ForeColor;
				textBox.BorderStyle = BorderStyle.None;
				textBox.TextAlign = m_GridCol.FlexGridColumn.TextAlign == TextAlignEnum.RightCenter ? HorizontalAlignment.Right : HorizontalAlignment.Left;
				textBox.Multiline = true;
			}

			m_GridCol.FlexGrid.Editor = textBox;
		}
	}

    protected override void SetupEditor(object sender, GetValueEventArgs val, RowColEventArgs e)
	{
		IFormatEditValue	editValue = (m_GridCol?.TypeConverter) as IFormatEditValue;

		if (editValue != null && editValue.ShouldEditFormattedValue())
			m_GridCol.FlexGrid.Editor.Text = m_GridCol.TypeConverter.ConvertToString(this, val.Value);

		if (!m_UseStandardValues)
			return;

		// Relies on Init having installed a ComboBox as the column editor.
		ComboBox	comboBox = (ComboBox)m_GridCol.FlexGridColumn.Editor;

		// The items are rebuilt on each edit, so the list always reflects the converter's current
		// standard values.
		comboBox.Items.Clear();
		comboBox.Text = null;

		TypeConverter.StandardValuesCollection	standardValues = m_GridCol.TypeConverter.GetStandardValues(this);

		if (standardValues != null)
			for (int i=0; i < standardValues.Count; i++)
			{
				object	o = standardValues[i];

				comboBox.Items.Add(m_GridCol.TypeConverter.ConvertToString(this, o));
			}

		if (val.Value != null)
			comboBox.Text = m_GridCol.TypeConverter.ConvertToString(this, val.Value);

		// Choosing an item ends editing at once; LeaveEdit removes this handler so it does not
		// pile up across edit sessions.
		comboBox.SelectedIndexChanged += new EventHandler(editor_SelectedIndexChanged);
	}

	private void editor_SelectedIndexChanged(object sender, EventArgs e)
	{
		m_GridCol.FlexGrid.FinishEditing();
	}

	protected override void ValidateEdit(object sender, GetValueEventArgs val, ValidateEditEventArgs e)
	{
		base.ValidateEdit(sender, val, e);
	}

	protected override void AfterEdit(object sender, GetValueEventArgs val, RowColEventArgs e)
	{
		base.AfterEdit(sender, val, e);
	}
  
    protected override void ApplyEdit(object sender, GetValueEventArgs val, ApplyEditEventArgs e)
	{
		#region Check ReadOnly

		if (m_GridCol.ReadOnly || m_GridCol.GridControl.Filter.ReadOnly)
		{
			e.Cancel = true;
			return;
		}

		#endregion

		if (!m_UseStandardValues)
		{
			// From here on value is never null: a missing edit value becomes DBNull.Value.
			object	value = (e.Value == null) ? DBNull.Value : e.Value;

			// An edit whose text equals the old value is skipped without writing (old 5, new "5"
			// returns here), and e is not cancelled.
			if (val.Value != null && value != null && value.ToString() == val.Value.ToString())
				return;

			if (m_GridCol.TypeConverter != null && value is string)
				value = m_GridCol.TypeConverter.ConvertFromString(this, (string)value);

			GridControl	gridControl = m_GridCol.GridControl;

			gridControl.BeginSetData();
			try
			{
                // Ein Update des Grid führt dazu dass die Selektionsmarkierung z.B. bei
                // GridControl_SelectionChangeMoveUp ihre Selektion mit aktualisieren.

                gridControl.BlockNextSelectionUpdate = true;
                
				IDataSource		dataSource = gridControl.Filter;
				int[]			indizies = gridControl.SelectedDataRowIndizies;
                // AddNewRowIndex above -1 means a new row is pending; the batch update is then
                // skipped and only BeginSetData/EndSetData surround the write.
                bool            addingNew = dataSource.AddNewRowIndex > -1;

                if (!addingNew)
                    dataSource.BeginDataBatchUpdate();

                try
				{
					ColumnPropertyDescriptor	propertyDescriptor = gridControl.Filter.Columns[m_GridCol.Name].PropertyDescriptor;
					PropertyDescriptor			innerPropertyDescriptor = propertyDescriptor.GetInnermostPropertyDescriptor();

					// The same value goes to every selected row. For special property values it is
					// re-read after each SetValue, so later rows receive the stored form, not the
					// raw input.
					foreach (int index in indizies)
					{
						propertyDescriptor.SetValue(dataSource[index], value);

                        // Handelt es sich um einen Own-Draw Wert, so muss nach dem SetValue der neue
                        // Wert geholt werden sonst erhält man den alten Wert.
                        if (SpecialPropertyValueAttribute.IsSpecialPropertyValue(innerPropertyDescriptor, value))
							value = propertyDescriptor.GetValue(dataSource[index]);
                    }
				}
				finally
				{
                    if (!addingNew)
                        dataSource.EndDataBatchUpdate();
				}
			}
			finally
			{
                gridControl.EndSetData();
			}
		}
		else
		{
			ComboBox	comboBox = (ComboBox)m_GridCol.FlexGridColumn.Editor;

			// In the combo branch e is cancelled and the value is written straight to the selected
			// rows. The text is parsed without an unchanged check, and the batch update always
			// runs.
			e.Cancel = true;

			object	value = m_GridCol.TypeConverter.ConvertFromString(this, comboBox.Text);

			GridControl	gridControl = m_GridCol.GridControl;

			gridControl.BeginSetData();
			try
			{
				IDataSource		dataSource = gridControl.Filter;
				int[]			indizies = gridControl.SelectedDataRowIndizies;

				dataSource.BeginDataBatchUpdate();
				try
				{
					ColumnPropertyDescriptor	propertyDescriptor = gridControl.Filter.Columns[m_GridCol.Name].PropertyDescriptor;
					PropertyDescriptor			innerPropertyDescriptor = propertyDescriptor.GetInnermostPropertyDescriptor();

					foreach (int index in indizies)
					{
						propertyDescriptor.SetValue(dataSource[index], value);

						// Handelt es sich um einen Own-Draw Wert, so muss nach dem SetValue der neue
						// Wert geholt werden sonst erhält man den alten Wert.
						if (SpecialPropertyValueAttribute.IsSpecialPropertyValue(innerPropertyDescriptor, value))
							value = propertyDescriptor.GetValue(dataSource[index]);
					}
				}
				finally
				{
					dataSource.EndDataBatchUpdate();
				}
			}
			finally
			{
				gridControl.EndSetData();
			}
		}
	}

    protected override void LeaveEdit(object sender, GetValueEventArgs val, RowColEventArgs e)
    {
		if (m_UseStandardValues && m_GridCol.FlexGridColumn.Editor is ComboBox)
			((ComboBox)m_GridCol.FlexGridColumn.Editor).SelectedIndexChanged -= new EventHandler(editor_SelectedIndexChanged);

        base.LeaveEdit(sender, val, e); 
    }

    /// <summary>
    /// Boolean columns show no text. The converter formats the raw cell data only when
    /// UseTypeConverter holds and this context has a property descriptor; otherwise the base text
    /// is used.
    /// </summary>
    public override string GetDisplayText(int col, int row)
    {
		if (m_GridCol.DataType == typeof(bool))
			return string.Empty;

		if (UseTypeConverter && ((ITypeDescriptorContext)this).PropertyDescriptor != null)
        {
			object	o = m_GridCol.FlexGrid.GetData(row, col);

            return m_GridCol.TypeConverter.ConvertToString(this, o);
        }

        return base.GetDisplayText(col, row); 
    }

    protected override void OnDrawCell(object sender, GetValueEventArgs val, OwnerDrawCellEventArgs e)
    { 
        if (UseTypeConverter)
        {
            // The converter's text replaces the cell text; the truncation below applies only when
            // no converter is used.
            e.Text = GetDisplayText(e.Col, e.Row);
        }
        else
          if (val.Value is string && ((string)val.Value).Length > 1024)
            val.Value = ((string)val.Value).Substring(0, 1024); // Must be done because in case of editing we get the original text (and we do not want to store that text because it may be large).

        base.OnDrawCell(sender, val, e);
    }

    public override bool UpdateSubTotal()
    {
		// Columns with standard values report no subtotal and do not consult the base class.
		if (m_UseStandardValues)
            return false;

        return base.UpdateSubTotal();
    }

	#endregion
    
    #region Autosize
    
    private bool IsCheckboxColumn()
	{
		return m_GridCol?.DataType == typeof(bool);
	}

    private void AutoSizeCheckboxColumn()
    {
		C1.Win.C1FlexGrid.Column column = m_GridCol.FlexGridColumn;

		// A check box needs 16 pixels plus AutoSizeExtraWidth; any failure of AutoSizeCols is
		// ignored and the width stays as it was.
		int width = 16;
		try
		{
			m_GridCol.FlexGrid.AutoSizeCols(0, m_GridCol.FlexGridColumn.SafeIndex, 0, m_GridCol.FlexGridColumn.SafeIndex,
				width + AutoSizeExtraWidth, AutoSizeFlags.None);
		}
		catch
		{
		}
	}

	private bool AutoSizeStandardValues()
	{
		C1.Win.C1FlexGrid.Column column = m_GridCol.FlexGridColumn;

		TypeConverter converter = m_GridCol?.TypeConverter;
		if (converter == null)
			return false;

		// Returning false lets AutoSizeColumn fall back to the base sizing.
		if (!converter.GetStandardValuesSupported(this) || !converter.CanConvertTo(typeof(string)))
			return false;

		// Width starts at 50 and grows to the widest of the caption (header font) and each value's
		// text (cell font). For example, a 40-pixel caption and a longest value of 120 pixels give
		// 120 plus AutoSizeExtraWidth.
		float width = 50f;
		using (var graphics = m_GridCol.FlexGrid.CreateGraphics())
		{
			var captionSize = graphics.MeasureString(column.Caption, column.StyleFixedDisplay.Font);
			width = Math.Max(captionSize.Width, width);

			// A null standard-values collection is treated as empty, leaving the width at the
			// caption or 50; values that fail to convert are skipped.
			var values = m_GridCol.TypeConverter.GetStandardValues(this)?.Cast<object>().ToArray() ?? Array.Empty<object>();
			foreach(var value in values)
			{
				string str = null;
				try
				{
					str = converter.ConvertToString(this, value);
				}
				catch
				{
				}

				if (!string.IsNullOrEmpty(str))
				{
					width = Math.Max(graphics.MeasureString(str, column.StyleDisplay.Font).Width, width);
				}
			}
		}

		width += AutoSizeExtraWidth;
		column.Width = (int)width;
		return true;
	}

	public override void AutoSizeColumn(bool fast)
	{
		// Checkbox sizing takes precedence, then standard-value sizing, then the base class.
		if (IsCheckboxColumn())
		{
			AutoSizeCheckboxColumn();
			return;
		}

		if (m_UseStandardValues)
		{
			if (AutoSizeStandardValues())
				return;
		}

		base.AutoSizeColumn(fast);
	}

	#endregion
}

#endregion
