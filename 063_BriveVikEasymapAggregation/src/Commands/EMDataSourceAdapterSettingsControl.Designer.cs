namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
   partial class EMDataSourceAdapterSettingsControl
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
         if (disposing && components != null)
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMDataSourceAdapterSettingsControl));
			this.cbAggregation = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.lblAggregation = new System.Windows.Forms.Label();
			this.cbSpalte = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
			this.lblDatenspalte = new System.Windows.Forms.Label();
			this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.panelTabZelleOptSpalte = new System.Windows.Forms.Panel();
			this.panelTabZelleAggModus = new System.Windows.Forms.Panel();
			this.tableKopplungSelector1 = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector();
			this.tableLayoutPanel2.SuspendLayout();
			this.panelTabZelleOptSpalte.SuspendLayout();
			this.panelTabZelleAggModus.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbAggregation
			// 
			resources.ApplyResources(this.cbAggregation, "cbAggregation");
			this.cbAggregation.Name = "cbAggregation";
			// 
			// lblAggregation
			// 
			resources.ApplyResources(this.lblAggregation, "lblAggregation");
			this.lblAggregation.Name = "lblAggregation";
			// 
			// cbSpalte
			// 
			resources.ApplyResources(this.cbSpalte, "cbSpalte");
			this.cbSpalte.Name = "cbSpalte";
			this.cbSpalte.SelectedItemChanged += new System.EventHandler(this.cbSpalte_SelectedIndexChanged);
			// 
			// lblDatenspalte
			// 
			resources.ApplyResources(this.lblDatenspalte, "lblDatenspalte");
			this.lblDatenspalte.Name = "lblDatenspalte";
			// 
			// horizontalRuleDaten
			// 
			resources.ApplyResources(this.horizontalRuleDaten, "horizontalRuleDaten");
			this.horizontalRuleDaten.Name = "horizontalRuleDaten";
			// 
			// horizontalRule1
			// 
			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.Name = "horizontalRule1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.panelTabZelleOptSpalte, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.panelTabZelleAggModus, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// panelTabZelleOptSpalte
			// 
			this.panelTabZelleOptSpalte.Controls.Add(this.lblDatenspalte);
			this.panelTabZelleOptSpalte.Controls.Add(this.cbSpalte);
			resources.ApplyResources(this.panelTabZelleOptSpalte, "panelTabZelleOptSpalte");
			this.panelTabZelleOptSpalte.Name = "panelTabZelleOptSpalte";
			// 
			// panelTabZelleAggModus
			// 
			this.panelTabZelleAggModus.Controls.Add(this.lblAggregation);
			this.panelTabZelleAggModus.Controls.Add(this.cbAggregation);
			resources.ApplyResources(this.panelTabZelleAggModus, "panelTabZelleAggModus");
			this.panelTabZelleAggModus.Name = "panelTabZelleAggModus";
			// 
			// tableKopplungSelector1
			// 
			resources.ApplyResources(this.tableKopplungSelector1, "tableKopplungSelector1");
			this.tableKopplungSelector1.Name = "tableKopplungSelector1";
			this.tableKopplungSelector1.DataSourceChanged += new System.EventHandler(this.TableKopplungSelector1_DataSourceChanged);
			this.tableKopplungSelector1.GeocoderChanged += new System.EventHandler(this.TableKopplungSelector1_GeocoderChanged);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableKopplungSelector1);
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.horizontalRule1);
			this.Controls.Add(this.horizontalRuleDaten);
			this.Name = "EMDataSourceAdapterSettingsControl";
			this.Resize += new System.EventHandler(this.EMDataSourceAdapterSettingsControl_Resize);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.panelTabZelleOptSpalte.ResumeLayout(false);
			this.panelTabZelleOptSpalte.PerformLayout();
			this.panelTabZelleAggModus.ResumeLayout(false);
			this.panelTabZelleAggModus.PerformLayout();
			this.ResumeLayout(false);

      }

      #endregion
      private Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbAggregation;
      private System.Windows.Forms.Label lblAggregation;
      private Common.Controls.UIElements.TypeDescriptionComboBoxFlat cbSpalte;
      private System.Windows.Forms.Label lblDatenspalte;
      protected Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
      protected Common.Controls.Boxes.HorizontalRule horizontalRule1;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
      private System.Windows.Forms.Panel panelTabZelleOptSpalte;
      private System.Windows.Forms.Panel panelTabZelleAggModus;
      private BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector tableKopplungSelector1;

   }
}
