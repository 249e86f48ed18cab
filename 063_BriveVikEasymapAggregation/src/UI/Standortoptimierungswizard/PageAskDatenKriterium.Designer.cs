using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Common.Controls.Localization;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
    partial class PageAskDatenKriterium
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskDatenKriterium));
            this.rbUngewichteterSchwerpunkt = new System.Windows.Forms.RadioButton();
            this.systemIconBox1 = new BriveVik.Common.Controls.Boxes.SystemIconBox();
            this.lblInfoUngewichtet = new System.Windows.Forms.Label();
            this.rbGewichteterSchwerpunkt = new System.Windows.Forms.RadioButton();
            this.systemIconBox2 = new BriveVik.Common.Controls.Boxes.SystemIconBox();
            this.lblInfoGewichtet = new System.Windows.Forms.Label();
            this.dataAdapterSettings1 = new BriveVik.Easymap.Aggregation.Commands.Internal.EMDataSourceAdapterSettingsControl();
            this.locTextEinstellungenSindUngueltig = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextWarnung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextFrageWarnungDatenPassenNicht = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.horizontalRuleWeitereOptionen = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.commitablePropertyGridWeitereOptionen = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
            this.localizedTextEntfernungsberechnung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextLizenzhinweis = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.systemIconBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemIconBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.commitablePropertyGridWeitereOptionen)).BeginInit();
            this.SuspendLayout();
            // 
            // rbUngewichteterSchwerpunkt
            // 
            resources.ApplyResources(this.rbUngewichteterSchwerpunkt, "rbUngewichteterSchwerpunkt");
            this.rbUngewichteterSchwerpunkt.Name = "rbUngewichteterSchwerpunkt";
            this.rbUngewichteterSchwerpunkt.TabStop = true;
            this.rbUngewichteterSchwerpunkt.Tag = "0";
            this.rbUngewichteterSchwerpunkt.UseVisualStyleBackColor = true;
            // 
            // systemIconBox1
            // 
            this.systemIconBox1.IconType = System.Windows.Forms.MessageBoxIcon.Asterisk;
            resources.ApplyResources(this.systemIconBox1, "systemIconBox1");
            this.systemIconBox1.Name = "systemIconBox1";
            // 
            // lblInfoUngewichtet
            // 
            resources.ApplyResources(this.lblInfoUngewichtet, "lblInfoUngewichtet");
            this.lblInfoUngewichtet.Name = "lblInfoUngewichtet";
            // 
            // rbGewichteterSchwerpunkt
            // 
            resources.ApplyResources(this.rbGewichteterSchwerpunkt, "rbGewichteterSchwerpunkt");
            this.rbGewichteterSchwerpunkt.Name = "rbGewichteterSchwerpunkt";
            this.rbGewichteterSchwerpunkt.TabStop = true;
            this.rbGewichteterSchwerpunkt.Tag = "1";
            this.rbGewichteterSchwerpunkt.UseVisualStyleBackColor = true;
            // 
            // systemIconBox2
            // 
            this.systemIconBox2.IconType = System.Windows.Forms.MessageBoxIcon.Asterisk;
            resources.ApplyResources(this.systemIconBox2, "systemIconBox2");
            this.systemIconBox2.Name = "systemIconBox2";
            // 
            // lblInfoGewichtet
            // 
            resources.ApplyResources(this.lblInfoGewichtet, "lblInfoGewichtet");
            this.lblInfoGewichtet.Name = "lblInfoGewichtet";
            // 
            // dataAdapterSettings1
            // 
            resources.ApplyResources(this.dataAdapterSettings1, "dataAdapterSettings1");
            this.dataAdapterSettings1.Name = "dataAdapterSettings1";
            // 
            // locTextEinstellungenSindUngueltig
            // 
            resources.ApplyResources(this.locTextEinstellungenSindUngueltig, "locTextEinstellungenSindUngueltig");
            // 
            // locTextWarnung
            // 
            resources.ApplyResources(this.locTextWarnung, "locTextWarnung");
            // 
            // locTextFrageWarnungDatenPassenNicht
            // 
            resources.ApplyResources(this.locTextFrageWarnungDatenPassenNicht, "locTextFrageWarnungDatenPassenNicht");
            // 
            // horizontalRuleWeitereOptionen
            // 
            resources.ApplyResources(this.horizontalRuleWeitereOptionen, "horizontalRuleWeitereOptionen");
            this.horizontalRuleWeitereOptionen.Name = "horizontalRuleWeitereOptionen";
            // 
            // commitablePropertyGridWeitereOptionen
            // 
            resources.ApplyResources(this.commitablePropertyGridWeitereOptionen, "commitablePropertyGridWeitereOptionen");
            this.commitablePropertyGridWeitereOptionen.CategoryForeColor = System.Drawing.Color.Empty;
            this.commitablePropertyGridWeitereOptionen.CommandsForeColor = System.Drawing.Color.Empty;
            this.commitablePropertyGridWeitereOptionen.Name = "commitablePropertyGridWeitereOptionen";
            this.commitablePropertyGridWeitereOptionen.SelectedObject = null;
            this.commitablePropertyGridWeitereOptionen.SelectedObjects = null;
            // 
            // localizedTextEntfernungsberechnung
            // 
            resources.ApplyResources(this.localizedTextEntfernungsberechnung, "localizedTextEntfernungsberechnung");
            // 
            // localizedTextLizenzhinweis
            // 
            resources.ApplyResources(this.localizedTextLizenzhinweis, "localizedTextLizenzhinweis");
            // 
            // PageAskDatenKriterium
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.commitablePropertyGridWeitereOptionen);
            this.Controls.Add(this.horizontalRuleWeitereOptionen);
            this.Controls.Add(this.dataAdapterSettings1);
            this.Controls.Add(this.systemIconBox2);
            this.Controls.Add(this.lblInfoGewichtet);
            this.Controls.Add(this.rbGewichteterSchwerpunkt);
            this.Controls.Add(this.systemIconBox1);
            this.Controls.Add(this.lblInfoUngewichtet);
            this.Controls.Add(this.rbUngewichteterSchwerpunkt);
            this.LtHelpProviderEntry = "StdoOptPageAskDatenKriterium";
            this.Name = "PageAskDatenKriterium";
            ((System.ComponentModel.ISupportInitialize)(this.systemIconBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.systemIconBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.commitablePropertyGridWeitereOptionen)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.RadioButton rbUngewichteterSchwerpunkt;
        private Common.Controls.Boxes.SystemIconBox systemIconBox1;
        private System.Windows.Forms.Label lblInfoUngewichtet;
        private System.Windows.Forms.RadioButton rbGewichteterSchwerpunkt;
        private Common.Controls.Boxes.SystemIconBox systemIconBox2;
        private System.Windows.Forms.Label lblInfoGewichtet;
        private EMDataSourceAdapterSettingsControl dataAdapterSettings1;
        private LocalizedText locTextEinstellungenSindUngueltig;
        private LocalizedText locTextWarnung;
        private LocalizedText locTextFrageWarnungDatenPassenNicht;
        private Common.Controls.Boxes.HorizontalRule horizontalRuleWeitereOptionen;
        private Common.Controls.PropertyEditors.CommitablePropertyGrid commitablePropertyGridWeitereOptionen;
        private LocalizedText localizedTextEntfernungsberechnung;
        private LocalizedText localizedTextLizenzhinweis;
    }
}
