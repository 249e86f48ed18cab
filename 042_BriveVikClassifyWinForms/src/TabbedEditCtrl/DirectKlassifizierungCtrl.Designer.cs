namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	partial class DirectKlassifizierungCtrl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelFarbvorschau;
		private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErklaerungForm;
		private System.Windows.Forms.ContextMenuStrip contextMenuVorschau;
		private System.Windows.Forms.ToolStripMenuItem mnuCopyKlassifizierung;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGrid settingsGrid1;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem settingsGridCategoryItemFarben;
		private BriveVik.Common.Controls.PropertyEditors.SettingsGridItem settingsGridItemFarbeRestklasse;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleVorkommendeFarben;
		private System.Windows.Forms.Panel panelFarben;
		private BriveVik.Common.Controls.Textfields.HintPanel panelHinweis;
		private System.Windows.Forms.Panel panelUnten;
		private BriveVik.Common.Controls.Containers.PanelWithBorder panelFarbvorschauScrollFrame;
		private System.Windows.Forms.Timer updateFarbvorschauTimer1;
		private System.Windows.Forms.ToolTip toolTip1;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectKlassifizierungCtrl));
			this.panelFarbvorschau = new System.Windows.Forms.Panel();
			this.contextMenuVorschau = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.mnuCopyKlassifizierung = new System.Windows.Forms.ToolStripMenuItem();
			this.localizedTextErklaerungForm = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
			this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
			this.settingsGridCategoryItemFarben = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
			this.settingsGridItemFarbeRestklasse = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
			this.horizontalRuleVorkommendeFarben = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.panelFarben = new System.Windows.Forms.Panel();
			this.panelFarbvorschauScrollFrame = new BriveVik.Common.Controls.Containers.PanelWithBorder();
			this.panelHinweis = new BriveVik.Common.Controls.Textfields.HintPanel();
			this.panelUnten = new System.Windows.Forms.Panel();
			this.updateFarbvorschauTimer1 = new System.Windows.Forms.Timer(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuVorschau.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
			this.panelFarben.SuspendLayout();
			this.panelFarbvorschauScrollFrame.SuspendLayout();
			this.panelUnten.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelFarbvorschau
			// 
			this.panelFarbvorschau.ContextMenuStrip = this.contextMenuVorschau;
			resources.ApplyResources(this.panelFarbvorschau, "panelFarbvorschau");
			this.panelFarbvorschau.Name = "panelFarbvorschau";
			this.panelFarbvorschau.Paint += new System.Windows.Forms.PaintEventHandler(this.panelFarbvorschau_Paint);
			this.panelFarbvorschau.MouseLeave += new System.EventHandler(this.panelFarbvorschau_MouseLeave);
			this.panelFarbvorschau.MouseHover += new System.EventHandler(this.panelFarbvorschau_MouseHover);
			this.panelFarbvorschau.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelFarbvorschau_MouseMove);
			// 
			// contextMenuVorschau
			// 
			this.contextMenuVorschau.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mnuCopyKlassifizierung});
			this.contextMenuVorschau.Name = "contextMenuVorschau";
			resources.ApplyResources(this.contextMenuVorschau, "contextMenuVorschau");
			// 
			// mnuCopyKlassifizierung
			// 
			this.mnuCopyKlassifizierung.Name = "mnuCopyKlassifizierung";
			resources.ApplyResources(this.mnuCopyKlassifizierung, "mnuCopyKlassifizierung");
			this.mnuCopyKlassifizierung.Click += new System.EventHandler(this.mnuCopyKlassifizierung_Click);
			// 
			// localizedTextErklaerungForm
			// 
			resources.ApplyResources(this.localizedTextErklaerungForm, "localizedTextErklaerungForm");
			// 
			// settingsGrid1
			// 
			resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
			this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
			this.settingsGridCategoryItemFarben,
			this.settingsGridItemFarbeRestklasse});
			this.settingsGrid1.Name = "settingsGrid1";
			// 
			// settingsGridCategoryItemFarben
			// 
			resources.ApplyResources(this.settingsGridCategoryItemFarben, "settingsGridCategoryItemFarben");
			this.settingsGridCategoryItemFarben.ReadOnly = true;
			// 
			// settingsGridItemFarbeRestklasse
			// 
			resources.ApplyResources(this.settingsGridItemFarbeRestklasse, "settingsGridItemFarbeRestklasse");
			this.settingsGridItemFarbeRestklasse.PropertyValueChanged += new System.EventHandler(this.settingsGridItemFarbeRestklasse_PropertyValueChanged);
			// 
			// horizontalRuleVorkommendeFarben
			// 
			resources.ApplyResources(this.horizontalRuleVorkommendeFarben, "horizontalRuleVorkommendeFarben");
			this.horizontalRuleVorkommendeFarben.Name = "horizontalRuleVorkommendeFarben";
			// 
			// panelFarben
			// 
			this.panelFarben.Controls.Add(this.panelFarbvorschauScrollFrame);
			this.panelFarben.Controls.Add(this.horizontalRuleVorkommendeFarben);
			resources.ApplyResources(this.panelFarben, "panelFarben");
			this.panelFarben.Name = "panelFarben";
			// 
			// panelFarbvorschauScrollFrame
			// 
			resources.ApplyResources(this.panelFarbvorschauScrollFrame, "panelFarbvorschauScrollFrame");
			this.panelFarbvorschauScrollFrame.BorderRequiresScrollbars = true;
			this.panelFarbvorschauScrollFrame.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelFarbvorschauScrollFrame.Controls.Add(this.panelFarbvorschau);
			this.panelFarbvorschauScrollFrame.Name = "panelFarbvorschauScrollFrame";
			// 
			// panelHinweis
			// 
			resources.ApplyResources(this.panelHinweis, "panelHinweis");
			this.panelHinweis.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelHinweis.Name = "panelHinweis";
			// 
			// panelUnten
			// 
			resources.ApplyResources(this.panelUnten, "panelUnten");
			this.panelUnten.Controls.Add(this.panelHinweis);
			this.panelUnten.Name = "panelUnten";
			// 
			// updateFarbvorschauTimer1
			// 
			this.updateFarbvorschauTimer1.Interval = 300;
			this.updateFarbvorschauTimer1.Tick += new System.EventHandler(this.updateFarbvorschauTimer1_Tick);
			// 
			// toolTip1
			// 
			this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
			// 
			// DirectKlassifizierungCtrl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelFarben);
			this.Controls.Add(this.settingsGrid1);
			this.Controls.Add(this.panelUnten);
			this.Name = "DirectKlassifizierungCtrl";
			this.contextMenuVorschau.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
			this.panelFarben.ResumeLayout(false);
			this.panelFarbvorschauScrollFrame.ResumeLayout(false);
			this.panelUnten.ResumeLayout(false);
			this.panelUnten.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
