/*
 * Wizard page that fills its area with a TypeDescriptionTabbedList and passes the list's
 * descriptor, data source, selection and selection event straight through to it. The page's Next
 * and Finish buttons follow the list. Both are enabled only while an item is selected, and this is
 * checked again when the page activates and on every selection change. Double-clicking an item
 * finishes the wizard when Finish is allowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.UIElements
{
	public class PageTypeDescriptionTabbedList : WizardPage
	{
		private IContainer components;
		private TypeDescriptionTabbedList tabbedList;

		public PageTypeDescriptionTabbedList()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		public UITypeDescriptor Descriptor
		{
			get
			{
				return tabbedList.Descriptor;
			}
			set
			{
				tabbedList.Descriptor = value;
			}
		}

		public IEnumerable<ILTComponent> DataSource
		{
			get
			{
				return tabbedList.DataSource;
			}
			set
			{
				tabbedList.DataSource = value;
			}
		}

		public ILTComponent SelectedItem
		{
			get
			{
				return tabbedList.SelectedItem;
			}
		}

		public ILTComponent[] SelectedItems
		{
			get
			{
				return tabbedList.SelectedItems;
			}
		}

		/// <summary>
		/// Subscriptions are forwarded to the inner list, so handlers attach to the list's own
		/// event rather than to this page.
		/// </summary>
		public event EventHandler SelectedItemChanged
		{
			add
			{
				tabbedList.SelectedItemChanged += value;
			}
			remove
			{
				tabbedList.SelectedItemChanged -= value;
			}
		}

		/// <summary>
		/// Runs the selection check on activation so the buttons match the current selection each
		/// time the page is shown, without waiting for a change.
		/// </summary>
		private void PageTypeDescriptionTabbedList_PageActivating(object sender, EventArgs e)
		{
			tabbedList_SelectedItemChanged(null, e);
		}

		private void tabbedList_SelectedItemChanged(object sender, EventArgs e)
		{
			// A null selection disables both Next and Finish.
			CanNext = tabbedList.SelectedItem != null;
			CanFinish = CanNext;
		}

		private void tabbedList_ItemDoubleClick(object sender, EventArgs e)
		{
			// With no selection CanFinish is false, so a double click does nothing.
			if (CanFinish)
				Finish();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabbedList = new BriveVik.Common.Controls.UIElements.TypeDescriptionTabbedList();
			this.SuspendLayout();
			// 
			// tabbedList
			// 
			this.tabbedList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabbedList.Location = new System.Drawing.Point(20, 20);
			this.tabbedList.Name = "tabbedList";
			this.tabbedList.Size = new System.Drawing.Size(425, 237);
			this.tabbedList.TabIndex = 0;
			this.tabbedList.SelectedItemChanged += new System.EventHandler(this.tabbedList_SelectedItemChanged);
			this.tabbedList.ItemDoubleClick += new System.EventHandler(this.tabbedList_ItemDoubleClick);
			// 
			// PageTypeDescriptionTabbedList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabbedList);
			this.Name = "PageTypeDescriptionTabbedList";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.Size = new System.Drawing.Size(465, 277);
			this.PageActivating += new System.EventHandler(this.PageTypeDescriptionTabbedList_PageActivating);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
