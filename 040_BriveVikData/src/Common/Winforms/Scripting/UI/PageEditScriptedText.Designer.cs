using BriveVik.Data.Common.Scripting.UI;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    partial class PageEditScriptedText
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageEditScriptedText));
            textBox1 = new System.Windows.Forms.TextBox();
            panel1 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            buttonDeleteAll = new System.Windows.Forms.Button();
            textMakrosDropDown = new TextMakroToolStrip();
            flowLayoutPanel1 = new BriveVik.Common.Controls.Containers.StackPanel();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            toolStripButtonTextGroesser = new System.Windows.Forms.ToolStripButton();
            toolStripButtonTextKleiner = new System.Windows.Forms.ToolStripButton();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // textBox1
            // 
            resources.ApplyResources(textBox1, "textBox1");
            textBox1.Name = "textBox1";
            // 
            // panel1
            // 
            resources.ApplyResources(panel1, "panel1");
            panel1.Controls.Add(panel2);
            panel1.Controls.Add(flowLayoutPanel1);
            panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(panel2, "panel2");
            panel2.Controls.Add(buttonDeleteAll);
            panel2.Controls.Add(textMakrosDropDown);
            panel2.Name = "panel2";
            // 
            // buttonDeleteAll
            // 
            resources.ApplyResources(buttonDeleteAll, "buttonDeleteAll");
            buttonDeleteAll.Name = "buttonDeleteAll";
            buttonDeleteAll.UseVisualStyleBackColor = true;
            buttonDeleteAll.Click += buttonDeleteAll_Click;
            // 
            // textMakrosDropDown
            // 
            resources.ApplyResources(textMakrosDropDown, "textMakrosDropDown");
            textMakrosDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            textMakrosDropDown.Name = "textMakrosDropDown";
            textMakrosDropDown.Options = TextMakroToolStripOptions.Expressions;
            textMakrosDropDown.ScriptingContextProvider = null;
            textMakrosDropDown.SelectedExpressionText = null;
            textMakrosDropDown.ExpressionSelected += textMakrosDropDown_ExpressionSelected;
            textMakrosDropDown.DropDownOpening += textMakrosDropDown_DropDownOpening;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(toolStrip1, "toolStrip1");
            toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonTextGroesser, toolStripButtonTextKleiner });
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonTextGroesser
            // 
            resources.ApplyResources(toolStripButtonTextGroesser, "toolStripButtonTextGroesser");
            toolStripButtonTextGroesser.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonTextGroesser.Name = "toolStripButtonTextGroesser";
            toolStripButtonTextGroesser.Click += toolStripButtonTextGroesser_Click;
            // 
            // toolStripButtonTextKleiner
            // 
            resources.ApplyResources(toolStripButtonTextKleiner, "toolStripButtonTextKleiner");
            toolStripButtonTextKleiner.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            toolStripButtonTextKleiner.Name = "toolStripButtonTextKleiner";
            toolStripButtonTextKleiner.Click += toolStripButtonTextKleiner_Click;
            // 
            // $this
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(textBox1);
            Controls.Add(toolStrip1);
            Controls.Add(panel1);
            Name = "PageEditScriptedText";
            Load += PageEditScriptWithDefaults_Load;
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private TextMakroToolStrip textMakrosDropDown;
        private BriveVik.Common.Controls.Containers.StackPanel flowLayoutPanel1;
        private System.Windows.Forms.Button buttonDeleteAll;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonTextGroesser;
        private System.Windows.Forms.ToolStripButton toolStripButtonTextKleiner;

    }
}
