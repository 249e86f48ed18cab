/*
 * Wizard page that fills its area with a TypeDescriptionTreeView, held in the field tabbedList. It
 * passes the tree's descriptor, untyped data source, selection and selection event straight
 * through. Next and Finish are enabled only while the tree has a selected item, checked again on
 * page activation and on each selection change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.Controls.UIElements
{
	public class PageTypeDescriptionTreeView : WizardPage
	{
		private IContainer components;
		private TypeDescriptionTreeView tabbedList;

		public PageTypeDescriptionTreeView()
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

		public object DataSource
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

		public object SelectedItem
		{
			get
			{
				return tabbedList.SelectedItem;
			}
		}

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
		/// Runs the selection check when the page activates so the buttons match the current
		/// selection before any change occurs.
		/// </summary>
		private void PageTypeDescriptionTabbedList_PageActivating(object sender, EventArgs e)
		{
			tabbedList_SelectedItemChanged(null, e);
		}

		private void tabbedList_SelectedItemChanged(object sender, EventArgs e)
		{
			CanNext = tabbedList.SelectedItem != null;
			CanFinish = CanNext;
		}

		/// <summary>
		/// Wired to the tree's general DoubleClick event. A double click anywhere on the tree
		/// therefore finishes through ParentWizard.GoFinish, but only while an item is selected.
		/// </summary>
		private void tabbedList_ItemDoubleClick(object sender, EventArgs e)
		{
			if (CanFinish)
				ParentWizard.GoFinish();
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
			this.tabbedList = new BriveVik.Common.Controls.UIElements.TypeDescriptionTreeView();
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
			this.tabbedList.DoubleClick += new System.EventHandler(this.tabbedList_ItemDoubleClick);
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
