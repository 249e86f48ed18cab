using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Dialogs;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements.UI
{
    public class PageSelectAnalysisAndLayout : WizardPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private SelectTypedNodeObjectControlEx analysisSelector;
        private Panel panelUnten;
        private BriveVik.Common.Controls.RadioButtonGroups.ItemPanel itemPanel1;
        private HorizontalRule horizontalRuleLayoutSettings;


        public PageSelectAnalysisAndLayout()
        {
            InitializeComponent();

            this.analysisSelector.FilterAktuellesBlatt = true;
            this.analysisSelector.TypeDescriptor = BriveVik.Maps.Analysis.Common.UIDescriptors.AnalysisUIDescriptor.Default;
            this.analysisSelector. SelectedObjectsChanged+= new EventHandler(this.AnalysisSelector_SelectedObjectsChanged);
        }

        /// <summary>Definiert die verfügbaren Komponententypen.</summary>
        public UITypeDescriptor TypeDescriptor
        {
            get { return this.analysisSelector.TypeDescriptor; }
            set { this.analysisSelector.TypeDescriptor = value; }
        }

        public void Init(Type[] t, BriveVik.Common.Hierarchy.IObjectNavigator nav)
        {
            this.analysisSelector.Init(t, nav);
        }

        /// <summary>Definiert die Sortierung der Komponenten in der Liste. Muss vor dem erstellen der Liste gesetzt werden.</summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IComparer<BriveVik.Common.ComponentModel.ILTComponent> ObjectSort
        {
            get { return this.analysisSelector.ObjectSort; }
            set { this.analysisSelector.ObjectSort = value; }
        }

        public BriveVik.WindowlessComponents.WindowlessContainer CurrentContainer
        {
            get { return this.analysisSelector.CurrentContainer; }
            set { this.analysisSelector.CurrentContainer = value; }
        }

        public EventHandler<System.ComponentModel.CancelEventArgs> SelectObjectHandler
        {
            get { return this.analysisSelector.SelectObjectHandler; }
            set { this.analysisSelector.SelectObjectHandler = value; }
        }

        public BriveVik.Common.ComponentModel.ILTComponent SelectedObject
        {
            get { return this.analysisSelector.SelectedObject; }
            set { this.analysisSelector.SelectedObject = value; }
        }
        public event EventHandler SelectedObjectsChanged;
        private void AnalysisSelector_SelectedObjectsChanged(object sender, EventArgs e)
        {
            if (SelectedObjectsChanged != null)
                SelectedObjectsChanged(this, new EventArgs());
        }


        public int ItemsAvailable => this.analysisSelector.ItemsAvailable();

        public void SetAvailableLegendBuilders(IEnumerable<BriveVik.WindowlessComponents.Special.Predefined.Legends.ILegendBuilder> builders)
        {

            var currentLegendType = this.itemPanel1.CheckedItem?.Tag?.GetType();
            this.itemPanel1.Items.Clear();

            foreach (var legendBuilder in builders)
            {
                var item = new BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem();
                item.IconProvider = BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.MetaInfos.GetIconProvider(legendBuilder.GetType());
                item.ItemType = BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItemTypes.RadioButton;
                item.Tag = legendBuilder;
                item.Text = Maps.Analysis.LegendComponents.LegendBuilders.MetaInfos.GetDescription(legendBuilder.GetType());
                item.ToolTipText = Maps.Analysis.LegendComponents.LegendBuilders.MetaInfos.GetDescription(legendBuilder.GetType());
                this.itemPanel1.Items.Add(item);

                if (legendBuilder.GetType()==  currentLegendType)
                {
                    this.itemPanel1.CheckedItem = item;
                }
            }

            if (this.itemPanel1.Items.Count > 0 && this.itemPanel1.CheckedItem == null)
                this.itemPanel1.CheckedItem = this.itemPanel1.Items[0];
        }

        public BriveVik.WindowlessComponents.Special.Predefined.Legends.ILegendBuilder SelectedLegendBuilder
        {
            get
            {
                var builder = this.itemPanel1.CheckedItem?.Tag as BriveVik.WindowlessComponents.Special.Predefined.Legends.ILegendBuilder;
                return builder;
            }
            set
            {
                foreach (BriveVik.Common.Controls.RadioButtonGroups.RadioButtonItem item  in this.itemPanel1.Items)
                {
                    if (item.Tag?.GetType() == value?.GetType())
                    {
                        this.itemPanel1.CheckedItem = item;
                    }
                }
            }
        }


        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.analysisSelector = new SelectTypedNodeObjectControlEx();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.itemPanel1 = new BriveVik.Common.Controls.RadioButtonGroups.ItemPanel();
            this.horizontalRuleLayoutSettings = new HorizontalRule();
            this.panelUnten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.itemPanel1)).BeginInit();
            this.SuspendLayout();
            // 
            // analysisSelector
            // 
            this.analysisSelector.CurrentContainer = null;
            this.analysisSelector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analysisSelector.Location = new System.Drawing.Point(5, 5);
            this.analysisSelector.Name = "analysisSelector";
            this.analysisSelector.Size = new System.Drawing.Size(383, 327);
            this.analysisSelector.TabIndex = 0;
            // 
            // panelUnten
            // 
            this.panelUnten.Controls.Add(this.itemPanel1);
            this.panelUnten.Controls.Add(this.horizontalRuleLayoutSettings);
            this.panelUnten.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelUnten.Location = new System.Drawing.Point(5, 332);
            this.panelUnten.Name = "panelUnten";
            this.panelUnten.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.panelUnten.Size = new System.Drawing.Size(383, 56);
            this.panelUnten.TabIndex = 1;
            // 
            // itemPanel1
            // 
            this.itemPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemPanel1.ImageSize = new System.Drawing.Size(24, 24);
            this.itemPanel1.Location = new System.Drawing.Point(0, 20);
            this.itemPanel1.Name = "itemPanel1";
            this.itemPanel1.Size = new System.Drawing.Size(383, 36);
            this.itemPanel1.TabIndex = 1;
            this.itemPanel1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.ImageAndText;
            // 
            // horizontalRuleLayoutSettings
            // 
            this.horizontalRuleLayoutSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.horizontalRuleLayoutSettings.Caption = "Layout";

            this.horizontalRuleLayoutSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.horizontalRuleLayoutSettings.Location = new System.Drawing.Point(0, 5);
            this.horizontalRuleLayoutSettings.MinimumSize = new System.Drawing.Size(0, 9);
            this.horizontalRuleLayoutSettings.Name = "horizontalRuleLayoutSettings";
            this.horizontalRuleLayoutSettings.Size = new System.Drawing.Size(383, 15);
            this.horizontalRuleLayoutSettings.TabIndex = 0;
            // 
            // PageSelectAnalysisAndLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.analysisSelector);
            this.Controls.Add(this.panelUnten);
            this.Name = "PageSelectAnalysisAndLayout";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(393, 393);
            this.panelUnten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.itemPanel1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
