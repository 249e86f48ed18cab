/*
 * Builds a two-column table of caption labels and editor controls, one row per Add...Property
 * call. Each Add method creates its editor, wires a handler that captures the row name and the
 * current value, and appends the pair through AddRow. The handlers report changes through
 * OnCellValueChanged. Text and number rows commit only on Enter or on leaving the box, and only
 * when the text differs from the last committed one; number rows restore the last valid text after
 * unparsable input. Clear disposes all rows so the table can be filled again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BriveVik.Common.Controls.TypeEditors.Services;

namespace BriveVik.Common.Controls.SimplePropertyGrid
{
	/// <summary>
	/// Raised when the user changed the value of the row named <paramref name="property"/>.
	/// </summary>
	public delegate void CellValueChangedHandler(object sender, string property, object newValue);

	/// <summary>
	/// Two-column grid of named values: each row has a caption and an editor (check box, text,
	/// number, a preset combo or a type editor). Changes are reported through CellValueChanged.
	/// </summary>
	public class SimplePropertyGrid : UserControl
	{
		/// <summary>
		/// Column 0 sizes to the captions and column 1 takes the remaining width; AutoScroll adds
		/// scroll bars once the rows outgrow the control.
		/// </summary>
		private readonly TableLayoutPanel m_table;

		public SimplePropertyGrid()
		{
			m_table = new TableLayoutPanel();
			m_table.Dock = DockStyle.Fill;
			m_table.AutoScroll = true;
			m_table.ColumnCount = 2;
			m_table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			m_table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			m_table.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			Controls.Add(m_table);
		}

		public event CellValueChangedHandler CellValueChanged;

		protected virtual void OnCellValueChanged(string property, object newValue)
		{
			// Virtual, so derived grids can intercept changes; nothing happens when no handler is
			// attached.
			if (CellValueChanged != null)
				CellValueChanged(this, property, newValue);
		}

		/// <summary>
		/// Removes all rows.
		/// </summary>
		public void Clear()
		{
			m_table.SuspendLayout();
			// Disposing a control removes it from its parent, so index 0 always holds the next
			// control and the loop ends once the table is empty.
			while (m_table.Controls.Count > 0)
				m_table.Controls[0].Dispose();
			m_table.RowStyles.Clear();
			// Resetting RowCount lets AddRow start again at row 0.
			m_table.RowCount = 0;
			m_table.ResumeLayout(true);
		}

		public void AddCheckProperty(string name, bool value)
		{
			var cb = new CheckBox { Checked = value, AutoSize = true };
			// Reported on every toggle, right away, with the new bool.
			cb.CheckedChanged += (s, e) => OnCellValueChanged(name, cb.Checked);
			AddRow(name, cb);
		}

		public void AddFreetextProperty(string name, string value)
		{
			// A null value shows as an empty box; committed starts as that text, so leaving an
			// untouched box raises nothing.
			var tb = new TextBox { Text = value ?? string.Empty, BorderStyle = BorderStyle.None };
			string committed = tb.Text;
			// Typing "abc" and pressing Enter reports "abc"; leaving the box afterwards reports
			// nothing because the text still equals committed.
			Action commit = () =>
			{
				if (tb.Text == committed)
					return;
				committed = tb.Text;
				OnCellValueChanged(name, committed);
			};
			HookCommit(tb, commit);
			AddRow(name, tb);
		}

		public void AddFloatProperty(string name, float value)
		{
			// Parsed with the current culture, so where the decimal separator is a comma "1,5"
			// gives 1.5; the event value is a boxed float.
			AddNumberProperty(name, value, _s => float.Parse(_s, NumberStyles.Float, CultureInfo.CurrentCulture));
		}

		public void AddDoubleProperty(string name, double value)
		{
			AddNumberProperty(name, value, _s => double.Parse(_s, NumberStyles.Float, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Row with a combo of type <paramref name="comboType"/> (a ComboBox that fills its own
		/// items); the new value is the selected item.
		/// </summary>
		public void AddPreselectionProperty(string name, Type comboType, object value)
		{
			// The type must derive from ComboBox and have a public parameterless constructor,
			// otherwise the creation or the cast throws.
			var combo = (ComboBox)Activator.CreateInstance(comboType);
			// Set before the handler is attached, so the initial selection raises no event.
			combo.SelectedItem = value;
			combo.SelectedIndexChanged += (s, e) =>
			{
				// Selections that become null are not reported.
				if (combo.SelectedItem != null)
					OnCellValueChanged(name, combo.SelectedItem);
			};
			AddRow(name, combo);
		}

		/// <summary>
		/// Row showing the value as text (through <paramref name="converter"/> when given) with a
		/// button that opens <paramref name="editor"/>.
		/// </summary>
		public void AddObjectProperty(string name, object value, UITypeEditor editor, System.ComponentModel.TypeConverter converter)
		{
			// Text box and button share one panel so that both fit in the editor cell.
			var panel = new Panel { Height = 20, Dock = DockStyle.Fill, Margin = new Padding(0) };
			var tb = new TextBox { ReadOnly = true, BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
			var btn = new Button { Text = "...", Width = 24, Dock = DockStyle.Right };
			panel.Controls.Add(tb);
			// Added last, the button is docked to the right first and the text box fills the rest.
			panel.Controls.Add(btn);
			object current = value;
			tb.Text = ToDisplayString(current, converter);
			// With no editor the button stays disabled, so the click handler never runs with a
			// null editor.
			btn.Enabled = editor != null;
			btn.Click += (s, e) =>
			{
				var provider = new EditorServiceProvider(new ControlBasedWindowsFormsEditorService(panel));
				// The provider offers only the editor service; the context argument is null.
				object newValue = editor.EditValue(null, provider, current);
				// A null or equal result is ignored, so an editor can never set the value to null.
				if (newValue == null || object.Equals(newValue, current))
					return;
				// current holds the latest value and is what the next edit starts from.
				current = newValue;
				tb.Text = ToDisplayString(current, converter);
				OnCellValueChanged(name, current);
			};
			AddRow(name, panel);
		}

		#region Implementation

		private void AddNumberProperty(string name, object value, Func<string, object> parse)
		{
			// The initial text is formatted in the current culture, matching the parse delegates.
			var tb = new TextBox { Text = Convert.ToString(value, CultureInfo.CurrentCulture), BorderStyle = BorderStyle.None };
			string committed = tb.Text;
			Action commit = () =>
			{
				if (tb.Text == committed)
					return;
				object parsed;
				try
				{
					parsed = parse(tb.Text);
				}
				catch (FormatException)
				{
					// Text like "abc" fails to parse; the box goes back to the last valid text and
					// no event fires.
					tb.Text = committed;
					return;
				}
				catch (OverflowException)
				{
					tb.Text = committed;
					return;
				}
				// committed changes only after a successful parse, so it always holds valid text.
				committed = tb.Text;
				OnCellValueChanged(name, parsed);
			};
			HookCommit(tb, commit);
			AddRow(name, tb);
		}

		private static void HookCommit(TextBox tb, Action commit)
		{
			tb.Leave += (s, e) => commit();
			tb.KeyDown += (s, e) =>
			{
				if (e.KeyCode == Keys.Enter)
				{
					commit();
					// Marking the key handled stops further processing of Enter after the commit.
					e.Handled = true;
				}
			};
		}

		private static string ToDisplayString(object value, System.ComponentModel.TypeConverter converter)
		{
			if (value == null)
				return string.Empty;
			// A converter passed in wins; otherwise the value type's default converter is used,
			// and ToString serves as the last fallback.
			var conv = converter ?? TypeDescriptor.GetConverter(value);
			if (conv != null && conv.CanConvertTo(typeof(string)))
				return conv.ConvertToString(value);
			return value.ToString();
		}

		private void AddRow(string name, Control editor)
		{
			// Each new row goes below the last, at the current RowCount, with an auto-sized row
			// style.
			int row = m_table.RowCount;
			m_table.RowCount = row + 1;
			m_table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			// Left-anchored caption with margins that set it off from its editor.
			var label = new Label { Text = name, AutoSize = true, Anchor = AnchorStyles.Left, Margin = new Padding(3, 4, 6, 4) };
			editor.Dock = DockStyle.Fill;
			m_table.Controls.Add(label, 0, row);
			m_table.Controls.Add(editor, 1, row);
		}

		/// <summary>
		/// Hands the editor service to the type editors.
		/// </summary>
		private class EditorServiceProvider : IServiceProvider
		{
			private readonly IWindowsFormsEditorService m_service;

			public EditorServiceProvider(IWindowsFormsEditorService service)
			{
				m_service = service;
			}

			public object GetService(Type serviceType)
			{
				// Any other requested service yields null.
				if (serviceType == typeof(IWindowsFormsEditorService))
					return m_service;
				return null;
			}
		}

		#endregion
	}
}
