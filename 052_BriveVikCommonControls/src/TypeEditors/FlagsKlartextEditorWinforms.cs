using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Drawing.Design;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// FlagsKlartextEditor
	/// </summary>
	[BaseTypeEditor(typeof(BriveVik.Common.TypeEditors.FlagsKlartextEditor))]
	public class FlagsKlartextEditorWinforms : BriveVik.Common.TypeEditors.FlagsKlartextEditor
	{
		private IWindowsFormsEditorService edSvc;

		/// <summary>
		/// AutoCloseOnItemCheck
		/// </summary>
		protected bool AutoCloseOnItemCheck { get; set; } = true;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="converter"></param>
		public FlagsKlartextEditorWinforms(FlagsKlartextTypeConverter converter)
			: base(converter)
		{
		}

		/// <summary>
		/// gets edit style
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// convert to target type
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public virtual object ConvertToTargetType(int value)
		{
			return value;
		}

		/// <summary>
		/// converta from target type
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public virtual int ConvertFromTargetType(object value)
		{
			// Null and DBNull both count as 0, meaning no flags are set.
			if (value != null && value != DBNull.Value)
				return Convert.ToInt32(value);
			else
				return 0;
		}

		/// <summary>
		/// gets standard values
		/// </summary>
		/// <returns></returns>
		protected virtual int[] GetStandardValues()
		{
			if (!m_converter.GetStandardValuesSupported())
				throw new InvalidOperationException("Der FlagsKlartextTypeConverter unterstützt keine Standardwerte");
			// Every standard value must be convertible to int, or the cast throws.
			int[] lst = m_converter.GetStandardValues().Cast<int>().ToArray<int>();
			return lst;
		}

		/// <summary>
		/// edits a value
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Have to do this, but this service isn't important in this solution, 
			// so don't throw an exception if the service cannot be returned
			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (edSvc == null)
			{
				return null;
			}

			int selectedValue = ConvertFromTargetType(value);

			List<int> itemToValue = new List<int>();
			// itemToValue is filled in the same order as the list items, so index i maps item i to
			// its flag value.
			CheckedListBox clb = CreateListBox(itemToValue, selectedValue);
			clb.ItemCheck += new ItemCheckEventHandler(Clb_ItemCheck);
			clb.CheckOnClick = true;

			IDropDownWindowsFormsEditorService dropdown = edSvc as IDropDownWindowsFormsEditorService;
			if (dropdown != null)
			{
				// -1 means the service gives no width, so the list keeps its own width.
				clb.Width = dropdown.DropDownWidth == -1 ? clb.Width : dropdown.DropDownWidth;
				dropdown.DropDownControl(clb, clb.Size);
			}
			else
				edSvc.DropDownControl(clb);

			int result = 0;
			int cleared = 0;
			// The result is rebuilt from the checked items only; bits of the input that have no
			// list entry are dropped.
			for (int i = 0; i < clb.Items.Count; i++)
			{
				if (clb.GetItemChecked(i))
				{
					// Example: checked values 1 and 4 give 1 | 4 = 5.
					result |= itemToValue[i];
				}
				else if ((itemToValue[i] & selectedValue) == itemToValue[i])
				{
					cleared |= itemToValue[i];
				}
			}
			result &= ~cleared;
			return ConvertToTargetType(result);
		}

		/// <summary>
		/// erstellt die ListBox
		/// </summary>
		/// <param name="itemToValue">nimmt zu jedem Eintrag der ListBox den zugehörigen Wert auf</param>
		/// <param name="selected">der ausgewählte Wert</param>
		/// <returns></returns>
		public CheckedListBox CreateListBox(List<int> itemToValue, int selected)
		{
			CheckedListBox clb1 = new CheckedListBox();
			clb1.BorderStyle = BorderStyle.None;

			int[] standardValues = GetStandardValues();

			int selectedValue = selected;

			foreach (int value in standardValues)
			{
				int o = value;
				// Zero is left out, because a zero flag can never be tested by the bitwise check
				// below.
				if (o == 0)
					continue;

				string text = m_converter.ConvertToString(value);
				int item = clb1.Items.Add(text);
				if (value == selectedValue)
				{
					clb1.SelectedIndex = item;
				}
				// An item is checked when all of its bits are set in the value, so a combined standard
				// value is not checked if only some of its bits are set.
				if ((value & selectedValue) == value)
				{
					clb1.SetItemChecked(item, true);
				}
				itemToValue.Add(o);
			}
			return clb1;
		}

		/// <summary>
		/// ItemCheck event handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Clb_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// When the property is true, the first check closes the drop-down, so only one item
			// can change per opening.
			if (edSvc == null || !AutoCloseOnItemCheck)
				return;

			edSvc.CloseDropDown();
		}
	}
}
