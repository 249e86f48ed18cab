/*
 * Control that looks like a combo box, but its native list holds at most the current selection;
 * choices come from a context menu built from DataSource on each left mouse press. The press
 * raises DropDown, hides the native list, then builds menu items through Helper with select_click
 * as their click handler. Clicking one stores its Tag in SelectedItem, which rebuilds the combo's
 * single item and raises SelectedItemChanged. The shown item's caption and icon come from
 * Descriptor through the combo's TextRequested and ImageRequested events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
	public class TypeDescriptionComboBox : UserControl
	{
		private object m_SelectedItem;
		/// <summary>
		/// Win32 combo box message that shows or hides the drop-down list depending on wParam.
		/// </summary>
		private const int CB_SHOWDROPDOWN = 0x014F;
		private IContainer components;
		private ImageComboBox comboBox1;

		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		public TypeDescriptionComboBox()
		{
			InitializeComponent();
			Descriptor = UITypeDescriptor.Default;
			comboBox1.StringFormat.Trimming = StringTrimming.EllipsisPath;
			ShowDisplayTextCategories = true;
			SkipDisplayTextCategories = 0;
		}

		/// <summary>
		/// Keeps the base preferred width but replaces the height with the font-derived combo box
		/// height, whatever height was proposed.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			var ret = base.GetPreferredSize(proposedSize);
			var height = ComboBoxRendererPlus.GetComboboxHeight(Font);
			ret = new Size(ret.Width, height);
			return ret;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.IEnumerable DataSource { get; set; }
        

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UITypeDescriptor Descriptor { get; set; }
        
		public event EventHandler SelectedItemChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedItem
		{
			get
			{
				return m_SelectedItem;
			}
			// The combo's items are rebuilt to hold only the new value, or nothing for null. The
			// event fires only when the reference changed, so assigning the same object again
			// refreshes the display silently.
			set
			{
				var prevSelectedItem = m_SelectedItem;
				m_SelectedItem = value;
				comboBox1.Items.Clear();
				if (value != null)
				{
					comboBox1.Items.Add(value);
					comboBox1.SelectedItem = value;
				}
				if (prevSelectedItem != value && SelectedItemChanged != null)
				{
					SelectedItemChanged(this, EventArgs.Empty);
				}
			}
		}

		public int DropDownWidth
		{
			get { return comboBox1.DropDownWidth; }
			set { comboBox1.DropDownWidth = value; }
		}

		[DefaultValue(0)]
		public int SkipDisplayTextCategories { get; set; }

		[DefaultValue(true)]
		public bool ShowDisplayTextCategories { get; set; }

		protected virtual void OnMenuStripCreated(ContextMenuStrip strip)
		{
		}

		/// <summary>
		/// A new menu and font are made for every opening and disposed through BeginInvoke after
		/// Closed, so disposal runs after the close handling has returned. The menu is anchored at
		/// the combo's bottom-right corner and opens below and to the left.
		/// </summary>
		private void ShowDropDown()
		{
			var items = Helper.GenerateToolItemsForObjects(DataSource, Descriptor, null, select_click );
			var menu = new ContextMenuStrip();
			var menuFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			menu.Font = menuFont;
			menu.Closed += (s, ev) => BeginInvoke((MethodInvoker)(() => { menu.Dispose(); menuFont.Dispose(); }));
			menu.Items.AddRange(items.ToArray());
			OnMenuStripCreated(menu);
            var p = new Point(comboBox1.Bounds.Right, comboBox1.Bounds.Bottom);
			menu.Show(comboBox1, p, ToolStripDropDownDirection.BelowLeft);
		}

		private void select_click(object sender, EventArgs e)
		{
			var item = (ToolStripItem)sender;
			SelectedItem = item.Tag;
		}

		private void comboBox1_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
		{
			TypeDescription td = Descriptor.GetTypeDescription(item);
			image = td.GetIcon(new Graphics.IconProviderArgs(preferredSize, BackColor.FromGDI(), WinformsFactory.Default));
		}

		/// <summary>
		/// Both display settings are copied onto the description before FullCaption is read, so the
		/// caption follows this control's current settings.
		/// </summary>
		private void comboBox1_TextRequested(object sender, object item, ref string text)
		{
			TypeDescription td = Descriptor.GetTypeDescription(item);
			td.ShowCategoriesHint = ShowDisplayTextCategories;
			td.SkipCategoriesHint = SkipDisplayTextCategories;
			text = td.FullCaption;
		}

		public event EventHandler DropDown;

		private void comboBox1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// DropDown is raised before the menu is built, so a handler that changes
				// DataSource affects this opening.
				if (DropDown != null)
					DropDown(this, EventArgs.Empty);

				// Needed to refresh the selected name
				if (comboBox1.Items.Count > 0)
				{
					// A zero wParam asks the native list to hide, so only the context menu
					// appears.
					SendMessage(comboBox1.Handle, CB_SHOWDROPDOWN, IntPtr.Zero, IntPtr.Zero);
					comboBox1.SelectedIndex = 0;
				}
				ShowDropDown();
			}
		}

		protected override void Dispose(bool disposing)
		{
			SelectedItemChanged = null;
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			DataSource = null;
			Descriptor = null;
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBox1 = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.SuspendLayout();
			// 
			// comboBox1
			// 
			this.comboBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox1.DropDownHeight = 1;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.DropDownWidth = 1;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.IntegralHeight = false;
			this.comboBox1.Location = new System.Drawing.Point(0, 0);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.ShowImageTextSeparator = true;
			this.comboBox1.Size = new System.Drawing.Size(239, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.TextRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestTextDelegate(this.comboBox1_TextRequested);
			this.comboBox1.ImageRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestImageDelegate(this.comboBox1_ImageRequested);
			this.comboBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.comboBox1_MouseDown);
			// 
			// TypeDescriptionComboBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.comboBox1);
			this.MinimumSize = new System.Drawing.Size(25, 21);
			this.Name = "TypeDescriptionComboBox";
			this.Size = new System.Drawing.Size(239, 166);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
