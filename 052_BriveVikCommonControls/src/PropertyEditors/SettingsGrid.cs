using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors
{
	/// <summary>
	/// Simple property grid: one row per <see cref="SettingsGridItem"/> with the name on the left
	/// (width <see cref="SliderValue"/>) and an editor on the right: a combo box for items with
	/// standard values, a text box otherwise, and a "..." button when the item has a type editor or
	/// an EditPropertyValue handler. <see cref="SettingsGridCategoryItem"/>s are headings that
	/// expand and collapse the rows below them.
	/// </summary>
	public class SettingsGrid : UserControl, ISupportInitialize
	{
		private readonly SettingsGridItemCollection m_gridItems;
		private readonly List<SettingsGridItem> m_inserted = new List<SettingsGridItem>();
		private readonly Dictionary<SettingsGridItem, Row> m_rows = new Dictionary<SettingsGridItem, Row>();
		private readonly HashSet<SettingsGridCategoryItem> m_collapsed = new HashSet<SettingsGridCategoryItem>();
		private readonly Panel m_rowPanel;
		private readonly ToolTip m_toolTip = new ToolTip { ShowAlways = true };
		private int m_initCount;
		private int m_sliderValue = 120;
		private SettingsGridItem m_editedItem;
		// The rows LayoutRows shows: a row's Visible reads false while the grid is hidden (on a tab not shown).
		private int m_visibleRows;

		public SettingsGrid()
		{
			m_gridItems = new SettingsGridItemCollection(this);
			m_rowPanel = new Panel();
			m_rowPanel.Dock = DockStyle.Fill;
			m_rowPanel.AutoScroll = true;
			Controls.Add(m_rowPanel);
			BackColor = SystemColors.Window;
			DropDownWidth = 0;
		}

		/// <summary>The rows of the grid.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SettingsGridItemCollection GridItems { get { return m_gridItems; } }

		/// <summary>The items in display order.</summary>
		internal List<SettingsGridItem> InsertedGridItems { get { return m_inserted; } }

		/// <summary>Width of the name column.</summary>
		public int SliderValue
		{
			get { return m_sliderValue; }
			set { m_sliderValue = Math.Max(20, value); LayoutRows(); }
		}

		/// <summary>Minimum width of drop-downs opened by type editors.</summary>
		[DefaultValue(0)]
		public int DropDownWidth { get; set; }

		/// <summary>The item whose editor has the focus.</summary>
		[Browsable(false)]
		public SettingsGridItem EditedGridItem
		{
			get { return m_editedItem; }
			private set
			{
				if (m_editedItem == value)
					return;
				m_editedItem = value;
				if (EditedGridItemChanged != null)
					EditedGridItemChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler EditedGridItemChanged;

		/// <summary>Raised when rows were added, removed, shown or hidden.</summary>
		public event EventHandler PreferredSizeChanged;

		/// <summary>
		/// Whether grids show the extended (expert) settings; an application-wide switch.
		/// </summary>
		public static bool GetShowExtendedProperties()
		{
			return ShowExtendedProperties;
		}

		/// <summary>Application-wide switch read by <see cref="GetShowExtendedProperties"/>.</summary>
		public static bool ShowExtendedProperties { get; set; } = true;

		/// <summary>Applies the ambient colour scheme to a control opened from the grid.</summary>
		public void ApplyTheme(Control c)
		{
			AmbientColorTheming.ApplyColorScheme(c, ApplyColorSchemeArgs.ThemedControlDefault(this));
		}

		public void BeginInit()
		{
			m_initCount++;
			m_rowPanel.SuspendLayout();
		}

		public void EndInit()
		{
			if (m_initCount > 0)
				m_initCount--;
			m_rowPanel.ResumeLayout(false);
			if (m_initCount == 0)
			{
				if (m_editedItem != null && !m_rows.ContainsKey(m_editedItem))
					EditedGridItem = null;
				LayoutRows();
			}
		}

		/// <summary>Expands or collapses the rows below a category.</summary>
		public void SetExpanded(SettingsGridCategoryItem category, bool expanded)
		{
			if (category == null)
				return;
			if (expanded)
				m_collapsed.Remove(category);
			else
				m_collapsed.Add(category);
			LayoutRows();
		}

		internal void IntlAddGridItem(SettingsGridItem item, int index)
		{
			if (item == null)
				return;
			index = Math.Max(0, Math.Min(index, m_inserted.Count));
			m_inserted.Insert(index, item);
			item.Grid = this;
			Row row = new Row(this, item);
			m_rows[item] = row;
			m_rowPanel.Controls.Add(row);
			item.DisplayChanged += Item_DisplayChanged;
			// Rows made anew (after a value that changes the other rows) keep the edited row by its name, as the property grid keeps its selected row.
			if (m_editedItem != null && !m_rows.ContainsKey(m_editedItem) && m_editedItem.PropertyName == item.PropertyName)
				EditedGridItem = item;
			if (m_initCount == 0)
				LayoutRows();
		}

		internal void IntlRemoveGridItem(int index)
		{
			if (index < 0 || index >= m_inserted.Count)
				return;
			SettingsGridItem item = m_inserted[index];
			m_inserted.RemoveAt(index);
			DetachItem(item);
			LayoutRows();
		}

		internal void IntlClearGridItems()
		{
			foreach (SettingsGridItem item in m_inserted.ToArray())
				DetachItem(item);
			m_inserted.Clear();
			LayoutRows();
		}

		private void DetachItem(SettingsGridItem item)
		{
			item.DisplayChanged -= Item_DisplayChanged;
			if (item.Grid == this)
				item.Grid = null;
			Row row;
			if (m_rows.TryGetValue(item, out row))
			{
				m_rows.Remove(item);
				m_rowPanel.Controls.Remove(row);
				row.Dispose();
			}
			if (m_editedItem == item && m_initCount == 0)
				EditedGridItem = null;
			var cat = item as SettingsGridCategoryItem;
			if (cat != null)
				m_collapsed.Remove(cat);
		}

		private void Item_DisplayChanged(object sender, EventArgs e)
		{
			Row row;
			if (m_rows.TryGetValue((SettingsGridItem)sender, out row))
				row.UpdateFromItem();
			// A row's standard values may follow another row's value (the aggregations the column's type allows), so the
			// other drop-downs are filled again as well: a value that was not listed before is shown once it is.
			foreach (Row other in m_rows.Values)
				if (other != row)
					other.FillCombo();
			if (m_initCount == 0)
				LayoutRows();
		}

		private int RowHeight
		{
			get { return Math.Max(Font.Height + 8, 22); }
		}

		private void LayoutRows()
		{
			if (m_initCount > 0)
				return;
			int y = 0;
			int width = m_rowPanel.ClientSize.Width;
			bool collapsed = false;
			m_visibleRows = 0;
			m_rowPanel.SuspendLayout();
			foreach (SettingsGridItem item in m_inserted)
			{
				Row row;
				if (!m_rows.TryGetValue(item, out row))
					continue;
				var cat = item as SettingsGridCategoryItem;
				bool visible = item.Visible;
				if (cat != null)
				{
					collapsed = m_collapsed.Contains(cat);
					row.Expanded = !collapsed;
				}
				else if (collapsed)
				{
					visible = false;
				}
				row.Visible = visible;
				if (!visible)
					continue;
				row.SetBounds(0, y + m_rowPanel.AutoScrollPosition.Y, width, RowHeight);
				row.LayoutRow(m_sliderValue);
				y += RowHeight;
				m_visibleRows++;
			}
			m_rowPanel.ResumeLayout(false);
			if (PreferredSizeChanged != null)
				PreferredSizeChanged(this, EventArgs.Empty);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			LayoutRows();
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return new Size(Math.Max(proposedSize.Width, m_sliderValue + 100), m_visibleRows * RowHeight + 2);
		}

		/// <summary>The item whose row lies under a point given in the grid's client coordinates.</summary>
		internal SettingsGridItem GetItemAt(Point pt)
		{
			Point inPanel = m_rowPanel.PointToClient(PointToScreen(pt));
			foreach (KeyValuePair<SettingsGridItem, Row> pair in m_rows)
			{
				if (pair.Value.Visible && pair.Value.Bounds.Contains(inPanel))
					return pair.Key;
			}
			return null;
		}

		/// <summary>Opens the row's type editor or EditPropertyValue handler.</summary>
		private void EditItem(SettingsGridItem item, Rectangle rowBoundsInGrid)
		{
			if (item.ReadOnly)
				return;
			if (item.Editor != null)
			{
				var support = new SettingsGridEditorSupport(this, rowBoundsInGrid);
				// The editor gets the edited object and property, as a property grid gives them; a row without them is the edited object.
				var context = new BriveVik.Common.Controls.TypeEditors.Helper.SimpleTypeDescriptorContext { Instance = item.IntlGetPropertyInstance() ?? item, PropertyDescriptor = item.IntlGetPropertyDescriptor() };
				object newValue = item.Editor.EditValue(context, support, item.PropertyValue);
				item.PropertyValue = newValue;
			}
			else
			{
				item.RaiseEditPropertyValue();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (SettingsGridItem item in m_inserted.ToArray())
					DetachItem(item);
				m_inserted.Clear();
				m_toolTip.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The controls of one row.
		/// </summary>
		private class Row : Panel
		{
			private readonly SettingsGrid m_grid;
			private readonly SettingsGridItem m_item;
			private readonly Label m_label;
			private readonly TextBox m_text;
			private readonly ComboBox m_combo;
			private readonly Button m_button;
			private bool m_updating;
			private bool m_expanded = true;
			// Which editor the row shows; read by LayoutRow, as a control's Visible stays false until the grid is shown.
			private bool m_standard;
			private bool m_hasButton;

			public Row(SettingsGrid grid, SettingsGridItem item)
			{
				m_grid = grid;
				m_item = item;
				bool isCategory = item is SettingsGridCategoryItem;

				m_label = new Label();
				m_label.AutoSize = false;
				m_label.TextAlign = ContentAlignment.MiddleLeft;
				m_label.AutoEllipsis = true;
				if (isCategory)
				{
					m_label.Font = new Font(grid.Font, FontStyle.Bold);
					m_label.BackColor = SystemColors.Control;
					m_label.Cursor = Cursors.Hand;
					m_label.Click += (s, e) => m_grid.SetExpanded((SettingsGridCategoryItem)m_item, !m_expanded);
				}
				Controls.Add(m_label);

				m_text = new TextBox();
				m_text.BorderStyle = BorderStyle.FixedSingle;
				m_text.Leave += (s, e) => CommitText();
				m_text.KeyDown += Text_KeyDown;
				// Return takes the typed text in the row, as in the property grid, instead of pressing the dialog's default button.
				m_text.PreviewKeyDown += (s, e) => e.IsInputKey |= e.KeyCode == Keys.Enter;
				m_text.GotFocus += (s, e) => m_grid.EditedGridItem = m_item;

				m_combo = new ComboBox();
				m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
				m_combo.SelectedIndexChanged += Combo_SelectedIndexChanged;
				m_combo.GotFocus += (s, e) => m_grid.EditedGridItem = m_item;
				m_combo.DropDown += (s, e) => FillCombo();
				m_combo.DropDownClosed += Combo_SelectedIndexChanged;

				m_button = new Button();
				m_button.Text = "...";
				m_button.UseVisualStyleBackColor = true;
				m_button.Click += (s, e) =>
				{
					m_grid.EditedGridItem = m_item;
					m_grid.EditItem(m_item, m_grid.RectangleToClient(RectangleToScreen(ClientRectangle)));
				};

				if (!isCategory)
				{
					Controls.Add(m_text);
					Controls.Add(m_combo);
					Controls.Add(m_button);
				}
				UpdateFromItem();
			}

			public bool Expanded
			{
				get { return m_expanded; }
				set
				{
					m_expanded = value;
					if (m_item is SettingsGridCategoryItem)
						m_label.Text = (m_expanded ? "\u25BC " : "\u25BA ") + m_item.PropertyName.TrimStart('\t');
				}
			}

			public void LayoutRow(int slider)
			{
				int h = ClientSize.Height;
				int indent = m_item.IndentCount * 12;
				if (m_item is SettingsGridCategoryItem)
				{
					m_label.SetBounds(0, 0, ClientSize.Width, h);
					return;
				}
				m_label.SetBounds(4 + indent, 0, Math.Max(10, slider - 4 - indent), h);
				bool hasButton = m_hasButton;
				int bw = hasButton ? h : 0;
				int x = slider + 2;
				int w = Math.Max(10, ClientSize.Width - x - bw - 2);
				Control editor = m_standard ? (Control)m_combo : m_text;
				editor.SetBounds(x, Math.Max(0, (h - editor.Height) / 2), w, editor.Height);
				if (hasButton)
					m_button.SetBounds(x + w, 0, bw, h);
			}

			public void UpdateFromItem()
			{
				m_updating = true;
				try
				{
					if (m_item is SettingsGridCategoryItem)
					{
						Expanded = m_expanded;
						return;
					}
					m_label.Text = m_item.PropertyName;
					m_label.ForeColor = string.IsNullOrEmpty(m_item.Error) ? SystemColors.ControlText : Color.Red;
					// The error text is read at the row: its name and editor show it as their tooltip.
					foreach (Control c in new Control[] { m_label, m_text, m_combo })
						m_grid.m_toolTip.SetToolTip(c, m_item.Error);
					// An editor without a dialog or drop-down of its own leaves the choice to the standard values, as in the property grid.
					var context = new BriveVik.Common.Controls.TypeEditors.Helper.SimpleTypeDescriptorContext { Instance = m_item.IntlGetPropertyInstance(), PropertyDescriptor = m_item.IntlGetPropertyDescriptor() };
					bool standard = m_standard = m_item.SupportsStandardValues && (m_item.Editor == null || m_item.Editor.GetEditStyle(context) == BriveVik.Drawing.Design.LTTypeEditorEditStyle.None);
					m_combo.Visible = standard;
					m_text.Visible = !standard;
					m_button.Visible = m_hasButton = (m_item.Editor != null && !standard || m_item.HasEditHandler) && !m_item.ReadOnly;
					m_text.ReadOnly = m_item.ReadOnly || m_item.Editor != null && !CanEditAsText();
					m_text.UseSystemPasswordChar = m_item.IsPassword;
					m_combo.Enabled = !m_item.ReadOnly;
					string text = m_item.GetFormattedValue();
					if (standard)
					{
						FillCombo();
					}
					else if (m_text.Text != text)
					{
						m_text.Text = text;
					}
				}
				finally
				{
					m_updating = false;
				}
			}

			private bool CanEditAsText()
			{
				System.ComponentModel.TypeConverter tc = m_item.Converter;
				var context = new BriveVik.Common.Controls.TypeEditors.Helper.SimpleTypeDescriptorContext { Instance = m_item.IntlGetPropertyInstance(), PropertyDescriptor = m_item.IntlGetPropertyDescriptor() };
				return tc != null && tc.CanConvertFrom(context, typeof(string));
			}

			public void FillCombo()
			{
				if (!m_standard)
					return;
				bool old = m_updating;
				m_updating = true;
				try
				{
					m_combo.BeginUpdate();
					m_combo.Items.Clear();
					int sel = -1;
					foreach (object v in m_item.GetStandardValues())
					{
						int i = m_combo.Items.Add(new ComboEntry(m_item, v));
						// A list made anew for each call (a model without Equals) holds the value as an entry of the same text.
						if (Equals(v, m_item.PropertyValue) || sel < 0 && m_combo.Items[i].ToString() == m_item.GetFormattedValue())
							sel = i;
					}
					m_combo.SelectedIndex = sel;
					m_combo.EndUpdate();
				}
				finally
				{
					m_updating = old;
				}
			}

			private void Combo_SelectedIndexChanged(object sender, EventArgs e)
			{
				// Moving through the open list chooses nothing; the entry it is closed on is the choice (Enter, a click).
				if (m_updating || m_combo.DroppedDown)
					return;
				ComboEntry entry = m_combo.SelectedItem as ComboEntry;
				if (entry != null)
					m_item.PropertyValue = entry.Value;
			}

			private void Text_KeyDown(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
				{
					CommitText();
					e.Handled = true;
					e.SuppressKeyPress = true;
				}
				else if (e.KeyCode == Keys.Escape)
				{
					// The row as it was: the shown value, without the mark of a refused text.
					m_text.Text = m_item.GetFormattedValue();
					m_item.SetError(null);
					e.Handled = true;
				}
			}

			private void CommitText()
			{
				if (m_updating || m_text.ReadOnly)
					return;
				// The shown value, typed back or left after a refused text, writes nothing; it only takes away the refused value's mark.
				if (m_text.Text == m_item.GetFormattedValue())
				{
					if (m_item.Error != null)
						m_item.SetError(null);
					return;
				}
				if (!m_item.SetFormattedValue(m_text.Text))
					m_text.Text = m_item.GetFormattedValue();
			}

			private class ComboEntry
			{
				private readonly SettingsGridItem m_owner;

				public ComboEntry(SettingsGridItem owner, object value)
				{
					m_owner = owner;
					Value = value;
				}

				public object Value { get; private set; }

				public override string ToString()
				{
					if (Value == null)
						return string.Empty;
					try
					{
						System.ComponentModel.TypeConverter tc = m_owner.Converter ?? TypeDescriptor.GetConverter(Value);
						// With the row's object and property, as the row's own text: a converter may name a value only through them (a layer's styles).
						var context = new BriveVik.Common.Controls.TypeEditors.Helper.SimpleTypeDescriptorContext { Instance = m_owner.IntlGetPropertyInstance(), PropertyDescriptor = m_owner.IntlGetPropertyDescriptor() };
						if (tc != null && tc.CanConvertTo(context, typeof(string)))
							return tc.ConvertToString(context, Value) ?? string.Empty;
					}
					catch (Exception)
					{
					}
					return Value.ToString() ?? string.Empty;
				}
			}
		}
	}
}
