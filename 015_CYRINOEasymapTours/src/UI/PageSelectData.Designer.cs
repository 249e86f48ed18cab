namespace CYRINO.Easymap.Tours.UI
{
    partial class PageSelectData
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageSelectData));
            this.tableKopplungSelector1 = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbKeyColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbNameColumn = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.panelDatasourceSettings = new System.Windows.Forms.Panel();
            this.panelColumns = new System.Windows.Forms.Panel();
            this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panelDatasourceSettings.SuspendLayout();
            this.panelColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableKopplungSelector1
            // 
            resources.ApplyResources(this.tableKopplungSelector1, "tableKopplungSelector1");
            this.tableKopplungSelector1.Name = "tableKopplungSelector1";
            this.tableKopplungSelector1.DataSourceChanged += new System.EventHandler(this.tableKopplungSelector1_DataSourceChanged);
            this.tableKopplungSelector1.GeocoderChanged += new System.EventHandler(this.tableKopplungSelector1_GeocoderChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbKeyColumn
            // 
            resources.ApplyResources(this.cmbKeyColumn, "cmbKeyColumn");
            this.cmbKeyColumn.Name = "cmbKeyColumn";
            this.cmbKeyColumn.SelectedItemChanged += new System.EventHandler(this.cmbKeyColumn_SelectedItemChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cmbNameColumn
            // 
            resources.ApplyResources(this.cmbNameColumn, "cmbNameColumn");
            this.cmbNameColumn.Name = "cmbNameColumn";
            this.cmbNameColumn.SelectedItemChanged += new System.EventHandler(this.cmbKeyColumn_SelectedItemChanged);
            // 
            // panelDatasourceSettings
            // 
            this.panelDatasourceSettings.Controls.Add(this.panelColumns);
            this.panelDatasourceSettings.Controls.Add(this.horizontalRule2);
            this.panelDatasourceSettings.Controls.Add(this.tableKopplungSelector1);
            this.panelDatasourceSettings.Controls.Add(this.horizontalRule1);
            resources.ApplyResources(this.panelDatasourceSettings, "panelDatasourceSettings");
            this.panelDatasourceSettings.Name = "panelDatasourceSettings";
            // 
            // panelColumns
            // 
            this.panelColumns.Controls.Add(this.cmbNameColumn);
            this.panelColumns.Controls.Add(this.label3);
            this.panelColumns.Controls.Add(this.cmbKeyColumn);
            this.panelColumns.Controls.Add(this.label2);
            resources.ApplyResources(this.panelColumns, "panelColumns");
            this.panelColumns.Name = "panelColumns";
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
            this.horizontalRule2.Name = "horizontalRule2";
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // PageSelectData
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanFinish = false;
            this.Controls.Add(this.panelDatasourceSettings);
            this.Name = "PageSelectData";
            this.PageActivating += new System.EventHandler(this.PageSelectData_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageSelectData_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageSelectData_NextPressed);
            this.panelDatasourceSettings.ResumeLayout(false);
            this.panelColumns.ResumeLayout(false);
            this.panelColumns.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector tableKopplungSelector1;
        private System.Windows.Forms.Label label2;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cmbKeyColumn;
        private System.Windows.Forms.Label label3;
        private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat cmbNameColumn;
        private System.Windows.Forms.Panel panelDatasourceSettings;
        private System.Windows.Forms.Panel panelColumns;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
        private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule2;
    }
}
