/*
 * Shows one column entry of a table box and acts as both drag source and drop target for linking
 * columns between tables. A press records the start point, a left-button move past five pixels
 * starts a drag carrying the item itself, and a drop on an item of another source item passes both
 * items to the enclosing JoinedTableControl. Double-click adds the column to the host, or, for the
 * all-columns entry, adds every sibling column in one Begin/End batch. Both owner controls are
 * found by walking up the parent chain.
 */
using SystemColors = System.Drawing.SystemColors;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Data.Common.Properties;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace BriveVik.Data.Common.Views.Editors
{
	[ToolboxItem(false)]
	public class TableColumnItem : TypeDescriptionLabel
	{
		#region Constructors

		public TableColumnItem()
		{
			// The Selectable style lets this control receive input focus.
			SetStyle(ControlStyles.Selectable, true);

			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Read from the owning TableControl on every access; throws InvalidOperationException when
		/// the item is not inside one.
		/// </summary>
		public SourceItem SourceItem
		{
			get { return TableControl.SourceItem; }
		}

		/// <summary>
		/// Forwards to the base property; the DefaultValue matches what InitializeComponent sets,
		/// so designer serialization skips Top.
		/// </summary>
		[DefaultValue(DockStyle.Top)]
		public new DockStyle Dock
		{
			get { return base.Dock; }
			set { base.Dock = value; }
		}

		[DefaultValue(BorderStyle.FixedSingle)]
		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}

		#endregion

		#region Drag+Drop

		private void TableColumnItem_MouseMove(object sender, MouseEventArgs e)
		{
			if (Cursor != Cursors.Default) Cursor = Cursors.Default;
			// The all-columns entry is never dragged.
			if (AllColumns) return;

			// A left-button move past a small distance from the press point starts the drag once
			// editing is enabled.
			if (e.Button == MouseButtons.Left)
				if (Math.Abs(e.X - m_StartPoint.X) > 5 || Math.Abs(e.Y - m_StartPoint.Y) > 5)
					if (JoinedTableControl.EnableEdit)
						DoDragDrop(this, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
		}

		/// <summary>
		/// Searches all ancestors rather than only the direct parent, because the item sits in the
		/// TableControl's column panel; throws if no JoinedTableControl is found.
		/// </summary>
		private JoinedTableControl JoinedTableControl
		{
			get
			{
				for (Control c = this; c.Parent != null; c = c.Parent)
					if (c.Parent is JoinedTableControl)
						return (JoinedTableControl)c.Parent;

				throw new InvalidOperationException();
			}
		}

		private TableControl TableControl
		{
			get
			{
				for (Control c = this; c.Parent != null; c = c.Parent)
					if (c.Parent is TableControl)
						return (TableControl)c.Parent;

				throw new InvalidOperationException();
			}
		}

		private void TableColumnItem_DragDrop(object sender, DragEventArgs e)
		{
			// Rejects drops on the all-columns entry and any payload that is not a column item.
			if (AllColumns || !e.Data.GetDataPresent(typeof(TableColumnItem)))
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			TableColumnItem column = (TableColumnItem)e.Data.GetData(typeof(TableColumnItem));
			// A drop onto a column of the same source item is ignored, so a table is never linked
			// to itself.
			if (SourceItem == column.SourceItem)
				return;

			JoinedTableControl.DropTableRef(this, column);
		}

		private void TableColumnItem_DragOver(object sender, DragEventArgs e)
		{
			// Column payloads are offered only Link; other payloads leave Effect unchanged.
			if (AllColumns)
			{
				e.Effect = DragDropEffects.None;
			}
			else if (e.Data.GetDataPresent(typeof(TableColumnItem)))
			{
				e.Effect = DragDropEffects.Link;
			}
		}

		#endregion

		private void TableColumnItem_MouseDown(object sender, MouseEventArgs e)
		{
			// Origin for the five-pixel drag threshold checked in the move handler.
			m_StartPoint = e.Location;
		}

		private void TableColumnItem_DoubleClick(object sender, EventArgs e)
		{
			if (!AllColumns)
			{
				JoinedTableControl.Host.AddColumnDefinition(SourceItem, ColumnName);
				return;
			}

			// TableControl inserts each item at child index 0 with Dock Top, so the collection
			// runs bottom to top; reversing adds the columns in the order shown.
			var list = new System.Collections.Generic.List<TableColumnItem>(Parent.Controls.Cast<TableColumnItem>());
			list.Reverse();

			// Alle Spalten einfügen
			JoinedTableControl.Host.BeginAddColumnDefinition();
			// EndAddColumnDefinition runs in finally, so the batch is closed even if adding a
			// column throws.
			try
			{
				foreach (TableColumnItem item in list)
				{
					if (item.AllColumns) continue;
					JoinedTableControl.Host.AddColumnDefinition(item.SourceItem, item.ColumnName);
				}
			}
			finally
			{
				JoinedTableControl.Host.EndAddColumnDefinition();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// TableColumnItem
			// 
			AllowDrop = true;
			AutoSize = true;
			BackColor = SystemColors.Window;
			BorderStyle = BorderStyle.FixedSingle;
			Dock = DockStyle.Top;
			ForeColor = SystemColors.WindowText;
			Size = new Size(100, 23);
			Text = "Column";
			DragDrop += TableColumnItem_DragDrop;
			DragOver += TableColumnItem_DragOver;
			DoubleClick += TableColumnItem_DoubleClick;
			MouseDown += TableColumnItem_MouseDown;
			MouseMove += TableColumnItem_MouseMove;
			ResumeLayout(false);
		}
		#endregion

		#region Felder
		public string TableName { get; set; }
		public string ColumnName { get; set; }
		public Type DataType { get; set; }
		/// <summary>
		/// Marks the synthetic entry that stands for all columns; it is not dragged, accepts no
		/// drops, and on double-click adds its siblings instead of itself.
		/// </summary>
		public bool AllColumns { get; set; }
		private Point m_StartPoint;
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
