namespace BriveVik.Easymap.App.Kopplung.UI
{
    partial class PageEditRowState
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageEditRowState));
            this.grid = new BriveVik.Easymap.Controls.Kopplung.KopplungList();
            this.btnZuordnungsstatistik = new System.Windows.Forms.Button();
            this.linkAlleAnzeigen = new System.Windows.Forms.LinkLabel();
            this.localizedTextAutoKopplungenAusblenden = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.hintPanel1 = new BriveVik.Common.Controls.Textfields.HintPanel();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            resources.ApplyResources(this.grid, "grid");
            this.grid.CanShowZuordnungsstatistik = false;
            this.grid.Name = "grid";
            this.grid.AutoChooseColumn += new BriveVik.Easymap.Controls.Kopplung.AutoChooseColumnHandler(this.grid_AutoChooseColumn);
            // 
            // btnZuordnungsstatistik
            // 
            resources.ApplyResources(this.btnZuordnungsstatistik, "btnZuordnungsstatistik");
            this.btnZuordnungsstatistik.Name = "btnZuordnungsstatistik";
            this.btnZuordnungsstatistik.UseVisualStyleBackColor = true;
            this.btnZuordnungsstatistik.Click += new System.EventHandler(this.btnZuordnungsstatistik_Click);
            // 
            // linkAlleAnzeigen
            // 
            resources.ApplyResources(this.linkAlleAnzeigen, "linkAlleAnzeigen");
            this.linkAlleAnzeigen.Name = "linkAlleAnzeigen";
            this.linkAlleAnzeigen.TabStop = true;
            this.linkAlleAnzeigen.Click += new System.EventHandler(this.LinkAlleAnzeigen_Click);
            // 
            // localizedTextAutoKopplungenAusblenden
            // 
            resources.ApplyResources(this.localizedTextAutoKopplungenAusblenden, "localizedTextAutoKopplungenAusblenden");
            // 
            // hintPanel1
            // 
            this.hintPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.hintPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.hintPanel1, "hintPanel1");
            this.hintPanel1.Name = "hintPanel1";
            // 
            // PageEditRowState
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnZuordnungsstatistik);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.hintPanel1);
            this.Name = "PageEditRowState";
            this.PageActivating += new System.EventHandler(this.PageEditRowState_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.PageEditRowState_PageDeactivating);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageEditRowState_FinishPressed);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private BriveVik.Easymap.Controls.Kopplung.KopplungList grid;
        private System.Windows.Forms.Button btnZuordnungsstatistik;
        private System.Windows.Forms.LinkLabel linkAlleAnzeigen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextAutoKopplungenAusblenden;
        private BriveVik.Common.Controls.Textfields.HintPanel hintPanel1;
    }
}
