namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
    partial class PageAskInsertLayers
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private class PageAskInsertLayersDescriptor : BriveVik.WindowlessComponents.WindowlessComponentTypeDescriptor
        {
            public PageAskInsertLayersDescriptor(string modifiedText)
            {
                this.m_modifiedText = modifiedText;
            }

            public override bool GetTypeDescription(BriveVik.Common.UIElements.TypeDescription desc, object obj, object context, BriveVik.Drawing.Size imageSize, bool noImage)
            {
                if (this.GetBlattDescription(desc, obj, context, imageSize, noImage))
                    return true;

                return base.GetTypeDescription(desc, obj, context, imageSize, noImage);
            }

            bool GetBlattDescription(BriveVik.Common.UIElements.TypeDescription desc, object obj, object context, BriveVik.Drawing.Size imageSize, bool noImage)
            {
                if (!(obj is BriveVik.WindowlessComponents.Special.Predefined.Paper))
                    return false;

                if (!base.GetTypeDescription(desc, obj, context, imageSize, noImage))
                    return false;

                desc.Caption = string.Format(this.m_modifiedText, desc.Caption);

                return true;
            }

            string m_modifiedText;
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskInsertLayers));
            this.listViewKarten = new BriveVik.Common.Controls.UIElements.TypeDescriptionCheckListView();
            this.imageListForListCtrl = new System.Windows.Forms.ImageList(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalRuleDaten = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.cbJoinData = new System.Windows.Forms.CheckBox();
            this.panelSachdaten = new BriveVik.Easymap.Aggregation.UI.Dialogs.PanelAskAggregtatedTableSettings();
            this.cbCreateTables = new System.Windows.Forms.CheckBox();
            this.cbInsertMissingRootLayers = new System.Windows.Forms.CheckBox();
            this.labelInsertMissingRootLayers = new BriveVik.Common.Controls.Textfields.FormattableLabel();
            this.controlLabelConnector1 = new BriveVik.Common.Controls.Connectors.ControlLabelConnector(this.components);
            this.locTextGrundbausteinebene = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextBausteinebenen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextNeuKarteAufXXX = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextNummerInSpalte = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.panelTabellenansicht = new System.Windows.Forms.Panel();
            this.panelKartenansicht = new System.Windows.Forms.Panel();

            this.panelTabellenansicht.SuspendLayout();
            this.panelKartenansicht.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewKarten
            // 
            resources.ApplyResources(this.listViewKarten, "listViewKarten");
            this.listViewKarten.CheckBoxes = true;
            this.listViewKarten.Name = "listViewKarten";
            this.listViewKarten.UseCompatibleStateImageBehavior = false;
            // 
            // imageListForListCtrl
            // 
            this.imageListForListCtrl.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageListForListCtrl, "imageListForListCtrl");
            this.imageListForListCtrl.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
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
            // cbJoinData
            // 
            resources.ApplyResources(this.cbJoinData, "cbJoinData");
            this.cbJoinData.Name = "cbJoinData";
            this.cbJoinData.UseVisualStyleBackColor = true;
            this.cbJoinData.CheckedChanged += new System.EventHandler(this.cbJoinData_CheckedChanged);
            // 
            // panelSachdaten
            // 
            resources.ApplyResources(this.panelSachdaten, "panelSachdaten");
            this.panelSachdaten.ListPseudoNoTable = false;
            this.panelSachdaten.Name = "panelSachdaten";
            this.panelSachdaten.ShowStrukturFuerTabelle = false;
            this.panelSachdaten.TableFilter = null;
            // 
            // cbCreateTables
            // 
            resources.ApplyResources(this.cbCreateTables, "cbCreateTables");
            this.cbCreateTables.Name = "cbCreateTables";
            this.cbCreateTables.UseVisualStyleBackColor = true;
            this.cbCreateTables.CheckedChanged += new System.EventHandler(this.cbCreateTables_CheckedChanged);
            // 
            // cbInsertMissingRootLayers
            // 
            resources.ApplyResources(this.cbInsertMissingRootLayers, "cbInsertMissingRootLayers");
            this.cbInsertMissingRootLayers.Name = "cbInsertMissingRootLayers";
            this.cbInsertMissingRootLayers.UseVisualStyleBackColor = true;
            // 
            // labelInsertMissingRootLayers
            // 
            resources.ApplyResources(this.labelInsertMissingRootLayers, "labelInsertMissingRootLayers");
            this.labelInsertMissingRootLayers.Name = "labelInsertMissingRootLayers";
            // 
            // controlLabelConnector1
            // 
            this.controlLabelConnector1.Control = this.cbInsertMissingRootLayers;
            this.controlLabelConnector1.Label = this.labelInsertMissingRootLayers;
            // 
            // locTextGrundbausteinebene
            // 
            resources.ApplyResources(this.locTextGrundbausteinebene, "locTextGrundbausteinebene");
            // 
            // locTextBausteinebenen
            // 
            resources.ApplyResources(this.locTextBausteinebenen, "locTextBausteinebenen");
            // 
            // localizedTextNeuKarteAufXXX
            // 
            resources.ApplyResources(this.localizedTextNeuKarteAufXXX, "localizedTextNeuKarteAufXXX");
            // 
            // localizedTextNummerInSpalte
            // 
            resources.ApplyResources(this.localizedTextNummerInSpalte, "localizedTextNummerInSpalte");
            // 
            // panelTabellenansicht
            // 
            this.panelTabellenansicht.Controls.Add(this.cbJoinData);
            this.panelTabellenansicht.Controls.Add(this.cbCreateTables);
            this.panelTabellenansicht.Controls.Add(this.panelSachdaten);
            this.panelTabellenansicht.Controls.Add(this.horizontalRule1);
            resources.ApplyResources(this.panelTabellenansicht, "panelTabellenansicht");
            this.panelTabellenansicht.Name = "panelTabellenansicht";
            // 
            // panelKartenansicht
            // 
            this.panelKartenansicht.Controls.Add(this.label2);
            this.panelKartenansicht.Controls.Add(this.labelInsertMissingRootLayers);
            this.panelKartenansicht.Controls.Add(this.listViewKarten);
            this.panelKartenansicht.Controls.Add(this.cbInsertMissingRootLayers);
            this.panelKartenansicht.Controls.Add(this.horizontalRuleDaten);
            resources.ApplyResources(this.panelKartenansicht, "panelKartenansicht");
            this.panelKartenansicht.Name = "panelKartenansicht";
            // 
            // PageAskInsertLayers
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelTabellenansicht);
            this.Controls.Add(this.panelKartenansicht);
            this.LtHelpProviderEntry = "PageAskInsertLayers";
            this.Name = "PageAskInsertLayers";
            this.panelTabellenansicht.ResumeLayout(false);
            this.panelTabellenansicht.PerformLayout();
            this.panelKartenansicht.ResumeLayout(false);
            this.panelKartenansicht.PerformLayout();
            this.ResumeLayout(false);
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            System.Windows.Forms.HighDPIExtensionMethods.ScaleControl(listViewKarten, factor);
        }

        #endregion

        protected BriveVik.Common.Controls.UIElements.TypeDescriptionCheckListView listViewKarten;
        protected System.Windows.Forms.ImageList imageListForListCtrl;
        protected System.Windows.Forms.Label label2;
        protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleDaten;
        protected BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
        protected System.Windows.Forms.CheckBox cbJoinData;
        protected BriveVik.Easymap.Aggregation.UI.Dialogs.PanelAskAggregtatedTableSettings panelSachdaten;
        protected System.Windows.Forms.CheckBox cbCreateTables;
        private System.Windows.Forms.CheckBox cbInsertMissingRootLayers;
        protected BriveVik.Common.Controls.Textfields.FormattableLabel labelInsertMissingRootLayers;
        protected BriveVik.Common.Controls.Connectors.ControlLabelConnector controlLabelConnector1;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextGrundbausteinebene;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextBausteinebenen;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNeuKarteAufXXX;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextNummerInSpalte;
        private System.Windows.Forms.Panel panelTabellenansicht;
        private System.Windows.Forms.Panel panelKartenansicht;
    }
}
