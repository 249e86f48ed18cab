/*
 * Provides the first Excel wizard page, where the workbook file is chosen. The constructor sets
 * the dialog filter, the default extension, an MRU key derived from that extension and the Excel
 * icon. The file name shown comes from the provider when the page initialises or activates. Each
 * change on the page is written back to the provider's Filename, but only when it differs.
 */
using System;
using BriveVik.Common.Graphics;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Providers.ExcelDataProvider
{
	public class ExcelDataProviderPage1 : PageChooseFilename
	{
		public ExcelDataProviderPage1()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();
			//
			// Filechooser-Page
			//
			this.FileFilter = Resources.ExcelDataProviderFileDialogFilter;
			this.DefaultExtension = Resources.ExcelDataProviderDefaultExtension;
			this.MruSubKey = MRUList.GetMRUSubkeyForExtension(this.DefaultExtension);
			this.CaptionImageIconProvider = new IconSupport(Resources.MSEXCEL.FromGDI());
		}

		private void ExcelDataProviderPage1_PageActivating(object sender, EventArgs e)
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			// An empty provider file name leaves whatever the page already shows.
			if(!String.IsNullOrEmpty(dataSource.Filename))
			{
				this.FileName = dataSource.Filename;
			}
		}

		private void ExcelDataProviderPage1_Changed(object sender, EventArgs e)
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			// Assigning only on a real difference avoids triggering the provider's Filename setter
			// for an unchanged value.
			if (dataSource.Filename != this.FileName)
			{
				dataSource.Filename = FileName;
			}

		}

		protected override void InitProvider()
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			if (!String.IsNullOrEmpty(dataSource.Filename))
			{
				this.FileName = dataSource.Filename;
			}
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelDataProviderPage1));
			this.SuspendLayout();
			// 
			// ExcelDataProviderPage1
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ExcelDataProviderPage1";
			this.PageActivating += new System.EventHandler(this.ExcelDataProviderPage1_PageActivating);
			this.Changed += new System.EventHandler(this.ExcelDataProviderPage1_Changed);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
