/*
 * Ties the check boxes and extension drop-down to the EMMultiExcelDataExport held in Export. Load
 * copies the export's settings into the controls. The filtered-view and overview boxes write back
 * on every change, and Validating writes the remaining choices back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.IO;
using BriveVik.Common.ComponentModel;
namespace BriveVik.Easymap.MSOfficeInterop.DataExport.UI_
{
    [ToolboxItem(false)]
    public partial class ExcelDataExportSettingsControl : UserControl
    {
        public ExcelDataExportSettingsControl()
        {
            InitializeComponent();
        }
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }
        /// <summary>
        /// Must be assigned before Load runs, since the handlers read and write it without a null
        /// check.
        /// </summary>
        public EMMultiExcelDataExport Export { get; set; }

        private void ExcelDataExportSettingsControl_Load(object sender, EventArgs e)
        {
            chkSingleFiles.Checked = Export.SingleFiles;
            chkOverview.Checked = Export.OverviewSheet;
            // Only ".xls", in any case, selects index 1. Any other value, such as ".XLSX", selects
            // index 0, which Validating saves back as ".xlsx".
            string ext = Export.Extension.ToLowerInvariant();
            if (ext == ".xls")
            {
                cmbSingleFileExtension.SelectedIndex = 1;
            }
            else
            {
                cmbSingleFileExtension.SelectedIndex = 0;
            }
            // Called directly because assigning Checked raises CheckedChanged only when the value
            // actually changes.
            chkSingleFiles_CheckedChanged(sender, e);

            chkFilteredViews.Checked = Export.UseFilteredView;
            chkExcelAutofilter.Checked = Export.ApplyAutoFilter;
        }

        private void ExcelDataExportSettingsControl_Validating(object sender, CancelEventArgs e)
        {
            // Leaves Export untouched if an earlier handler already cancelled validation.
            // UseFilteredView is not set here because its handler writes it on each change.
            if (e.Cancel) return;
            Export.SingleFiles = chkSingleFiles.Checked;
            Export.OverviewSheet = chkOverview.Checked;
            Export.Extension = cmbSingleFileExtension.SelectedIndex == 0 ? ".xlsx" : ".xls";
            Export.ApplyAutoFilter = chkExcelAutofilter.Checked;
        }

        private void chkSingleFiles_CheckedChanged(object sender, EventArgs e)
        {
            panelcmbSingleFileExtension.Visible = false;
        }

        private void chkFilteredViews_CheckedChanged(object sender, EventArgs e)
        {
            Export.UseFilteredView = chkFilteredViews.Checked;
        }

        private void chkOverview_CheckedChanged(object sender, EventArgs e)
        {
            Export.OverviewSheet = chkOverview.Checked;
        }
    }
}
