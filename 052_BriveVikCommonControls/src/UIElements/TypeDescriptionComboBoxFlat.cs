/*
 * Combo box control whose list is refilled from DataSource each time it drops down, with each
 * item's caption and icon taken from Descriptor. Selection flows both ways. The combo's
 * SelectedIndexChanged feeds SelectedItem, and setting SelectedItem adds the item to the list if
 * absent and selects it there. SelectedItemChanged is raised only when the reference changes.
 * Height is tied to the font: the preferred, minimum and maximum sizes all derive it from
 * ComboBoxRendererPlus, while widths come from values the caller sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
	using Size = System.Drawing.Size;
	using StringTrimming = System.Drawing.StringTrimming;

	public class TypeDescriptionComboBoxFlat : UserControl
	{
		/// <summary>
		/// Only the widths of these caller-set sizes are used; their heights are replaced when
		/// read.
		/// </summary>
		private Size s_userDefMaximumSize = Size.Empty;
		private Size s_userDefMinimumSize = Size.Empty;
		private System.Collections.IEnumerable m_dataSource;
		private object m_SelectedItem;
		private IContainer components;
		private ImageComboBox comboBox1;
		private ComboBoxDropDownSizer comboBoxDropDownSizer1;

		public TypeDescriptionComboBoxFlat()
		{
			InitializeComponent();
			Descriptor = UITypeDescriptor.Default;
			comboBox1.StringFormat.Trimming = StringTrimming.EllipsisPath;
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			var ret = base.GetPreferredSize(proposedSize);
			var height = ComboBoxRendererPlus.GetComboboxHeight(Font);
			ret = new Size(ret.Width, Math.Max(height, ret.Height));
			return ret;
		}

		/// <summary>
		/// Example: if the font gives a combo height of 21, MaximumSize reads 21+1=22 high and
		/// MinimumSize reads 21, so the control stays 21 to 22 pixels tall. An unset width stays 0,
		/// which Windows Forms treats as no limit.
		/// </summary>
		public override Size MaximumSize
		{
			get
			{
				var height = ComboBoxRendererPlus.GetComboboxHeight(Font);
				return new Size(s_userDefMaximumSize.Width, height + 1);
			}
			set
			{
				s_userDefMaximumSize = value;
			}
		}

		public override Size MinimumSize
		{
			get
			{
				var height = ComboBoxRendererPlus.GetComboboxHeight(Font);
				return new Size(s_userDefMinimumSize.Width, height);
			}
			set
			{
				s_userDefMinimumSize = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.IEnumerable DataSource
		{
			get
			{
				return m_dataSource;
			}
			// Assigning the same reference is ignored; a new source resets the combo's selected
			// index.
			set
			{
				if (m_dataSource == value)
					return;

				m_dataSource = value;
				OnDataSourceChanged();
			}
		}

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
			set
			{
				var prevSelectedItem = m_SelectedItem;
				m_SelectedItem = value;
				// The value is added if missing so the combo can display it before the list is
				// loaded from DataSource. Setting the combo's selection raises
				// SelectedIndexChanged, which writes the same value back here. Because the
				// reference then matches, no second event fires.
				if (value != null)
				{
					if (!comboBox1.Items.Contains(value))
						comboBox1.Items.Add(value);
					comboBox1.SelectedItem = value;
				}
				else
				{
					comboBox1.SelectedItem = null;
				}
				if (prevSelectedItem != value && SelectedItemChanged != null)
				{
					SelectedItemChanged(this, EventArgs.Empty);
				}
			}
		}

		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool ShowDisplayTextCategories { get; set; }

		[DefaultValue(0)]
		public int SkipDisplayTextCategories { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageComboBox ComboBox
		{
			get { return comboBox1; }
		}

		private void comboBox1_ImageRequested(object sender, object item, BriveVik.Drawing.Size preferredSize, out BriveVik.Drawing.IImage image)
		{
			TypeDescription td = Descriptor.GetTypeDescription(item, null, preferredSize);
			image = td.GetIcon(new Graphics.IconProviderArgs(preferredSize, comboBox1.BackColor.FromGDI(), WinformsFactory.Default));
		}

		/// <summary>
		/// The reset happens only on the UI thread; when DataSource is assigned from another
		/// thread, the combo's selection stays as it was.
		/// </summary>
		private void OnDataSourceChanged()
		{
			if (!comboBox1.InvokeRequired)
				comboBox1.SelectedIndex = -1;
		}

		private void comboBox1_TextRequested(object sender, object item, ref string text)
		{
			TypeDescription td = Descriptor.GetTypeDescription(item);
			// With categories enabled the text is built by GenerateFullCaption using
			// SkipDisplayTextCategories; otherwise only the plain caption is shown.
			if (ShowDisplayTextCategories)
			{
				text = td.GenerateFullCaption(SkipDisplayTextCategories);
			}
			else
				text = td.Caption;
		}

		/// <summary>
		/// Rebuilds the items from the current DataSource on every opening. The stored selection is
		/// selected again only if the new items contain it, and a null DataSource leaves the list
		/// empty.
		/// </summary>
		private void comboBox1_DropDown(object sender, EventArgs e)
		{
			comboBox1.Items.Clear();
			if (DataSource == null)
				return;
			foreach (object item in DataSource)
				comboBox1.Items.Add(item);
			if (this.SelectedItem != null && comboBox1.Items.Contains(SelectedItem))
				comboBox1.SelectedItem = SelectedItem;
			comboBox1.AdjustDropDownWidth();
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			SelectedItem = comboBox1.SelectedItem;
		}

		public event ImageComboBox.RequestColorDelegate FontColorRequested
		{
			add
			{
				comboBox1.FontColorRequested += value;
			}
			remove
			{
				comboBox1.FontColorRequested -= value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			SelectedItemChanged = null;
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
			this.components = new System.ComponentModel.Container();
			this.comboBox1 = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.comboBoxDropDownSizer1 = new BriveVik.Common.Controls.Boxes.ComboBoxDropDownSizer(this.components);
			this.SuspendLayout();
			// 
			// comboBoxDropDownSizer1
			// 
			this.comboBoxDropDownSizer1.SetAutoSizeDropDown(this.comboBox1, true);
			// 
			// comboBox1
			// 
			this.comboBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.IntegralHeight = false;
			this.comboBox1.Location = new System.Drawing.Point(0, 0);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.ShowImageTextSeparator = true;
			this.comboBox1.Size = new System.Drawing.Size(239, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.TextRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestTextDelegate(this.comboBox1_TextRequested);
			this.comboBox1.ImageRequested += new BriveVik.Common.Controls.Boxes.ImageComboBox.RequestImageDelegate(this.comboBox1_ImageRequested);
			this.comboBox1.DropDown += new System.EventHandler(this.comboBox1_DropDown);
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// TypeDescriptionComboBoxFlat
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.Controls.Add(this.comboBox1);
			this.MinimumSize = new System.Drawing.Size(25, 21);
			this.Name = "TypeDescriptionComboBoxFlat";
			this.Size = new System.Drawing.Size(239, 166);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
