/*
 * A wizard page for choosing the workbook: it sets the Excel file filter and default extension,
 * keeps its own recently-used list under "MRU_XLS", and copies the file name between the page and
 * the provider's Filename in both directions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Providers.ExcelDataProvider_old
{
    public class ExcelDataProviderPage1 : PageChooseFilename
    {
        public ExcelDataProviderPage1()
        {
            InitializeComponent();
            FileFilter = Resources.ExcelDataProviderFileDialogFilter;
            DefaultExtension = Resources.ExcelDataProviderDefaultExtension;
            MruSubKey = "MRU_XLS";
            CaptionImageIconProvider = new IconSupport(Resources.MSEXCEL.FromGDI());
        }

        /// <summary>
        /// An empty provider Filename leaves the page's current choice in place.
        /// </summary>
        private void ExcelDataProviderPage1_PageActivating(object sender, EventArgs e)
        {
            ExcelDataProvider p = (ExcelDataProvider) Provider;
            if (!string.IsNullOrEmpty(p.Filename))
            {
                FileName = p.Filename;
            }
        }

        private void ExcelDataProviderPage1_Changed(object sender, EventArgs e)
        {
            ExcelDataProvider p = (ExcelDataProvider) Provider;
            // Writes back only on a real difference, so reopening or confirming the same file does
            // not touch the provider's table name or connection string.
            if (p.Filename != FileName)
            {
                p.Filename = FileName;
            }
        }

        protected override void InitProvider()
        {
            ExcelDataProvider p = (ExcelDataProvider) Provider;
            if (!string.IsNullOrEmpty(p.Filename))
            {
                FileName = p.Filename;
            }
        }

        /// <summary>
        /// Wires the activation and change handlers that keep the page and the provider in step.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExcelDataProviderPage1));
            SuspendLayout();
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ExcelDataProviderPage1";
            PageActivating += new EventHandler(ExcelDataProviderPage1_PageActivating);
            Changed += new EventHandler(ExcelDataProviderPage1_Changed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
