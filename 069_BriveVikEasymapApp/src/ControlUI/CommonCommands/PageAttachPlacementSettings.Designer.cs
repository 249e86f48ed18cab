namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    partial class PageAttachPlacementSettings
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && ( components != null ))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
                    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAttachPlacementSettings));
                    this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
                    this.settingsGridCategoryItemPlatzierungsvorgaben = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
                    this.settingsGridItemAusrichtung = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
                    this.settingsGridItemAbstand = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
                    this.pageSelectWindowlessComponents1 = new BriveVik.Easymap.App.Dialogs.SelectWindowlessComponents.PageSelectWindowlessComponents();
                    ( (System.ComponentModel.ISupportInitialize) ( this.settingsGrid1 ) ).BeginInit();
                    this.SuspendLayout();
                    // 
                    // settingsGrid1
                    // 
                    resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
                    this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemPlatzierungsvorgaben,
            this.settingsGridItemAusrichtung,
            this.settingsGridItemAbstand});
                    this.settingsGrid1.Name = "settingsGrid1";
                    // 
                    // settingsGridCategoryItemPlatzierungsvorgaben
                    // 
                    resources.ApplyResources(this.settingsGridCategoryItemPlatzierungsvorgaben, "settingsGridCategoryItemPlatzierungsvorgaben");
                    ( (BriveVik.Common.Controls.PropertyEditors.SettingsGridItem) ( this.settingsGridCategoryItemPlatzierungsvorgaben ) ).ReadOnly = true;
                    // 
                    // settingsGridItemAusrichtung
                    // 
                    resources.ApplyResources(this.settingsGridItemAusrichtung, "settingsGridItemAusrichtung");
                    // 
                    // settingsGridItemAbstand
                    // 
                    resources.ApplyResources(this.settingsGridItemAbstand, "settingsGridItemAbstand");
                    // 
                    // pageSelectWindowlessComponents1
                    // 
                    resources.ApplyResources(this.pageSelectWindowlessComponents1, "pageSelectWindowlessComponents1");
                    this.pageSelectWindowlessComponents1.ApplyPageHelpKeyword = false;
                    this.pageSelectWindowlessComponents1.CanApply = false;
                    this.pageSelectWindowlessComponents1.CaptionXamlImageDefinition = null;
                    this.pageSelectWindowlessComponents1.Multiselect = true;
                    this.pageSelectWindowlessComponents1.Name = "pageSelectWindowlessComponents1";
                    this.pageSelectWindowlessComponents1.ParentWizard = null;
                    this.pageSelectWindowlessComponents1.ShowApply = false;
                    this.pageSelectWindowlessComponents1.TabImage = null;
                    // 
                    // PageAttachPlacementSettings
                    // 
                    resources.ApplyResources(this, "$this");
                    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    this.Controls.Add(this.pageSelectWindowlessComponents1);
                    this.Controls.Add(this.settingsGrid1);
                    this.Name = "PageAttachPlacementSettings";
                    ( (System.ComponentModel.ISupportInitialize) ( this.settingsGrid1 ) ).EndInit();
                    this.ResumeLayout(false);
                    this.PerformLayout();

        }

        #endregion

        private Common.Controls.PropertyEditors.SettingsGrid settingsGrid1;
        private Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemPlatzierungsvorgaben;
        private Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemAusrichtung;
        private Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemAbstand;
        private Dialogs.SelectWindowlessComponents.PageSelectWindowlessComponents pageSelectWindowlessComponents1;
    }
}
