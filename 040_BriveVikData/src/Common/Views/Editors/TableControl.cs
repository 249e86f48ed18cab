/*
 * Shows one source item as a box that can be moved and resized, with a title bar above a
 * scrollable panel of TableColumnItem entries. On Load, if the source item yields a data source,
 * InitColumns rebuilds the panel with an all-columns entry followed by each visible column.
 * Dragging the title moves the box and dragging its right or bottom edge resizes it; both write
 * back to SourceItem and invalidate the parent. Selection is mirrored into the parent
 * JoinedTableControl, and Delete removes either the selected table or the selected relation.
 */
using Keys = System.Windows.Forms.Keys;
using SystemColors = System.Drawing.SystemColors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common.Properties;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace BriveVik.Data.Common.Views.Editors
{
	[ToolboxItem(false)]
	public class TableControl : UserControl
	{
		#region Constructors

		public TableControl()
		{
			InitializeComponent();
			// The setter is public; InitColumns and AddColumn use whichever descriptor is set when
			// Load runs.
			Descriptor = UITypeDescriptor.Default;

			// Delete is handled on both the title and the control itself, so it works whichever of
			// them holds focus.
			lblTitle.PreviewKeyDown += lblTitle_PreviewKeyDown;
			lblTitle.ShowCategories = false;
			// The column panel's mouse events go to the same resize handlers as the control's own.
			panelColumns.MouseMove += TableControl_MouseMove;
			panelColumns.MouseDown += TableControl_MouseDown;
			panelColumns.MouseUp += TableControl_MouseUp;
			PreviewKeyDown += lblTitle_PreviewKeyDown;
		}

		#endregion

		#region Properties

		public UITypeDescriptor Descriptor { get; set; }

		public SourceItem SourceItem { get; set; }

		public IView View { get; set; }

		/// <summary>
		/// Any exception from GetIDataSource is swallowed and reported as null, which makes Load
		/// skip building the columns.
		/// </summary>
		public IDataSource DataSource
		{
			get
			{
				try
				{
					if (SourceItem != null) return SourceItem.GetIDataSource();
				}
				catch
				{
				}
				return null;
			}
		}

		public string Title
		{
			get { return lblTitle.Text; }
		}

		#endregion

		private void TableControl_Load(object sender, EventArgs e)
		{
			// The title and the column list are docked here (under Mono the docking is still pending at Load).
			PerformLayout();
			if (DataSource == null) return;

			InitColumns();
		}

		private void InitColumns()
		{
			// Tabellen Name
			var itemDescriptor = new SourceItemTypeDescriptor(Descriptor);
			lblTitle.TypeDescription = itemDescriptor.GetTypeDescription(SourceItem);

			btnEdit.Image =
				XamlImageCache.Instance.GetBitmap("Properties", BriveVik.Common.Resources.Properties, btnEdit.Size.FromGDI(), btnEdit.BackColor.FromGDI()).ToGDI();
			// With a null SourceItem the lifted comparison null > 0 is false, so the edit panel is
			// hidden.
			panelTitleEdit.Visible = SourceItem?.GetType().GetCustomAttributes(typeof(EditorAttribute), true).Length > 0;

			// Clear disposes the previous items, including the designer placeholder lblColumn,
			// before the all-columns entry is added.
			Clear();
			AddAllColumnsItem();

			// Layout is suspended while columns are added and forced once afterwards; finally
			// ensures the panel is never left suspended.
			panelColumns.SuspendLayout();
			try
			{
				// alle
				IDataSource dataSource = DataSource;
				if (dataSource != null)
					foreach (Column col in dataSource.Columns.ColumnsSorted())
					{
						AddColumn(col);
					}
			}
			finally
			{
				panelColumns.ResumeLayout(false);
				panelColumns.PerformLayout();
			}
		}

		public void AddAllColumnsItem()
		{
			var columnItem = new TableColumnItem();
			columnItem.AllColumns = true;
			columnItem.TypeDescription = new TypeDescription(Resources.AllColumns,
				new WFBitmap(_Stern_16x16));
			columnItem.Dock = DockStyle.Top;

			columnItem.Click += lblTitle_Click;
			panelColumns.Controls.Add(columnItem);
			// Index 0 with Dock Top docks the newest item below the existing ones, so items appear
			// top to bottom in the order they were added.
			panelColumns.Controls.SetChildIndex(columnItem, 0);
		}

		public void AddColumn(Column col)
		{
			// Hidden columns get no item, so they cannot be dragged or double-clicked, and
			// GetColumnLocation falls back for them.
			if (col.Hidden) return;

			TypeDescription typeDesc = Descriptor.GetTypeDescription(col);

			var columnItem = new TableColumnItem();
			columnItem.TypeDescription = typeDesc;
			columnItem.TableName = col.DataSource.Name;
			columnItem.ColumnName = col.Name;
			columnItem.DataType = col.DataType;
			columnItem.Dock = DockStyle.Top;

			columnItem.Click += lblTitle_Click;
			panelColumns.Controls.Add(columnItem);
			panelColumns.Controls.SetChildIndex(columnItem, 0);
		}

		/// <summary>
		/// The children are copied first because Controls.Clear only detaches them; each is then
		/// disposed explicitly.
		/// </summary>
		public void Clear()
		{
			var removedControls = panelColumns.Controls.Cast<Control>().ToList();
			panelColumns.Controls.Clear();
			foreach (Control removed in removedControls)
			{
				removed.Dispose();
			}
		}

		public JoinedTableControl JoinedTableControl
		{
			get { return Parent as JoinedTableControl; }
		}

		/// <summary>
		/// Returns a point on this box's left edge in the parent's coordinates: the item's vertical
		/// centre, or the panel's top or bottom edge when the item is scrolled out. Example: Top
		/// 100, panel Top 20, item Top 40, Height 20 gives Y = 100 + 20 + 40 + 10 = 170.
		/// </summary>
		private Point GetControlLocation(Control c)
		{
			if (c.Location.Y > panelColumns.Height)
			{
				return new Point(
					Left, Top + panelColumns.Top + panelColumns.Height);
			}
			else if (c.Location.Y < 0)
			{
				return new Point(
					Left, Top + panelColumns.Top);
			}
			else
			{
				return new Point(
					Left, Top + panelColumns.Top + c.Top + c.Height / 2);
			}
		}

		/// <summary>
		/// Unknown or hidden column names fall back to the all-columns entry, or to the title panel
		/// if that entry is missing.
		/// </summary>
		public Point GetColumnLocation(string columnName)
		{
			foreach (TableColumnItem item in panelColumns.Controls)
			{
				if (item.ColumnName == columnName)
				{
					return GetControlLocation(item);
				}
			}

			// Scplate auf dem Tabellennamen herumstellen
			Control control =
				(Control)panelColumns.Controls.OfType<TableColumnItem>().Where(itm => itm.AllColumns).FirstOrDefault() ?? panelTitle;

			return GetControlLocation(control);
		}

		private void TableControl_Enter(object sender, EventArgs e)
		{
			// Brings the box in front of any overlapping boxes as it gains focus.
			BringToFront();
			SelectTable();
		}

		private void TableControl_Leave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The parent's selection is cleared only if it still points at this box, so another box's
		/// selection is left intact.
		/// </summary>
		public void DeselectTable()
		{
			panelTitle.BackColor = SystemColors.InactiveCaption;
			panelTitle.ForeColor = SystemColors.InactiveCaptionText;
			if (JoinedTableControl != null && JoinedTableControl.SelectedTable == this)
				JoinedTableControl.SelectedTable = null;
		}

		public void SelectTable()
		{
			lblTitle.Focus();
			panelTitle.BackColor = SystemColors.ActiveCaption;
			panelTitle.ForeColor = SystemColors.ActiveCaptionText;
			// Requires the box to be a direct child of a JoinedTableControl.
			if (JoinedTableControl.SelectedTable != this)
				JoinedTableControl.SelectedTable = this;
		}

		#region Maus -> Größe ändern
		/// <summary>
		/// Screen point and size at press, plus the last screen point handled, used to compute
		/// resize deltas.
		/// </summary>
		private Point m_SizeStartPos;
		private Size m_SizeStartSize;
		private Point m_SizeLastPoint;

		private void TableControl_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.None)
			{
				// A five-pixel band along the right and bottom edges selects the cursor, and that
				// cursor later decides which dimensions a drag changes.
				if (e.X >= Width - 5 && e.Y >= Height - 5) Cursor = Cursors.SizeNWSE;
				else if (e.Y >= Height - 5) Cursor = Cursors.SizeNS;
				else if (e.X >= Width - 5) Cursor = Cursors.SizeWE;
				else Cursor = Cursors.Default;
			}

			if (e.Button == MouseButtons.Left)
			{
				// Größe ändern
				Point absPos = PointToScreen(e.Location);
				if (absPos == m_SizeLastPoint) return;
				m_SizeLastPoint = absPos;
				// The delta is measured in screen coordinates, which stay fixed while the box
				// changes size. Example: start size 200x150 and a pointer moved by (30, -10) gives
				// 230x140 before clamping.
				var mp = new Point(absPos.X - m_SizeStartPos.X, absPos.Y - m_SizeStartPos.Y);
				var newSize = new Point(m_SizeStartSize.Width + mp.X, m_SizeStartSize.Height + mp.Y);

				if (newSize.X < MinimumSize.Width)
					newSize.X = MinimumSize.Width;
				if (newSize.Y < MinimumSize.Height)
					newSize.Y = MinimumSize.Height;
				// A size larger than the parent keeps the current dimension instead of being
				// clamped to the parent's size.
				if (Parent != null && newSize.X > Parent.Width)
					newSize.X = Width;
				if (Parent != null && newSize.Y > Parent.Height)
					newSize.Y = Height;

				// Each branch stores the new size in SourceItem on every move, not only on
				// release.
				if (Cursor == Cursors.SizeNWSE)
				{
					Size = new Size(newSize.X, newSize.Y);
					if (Parent != null) Parent.Invalidate();
					UpdateSourceItem();
				}
				else if (Cursor == Cursors.SizeNS)
				{
					Size = new Size(Width, newSize.Y);
					if (Parent != null) Parent.Invalidate();
					UpdateSourceItem();
				}
				else if (Cursor == Cursors.SizeWE)
				{
					Size = new Size(newSize.X, Height);
					if (Parent != null) Parent.Invalidate();
					UpdateSourceItem();
				}

			}
		}

		private void TableControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			m_SizeStartPos = PointToScreen(e.Location);
			m_SizeStartSize = Size;

			// Capture keeps move events arriving after the pointer leaves the control.
			Capture = true;
			SelectTable();
		}

		private void TableControl_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;
			Capture = false;
		}
		#endregion

		private void lblTitle_Click(object sender, EventArgs e)
		{
			SelectTable();
		}

		/// <summary>
		/// State for moving the box by its title: screen point at press, location at press, and the
		/// last screen point handled.
		/// </summary>
		private Point m_StartPos, m_StartLocation, m_LastLocation;

		private void lblTitle_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			// AutoScroll is off for the duration of the drag and restored in lblTitle_MouseUp; the
			// cast requires the parent to be a ScrollableControl.
			if (Parent != null) ((ScrollableControl)Parent).AutoScroll = false;
			m_StartPos = lblTitle.PointToScreen(e.Location);
			m_StartLocation = Location;

			lblTitle.Capture = true;
			SelectTable();
		}

		private void UpdateSourceItem()
		{
			if (SourceItem != null)
			{
				SourceItem.Position = Location.FromGDI();
				SourceItem.Size = Size.FromGDI();
			}
		}

		private void lblTitle_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			// Position is stored only on release, whereas resizing stores on every move.
			UpdateSourceItem();

			m_StartPos = Point.Empty;
			m_StartLocation = Point.Empty;
			lblTitle.Capture = false;

			if (Parent != null) ((ScrollableControl)Parent).AutoScroll = true;
		}

		private void lblTitle_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left) return;

			Point absPos = lblTitle.PointToScreen(e.Location);
			if (absPos == m_LastLocation) return;
			m_LastLocation = absPos;

			var mp = new Point(absPos.X - m_StartPos.X, absPos.Y - m_StartPos.Y);
			var newPos = new Point(m_StartLocation.X + mp.X, m_StartLocation.Y + mp.Y);

			// Keeps the box inside the parent's top-left corner; no upper bound is applied.
			if (newPos.X < 0) newPos.X = 0;
			if (newPos.Y < 0) newPos.Y = 0;

			Location = newPos;
			if (Parent != null) Parent.Invalidate();
		}

		private void lblTitle_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			// Delete acts on exactly one selection: the table when no relation is selected, or the
			// relation when no table is selected; with both or neither, nothing is removed.
			if (e.KeyCode == Keys.Delete && e.Modifiers == Keys.None)
			{
				if (JoinedTableControl.ContainsFocus &&
					JoinedTableControl.SelectedRelation == null &&
					JoinedTableControl.SelectedTable != null)
				{
					JoinedTableControl.RemoveTable(JoinedTableControl.SelectedTable.SourceItem);
				}
				else if (JoinedTableControl.ContainsFocus &&
					JoinedTableControl.SelectedRelation != null &&
					JoinedTableControl.SelectedTable == null)
				{
					JoinedTableControl.RemoveRelation(JoinedTableControl.SelectedRelation);
				}
			}
		}

		private void panelColumns_Scroll(object sender, ScrollEventArgs e)
		{
			// Scrolling shifts the column items, which changes the points GetColumnLocation
			// returns, so the parent is repainted.
			Parent.Invalidate();
		}

		/// <summary>
		/// Walks up the parent chain recursively and returns null if no ancestor is an
		/// AggregationEditorPage.
		/// </summary>
		private AggregationEditorPage GetAggregationEditorPage(Control parent = null)
		{
			if (parent == null)
				parent = this;

			if (parent is AggregationEditorPage)
				return (AggregationEditorPage)parent;
			if (parent.Parent == null)
				return null;

			return GetAggregationEditorPage(parent.Parent);
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			var editor = TypeDescriptor.GetEditor(SourceItem, typeof(LTTypeEditor)) as LTTypeEditor;
			if (editor == null) return;

			var editorPage = GetAggregationEditorPage();
			object result = editor.EditValue(editorPage, SourceItem);
			// Only when the editor returns the same instance are the columns rebuilt, invalid
			// columns removed from the page and the whole form repainted.
			if (result == SourceItem)
			{
				InitColumns();
				editorPage.RemoveInvalidColumns();
				ParentForm.Invalidate(true);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
			View = null;
		}

		#region Component Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(TableControl));
			panelTitle = new System.Windows.Forms.Panel();
			panelTitleEdit = new System.Windows.Forms.Panel();
			btnEdit = new System.Windows.Forms.Button();
			panelColumns = new SelectablePanel();
			lblTitle = new TypeDescriptionLabel();
			lblColumn = new TableColumnItem();
			panelTitle.SuspendLayout();
			panelTitleEdit.SuspendLayout();
			panelColumns.SuspendLayout();
			SuspendLayout();
			// 
			// panelTitle
			// 
			panelTitle.BackColor = SystemColors.InactiveCaption;
			panelTitle.Controls.Add(lblTitle);
			panelTitle.Controls.Add(panelTitleEdit);
			resources.ApplyResources(panelTitle, "panelTitle");
			panelTitle.ForeColor = SystemColors.InactiveCaptionText;
			panelTitle.Name = "panelTitle";
			// 
			// panelTitleEdit
			// 
			panelTitleEdit.Controls.Add(btnEdit);
			resources.ApplyResources(panelTitleEdit, "panelTitleEdit");
			panelTitleEdit.Name = "panelTitleEdit";
			// 
			// btnEdit
			// 
			btnEdit.Cursor = Cursors.Arrow;
			resources.ApplyResources(btnEdit, "btnEdit");
			btnEdit.FlatAppearance.BorderSize = 0;
			btnEdit.Name = "btnEdit";
			btnEdit.UseVisualStyleBackColor = false;
			btnEdit.Click += btnEdit_Click;
			// 
			// panelColumns
			// 
			resources.ApplyResources(panelColumns, "panelColumns");
			panelColumns.Controls.Add(lblColumn);
			panelColumns.Name = "panelColumns";
			panelColumns.TabStop = true;
			panelColumns.Scroll += panelColumns_Scroll;
			// 
			// lblTitle
			// 
			lblTitle.Cursor = Cursors.SizeAll;
			resources.ApplyResources(lblTitle, "lblTitle");
			lblTitle.Name = "lblTitle";
			lblTitle.SkipCategories = 1;
			lblTitle.UseVisualStyleRenderer = false;
			lblTitle.Click += lblTitle_Click;
			lblTitle.MouseDown += lblTitle_MouseDown;
			lblTitle.MouseMove += lblTitle_MouseMove;
			lblTitle.MouseUp += lblTitle_MouseUp;
			// 
			// lblColumn
			// 
			lblColumn.AllColumns = false;
			lblColumn.AllowDrop = true;
			lblColumn.BackColor = SystemColors.Window;
			lblColumn.ColumnName = null;
			lblColumn.DataType = null;
			lblColumn.ForeColor = SystemColors.WindowText;
			resources.ApplyResources(lblColumn, "lblColumn");
			lblColumn.Name = "lblColumn";
			lblColumn.TableName = null;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(panelColumns);
			Controls.Add(panelTitle);
			Name = "TableControl";
			Load += TableControl_Load;
			Enter += TableControl_Enter;
			Leave += TableControl_Leave;
			MouseDown += TableControl_MouseDown;
			MouseMove += TableControl_MouseMove;
			MouseUp += TableControl_MouseUp;
			panelTitle.ResumeLayout(false);
			panelTitleEdit.ResumeLayout(false);
			panelColumns.ResumeLayout(false);
			panelColumns.PerformLayout();
			ResumeLayout(false);
		}
		#endregion

		#region Felder

		public static readonly System.Drawing.Bitmap _Stern_16x16 = Winforms.Properties.Resources.stern_16x16;

		private TypeDescriptionLabel lblTitle;
		private TableColumnItem lblColumn;
		private BriveVik.Common.Controls.Containers.SelectablePanel panelColumns;
		private System.Windows.Forms.Panel panelTitle;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Panel panelTitleEdit;
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
