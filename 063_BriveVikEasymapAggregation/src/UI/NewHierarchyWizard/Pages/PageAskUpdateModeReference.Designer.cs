using BriveVik.Common.Controls;
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
    partial class PageAskUpdateModeReference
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageAskUpdateModeReference));
            this.btnLoadNewTable = new BriveVik.Common.Controls.CommandLink();
            this.btnErsetzenPriorAlt = new BriveVik.Common.Controls.CommandLink();
            this.btnErsetzenPriorNeu = new BriveVik.Common.Controls.CommandLink();
            this.btnErsetzenPriorMischen = new BriveVik.Common.Controls.CommandLink();
            this.SuspendLayout();
            // 
            // btnLoadNewTable
            // 
            resources.ApplyResources(this.btnLoadNewTable, "btnLoadNewTable");
            this.btnLoadNewTable.Name = "btnLoadNewTable";
            this.btnLoadNewTable.Click += new global::System.EventHandler(this.btnLoadNewTable_Click);
            // 
            // btnErsetzenPriorAlt
            // 
            resources.ApplyResources(this.btnErsetzenPriorAlt, "btnErsetzenPriorAlt");
            this.btnErsetzenPriorAlt.Name = "btnErsetzenPriorAlt";
            this.btnErsetzenPriorAlt.Click += new global::System.EventHandler(this.btnErsetzenPriorAlt_Click);
            // 
            // btnErsetzenPriorNeu
            // 
            resources.ApplyResources(this.btnErsetzenPriorNeu, "btnErsetzenPriorNeu");
            this.btnErsetzenPriorNeu.Name = "btnErsetzenPriorNeu";
            this.btnErsetzenPriorNeu.Click += new global::System.EventHandler(this.btnErsetzenPriorNeu_Click);
            // 
            // btnErsetzenPriorMischen
            // 
            resources.ApplyResources(this.btnErsetzenPriorMischen, "btnErsetzenPriorMischen");
            this.btnErsetzenPriorMischen.Name = "btnErsetzenPriorMischen";
            this.btnErsetzenPriorMischen.Click += new global::System.EventHandler(this.btnErsetzenPriorMischen_Click);
            // 
            // PageAskUpdateModeReference
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnErsetzenPriorMischen);
            this.Controls.Add(this.btnErsetzenPriorNeu);
            this.Controls.Add(this.btnErsetzenPriorAlt);
            this.Controls.Add(this.btnLoadNewTable);
            this.Name = "PageAskUpdateModeReference";
            this.ResumeLayout(false);
        }

        #endregion

        private CommandLink btnLoadNewTable;
        private CommandLink btnErsetzenPriorAlt;
        private CommandLink btnErsetzenPriorNeu;
        private CommandLink btnErsetzenPriorMischen;

    }
}
