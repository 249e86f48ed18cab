/*
 * Edits a delimiter-separated string as a list of grid rows, where each row is a combo box cell
 * offering the standard values of the current TypeConverter, or text edited in a dialog through
 * the button column. Setting TypeDescriptorContext chooses the converter and fills the dropdown,
 * so it should come before Value, which splits the string into rows. Cells hold _ValueWithCaption
 * objects that pair the stored value with its displayed caption.
 * ConvertingDataGridViewComboBoxCell and the grid's formatting and parsing handlers translate
 * between the two. Every toolbar action and cell edit rebuilds _currentValue from the rows through
 * UpdateCurrentValue.
 */
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.DataGridView;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Winforms.Scripting.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.UI
{
	public partial class PageLegendColumnDefinition : UserControl
	{
		/// <summary>
		/// Starts as a plain StringConverter and is replaced only when the edit context's property
		/// descriptor supplies a converter.
		/// </summary>
		private System.ComponentModel.TypeConverter TypeConverter { get; set; } = new StringConverter();
		private ITypeDescriptorContext _editContext;
		private string _currentValue;


		[DefaultValue('|')]
		public char ColumnDelimiter { get; set; } = '|';


		public PageLegendColumnDefinition()
		{
			this.InitializeComponent();

			ColumnChooseText.ValueType = typeof(_ValueWithCaption);
			ColumnChooseText.CellTemplate = new ConvertingDataGridViewComboBoxCell();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			// Starts from a fixed base of 180x120, then raises the height so the children fit
			// without scrolling.
			var bp = PreferredSizeCalculations.CalcPreferredSizeFixed(this, new Size(180, 120), proposedSize);
			var cp = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
			bp.Height = Math.Max(bp.Height, cp.Height);

			// 1.3 == DataGridRow.Height/Font.Size: Height = Font.Size + 4, --> 4/3
			bp.Height +=(int)(this.dataGridView1.Font.Size * 1.3f);

			// The width never shrinks below the proposed width.
			bp.Width = Math.Max(bp.Width, proposedSize.Width);
			return bp;
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			// The grid is scaled only when the design-time scale dimensions differ from the
			// current ones.
			if(AutoScaleDimensions != CurrentAutoScaleDimensions)
				this.dataGridView1.ScaleControl(factor, true);
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// Keeps the combo cells' background in step with the control's background.
			this.ColumnChooseText.DefaultCellStyle.BackColor = this.BackColor;
		}

		private void ToolStrip1_RendererChanged(object sender, EventArgs e)
		{
			this.toolStrip1.UpdateItems();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ITypeDescriptorContext TypeDescriptorContext
		{
			get => _editContext;
			set
			{
				if (value == null)
				{ 
					throw new ArgumentNullException();
				}

				// The converter is kept unless the property descriptor has one of its own; the
				// dropdown is then refilled.
				_editContext = value;

				if (_editContext?.PropertyDescriptor?.Converter != null)
				{
					TypeConverter = _editContext.PropertyDescriptor.Converter;
				}

				FillDefaultValues();
			}
		}

		private string GetRowValue(int i)
		{
			// Returns null when the cell does not yet hold a _ValueWithCaption, as with a freshly
			// added row.
			return
					(dataGridView1.Rows[i].Cells[ColumnChooseText.Index].Value as _ValueWithCaption)?
							.Value;
		}

		private void SetRowValue(int i, string value)
		{
			var result = new _ValueWithCaption();
			result.Value = value;
			// The caption comes from the converter, so the cell shows display text while keeping
			// the raw value.
			result.Caption =
					TypeConverter.ConvertToString(TypeDescriptorContext, value);
			dataGridView1.Rows[i].Cells[ColumnChooseText.Index].Value =
					result;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Value
		{
			get => _currentValue;
			set
			{
				// Old rows are cleared even when value is null, which leaves an empty grid.
				dataGridView1.Rows.Clear();
				_currentValue = value;

				if (value == null)
				{
					return;
				}

				var conv = new System.Collections.Generic.Dictionary<string, string>();
				foreach (var v in TypeConverter.GetStandardValues(TypeDescriptorContext)
						?? new System.ComponentModel.TypeConverter.StandardValuesCollection(new object[0]))
				{
					// Standard values that contain the delimiter are swapped for a #BIND(caption)
					// token, so Split does not cut them apart. For example, if "A|B" is captioned
					// "Both", then "X|A|B|Y" becomes "X|#BIND(Both)|Y", which splits into three
					// parts.
					if (v is string text && 
							text.Contains(ColumnDelimiter))
					{
						var replacement = "#BIND(" +
								TypeConverter.ConvertToString(TypeDescriptorContext, v) +
								")";

						value = value.Replace(text, replacement);
						conv[replacement] = text;
					}
				}
				

				foreach (var r in value.Split(ColumnDelimiter))
				{
					var asText = r;
					foreach (var kvp in conv)
					{
						// Restores each protected token to its original standard value before the
						// row is stored.
						asText = asText.Replace(kvp.Key, kvp.Value);
					}

					var s = TypeConverter.ConvertToString(TypeDescriptorContext, asText);
					// Texts missing from the dropdown are added, so custom values can still be
					// displayed.
					if (!ColumnChooseText.Items.Contains(s))
						ColumnChooseText.Items.Add(s);

					var i = dataGridView1.Rows.Add();
					SetRowValue(i, asText);
				}
			}
		}

		private void UpdateCurrentValue()
		{
			var sb = new StringBuilder();
			var cs = ColumnDelimiter.ToString();
			for (var i = 0; i < dataGridView1.Rows.Count; i++)
			{
				var r = GetRowValue(i);
				// Rows whose value is null or empty add nothing. For example, rows "a", "" and "b"
				// give "a|b".
				if (string.IsNullOrEmpty(r))
				{
					continue;
				}
				
				sb.AppendWithSeparator(r, cs);
			}

			// Only the field is updated; no change event is raised.
			_currentValue = sb.ToString();
		}

		[DefaultValue(null)]
		public string DialogCaption { get; set; }

		[DefaultValue(null)]
		public string DialogDescription { get; set; }

		private void FillDefaultValues()
		{
			ColumnChooseText.Items.Clear();
			// Without standard-value support the dropdown stays empty.
			if ((TypeConverter == null) ||
					!TypeConverter.GetStandardValuesSupported(TypeDescriptorContext))
			{
				return;
			}
			
			foreach (var v in TypeConverter.GetStandardValues(TypeDescriptorContext))
			{
				ColumnChooseText.Items.Add(
						TypeConverter.ConvertToString(TypeDescriptorContext, v));
			}
		}

		private void dataGridView1_CellFormatting(
				object sender,
				DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex != ColumnChooseText.Index)
			{
				return;
			}

			// Shows the caption of a stored pair; other values are formatted through the
			// converter.
			if (e.Value is _ValueWithCaption x)
			{
				e.Value = x.Caption;
				e.FormattingApplied = true;
			}
			else
			if (TypeConverter != null)
			{
				e.Value = TypeConverter.ConvertToString(TypeDescriptorContext, e.Value);
				e.FormattingApplied = true;
			}
		}

		private void dataGridView1_CellParsing(
				object sender,
				DataGridViewCellParsingEventArgs e)
		{
			if (e.ColumnIndex != ColumnChooseText.Index)
			{
				return;
			}

			if (e.Value is string s)
			{
				try
				{
					// Turns the chosen caption back into its value. A non-string result becomes
					// null. If conversion throws, ParsingApplied stays false, so the grid's own
					// parsing is used instead.
					var v = TypeConverter.ConvertFromString(
									TypeDescriptorContext,
									s) as string;
					e.Value = new _ValueWithCaption()
							{
									Value=v,
									Caption=s
							};
					e.ParsingApplied = true;
				}
				catch
				{
				}
			}
		}

		private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			// The RowIndex check excludes clicks on the header row. CloseRequested fires whether
			// or not the dialog was confirmed.
			if (e.ColumnIndex == ColumnEdit.Index && e.RowIndex >= 0)
			{
				EditWithDialog(e.RowIndex);
				RaiseCloseRequested();
			}
		}

		private void EditWithDialog(int row)
		{
			var t = GetRowValue(row);

			using (var dlg = new DlgEditScriptedText())
			{
				dlg.Caption = DialogCaption;
				dlg.Description = DialogDescription;
				dlg.Title = dlg.Caption;
				dlg.ScriptingContextProvider = ScriptingContextProvider;

				dlg.Text = t;
				// Cancelling leaves the row and the current value unchanged.
				if (dlg.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				var v = dlg.Text;
				SetRowValue(row, v);
				UpdateCurrentValue();
			}
		}

		public event EventHandler CloseRequested;
		private void RaiseCloseRequested() => CloseRequested?.Invoke(this, EventArgs.Empty);

		public IScriptingContextProvider ScriptingContextProvider { get; set; }
		
		private void toolStripButtonClose_Click(object sender, EventArgs e)
		{
			RaiseCloseRequested();
		}

		private void toolStripButtonMoveDown_Click(object sender, EventArgs e)
		{
			dataGridView1.MoveDownSelectedRows();
			UpdateCurrentValue();
		}

		private void toolStripButtonMoveUp_Click(object sender, EventArgs e)
		{
			dataGridView1.MoveUpSelectedRows();
			UpdateCurrentValue();
		}

		private void toolStripButtonAddRow_Click(object sender, EventArgs e)
		{
			var index= dataGridView1.Rows.Add();
			dataGridView1.FirstDisplayedScrollingRowIndex = index;

			// Collects the values already in use; the newly added row contributes nothing because
			// its value is still null.
			var existingValues = new System.Collections.Generic.HashSet<string>();
			for (var i = 0; i < dataGridView1.RowCount; i++)
			{
				var existingValue = GetRowValue(i);
				if (existingValue != null)
				{
					existingValues.Add(existingValue);
				}
			}

			var itemFound = false;
			// Pass 0 takes the first standard value not yet used; pass 1 takes the first standard
			// value of any kind. For example, with standard values A and B: existing row A gives
			// B, while existing rows A and B give A.
			for(int pass=0; pass<2; pass++)
			{ 
				foreach (var v in TypeConverter.GetStandardValues(TypeDescriptorContext)
						?? new System.ComponentModel.TypeConverter.StandardValuesCollection(new object[0]))
				{
					var d = v as string;
					if (pass==1 || !existingValues.Contains(d))
					{
						SetRowValue(index, d);
						itemFound = true;
						break;
					}
				}

				if (itemFound)
				{
					break;
				}
			}

			// Reached only when the converter offers no standard values; the row then gets an
			// empty string.
			if (!itemFound)
			{
				TraceHelper.Assert(false);
				SetRowValue(index, String.Empty);
			}

			UpdateCurrentValue();
		}

		private void toolStripButtonRemoveRow_Click(object sender, EventArgs e)
		{
			dataGridView1.RemoveSelectedRows();
			UpdateCurrentValue();
		}

		private void DataGridView1_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			UpdateCurrentValue();
		}

		private void dataGridView1_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
		{
			// Commits each change immediately, so a combo selection counts before the cell loses
			// focus.
			this.dataGridView1.CommitEdit(DataGridViewDataErrorContexts.Commit);

			if (this.dataGridView1.CurrentCell is DataGridViewComboBoxCell)
			{
				this.dataGridView1.EndEdit();
			}

			UpdateCurrentValue();
		}
	}

	class _ValueWithCaption
	{
		public string Value { get; set; }
		public string Caption { get; set; }

		public override string ToString() => Caption;

		/// <summary>
		/// Equality and hashing use only Value, so pairs with different captions but the same value
		/// compare equal. A null Value hashes to the type's hash.
		/// </summary>
		public override bool Equals(object obj) => 
				(obj is _ValueWithCaption filler)
				&& filler.Value == Value;
		

		public override int GetHashCode()=>
				Value?.GetHashCode() ?? 
				typeof(_ValueWithCaption).GetHashCode();
	}

	class ConvertingDataGridViewComboBoxCell : DataGridViewComboBoxCell
    {
        /// <summary>
        /// Null unless the grid sits directly inside a PageLegendColumnDefinition.
        /// </summary>
        public ITypeDescriptorContext Context => (DataGridView?.Parent as PageLegendColumnDefinition)?.TypeDescriptorContext;

        protected override object GetFormattedValue(
            object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter,
            System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {

			if (value is _ValueWithCaption u)
			{
				return u.Caption;
			}

            // Uses the property descriptor's converter rather than the control's own
            // TypeConverter, and falls back to the raw value.
            return Context?.PropertyDescriptor?.Converter?.
                        ConvertToString(Context, value)
                   ?? value;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            try
            {
				var v=  Context?.PropertyDescriptor?.Converter?.
                                        ConvertFromString(Context, formattedValue as string);
                this.ErrorText = null;
				return new _ValueWithCaption()
				{
						Value = v?.ToString(),
						Caption = formattedValue?.ToString()
				};

			}

            catch
            {
                // Any conversion failure is reported to the grid as a FormatException.
                throw new FormatException("Ungültige Eingabe");
            }
        }

        public override Type ValueType => typeof(string);
    }
}
