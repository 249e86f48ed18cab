/*
 * A toolbar docked at the top of its parent gives cut, copy and paste buttons that act on the text
 * box assigned through TextBox. Assigning a box subscribes to its ReadOnlyChanged event, so cut
 * and paste are hidden while the box is read-only and shown again when it is editable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Common.Controls.Textfields
{
	public class CopyPasteToolbar : UserControl
	{
		TextBoxBase m_richTextBox;
		private System.ComponentModel.IContainer components = null;
		private DefaultSizeToolStrip toolStrip1;
		private XamlToolStripButton btnCut;
		private XamlToolStripButton btnCopy;
		private XamlToolStripButton btnPaste;

		public CopyPasteToolbar()
		{
			this.Dock = DockStyle.Top;
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Setting null detaches the ReadOnlyChanged handler, so the text box no longer
			// references this toolbar after disposal.
			this.TextBox = null;

			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		public TextBoxBase TextBox
		{
			get{return m_richTextBox;}
			set
			{
				// The handler is removed from the old box first, so reassigning never leaves two
				// boxes driving the buttons.
				if (m_richTextBox!=null)
					m_richTextBox.ReadOnlyChanged -= new EventHandler(m_richTextBox_ReadOnlyChanged);

				m_richTextBox = value;

				if (m_richTextBox!=null)
				{
					m_richTextBox.ReadOnlyChanged += new EventHandler(m_richTextBox_ReadOnlyChanged);
					// Syncs the buttons with the new box's current ReadOnly state without waiting
					// for a change event.
					this.CheckEnableButtons();
				}
			}
		}

		void m_richTextBox_ReadOnlyChanged(object sender, System.EventArgs e)
		{
			this.CheckEnableButtons();
		}

		void CheckEnableButtons()
		{
			// With no box assigned, the buttons keep whatever visibility they last had.
			if (m_richTextBox==null)
				return;

			this.btnCut.Visible = !m_richTextBox.ReadOnly;
			this.btnPaste.Visible = !m_richTextBox.ReadOnly;
		}

		private void btnCut_Click(object sender, System.EventArgs e)
		{
			if (m_richTextBox!=null)
				m_richTextBox.Cut();
		}

		private void btnCopy_Click(object sender, System.EventArgs e)
		{
			if (m_richTextBox!=null)
				m_richTextBox.Copy();
		}

		private void btnPaste_Click(object sender, System.EventArgs e)
		{
			if (m_richTextBox!=null)
				m_richTextBox.Paste();
		}

		public ToolStrip ToolStrip
		{
			get {return toolStrip1;}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFBoxToolbar));
			this.toolStrip1 = new DefaultSizeToolStrip();
			this.btnCut = new XamlToolStripButton();
			this.btnCopy = new XamlToolStripButton();
			this.btnPaste = new XamlToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.btnCut,
				this.btnCopy,
				this.btnPaste});
			this.toolStrip1.Name = "toolStrip1";
			// 
			// btnCut
			// 
			this.btnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnCut.XamlImageDefinition = Resources.Cut;
			resources.ApplyResources(this.btnCut, "btnCut");
			this.btnCut.Name = "btnCut";
			this.btnCut.Click += new System.EventHandler(this.btnCut_Click);
			// 
			// btnCopy
			// 
			this.btnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnCopy.XamlImageDefinition = Resources.Copy;
			resources.ApplyResources(this.btnCopy, "btnCopy");
			this.btnCopy.Name = "btnCopy";
			this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
			// 
			// btnPaste
			// 
			this.btnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnPaste.XamlImageDefinition = Resources.Paste;
			resources.ApplyResources(this.btnPaste, "btnPaste");
			this.btnPaste.Name = "btnPaste";
			this.btnPaste.Click += new System.EventHandler(this.btnPaste_Click);
			// 
			// CopyPasteToolbar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Name = "RTFBoxToolbar";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
