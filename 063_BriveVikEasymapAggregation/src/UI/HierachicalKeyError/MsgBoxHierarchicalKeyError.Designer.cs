namespace BriveVik.Easymap.Aggregation.UI.HierachicalKeyError
{
   partial class MsgBoxHierarchicalKeyError
   {
      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBoxHierarchicalKeyError));
         this.labelFixedDescription = new BriveVik.Common.Controls.Textfields.RtfLabel();
         this.systemIcon1 = new BriveVik.Common.Controls.Boxes.SystemIconBox();
         this.labelGrundHdr = new System.Windows.Forms.Label();
         this.labelGrund = new System.Windows.Forms.Label();
         this.panelHinweis = new System.Windows.Forms.Panel();
         this.hinweisText = new BriveVik.Common.Controls.Textfields.RtfLabel();
         this.hinweisIcon = new BriveVik.Common.Controls.Boxes.SystemIconBox();
         this.btnOk = new System.Windows.Forms.Button();
         this.panelHinweis.SuspendLayout();
         this.SuspendLayout();
         // 
         // labelFixedDescription
         // 
         resources.ApplyResources(this.labelFixedDescription, "labelFixedDescription");
         this.labelFixedDescription.ConvertSimpleHtmlTags = true;
         this.labelFixedDescription.Name = "labelFixedDescription";
         // 
         // systemIcon1
         // 
         resources.ApplyResources(this.systemIcon1, "systemIcon1");
         this.systemIcon1.IconType = System.Windows.Forms.MessageBoxIcon.Exclamation;
         this.systemIcon1.Name = "systemIcon1";
         // 
         // labelGrundHdr
         // 
         resources.ApplyResources(this.labelGrundHdr, "labelGrundHdr");
         this.labelGrundHdr.Name = "labelGrundHdr";
         // 
         // labelGrund
         // 
         resources.ApplyResources(this.labelGrund, "labelGrund");
         this.labelGrund.AutoEllipsis = true;
         this.labelGrund.Name = "labelGrund";
         // 
         // panelHinweis
         // 
         resources.ApplyResources(this.panelHinweis, "panelHinweis");
         this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
         this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.panelHinweis.Controls.Add(this.hinweisText);
         this.panelHinweis.Controls.Add(this.hinweisIcon);
         this.panelHinweis.Name = "panelHinweis";
         // 
         // hinweisText
         // 
         resources.ApplyResources(this.hinweisText, "hinweisText");
         this.hinweisText.ConvertSimpleHtmlTags = true;
         this.hinweisText.Name = "hinweisText";
         // 
         // hinweisIcon
         // 
         resources.ApplyResources(this.hinweisIcon, "hinweisIcon");
         this.hinweisIcon.IconType = System.Windows.Forms.MessageBoxIcon.Asterisk;
         this.hinweisIcon.Name = "hinweisIcon";
         // 
         // btnOk
         // 
         resources.ApplyResources(this.btnOk, "btnOk");
         this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
         this.btnOk.Name = "btnOk";
         this.btnOk.UseVisualStyleBackColor = true;
         // 
         // MsgBoxHierarchicalKeyError
         // 
         resources.ApplyResources(this, "$this");
         this.AcceptButton = this.btnOk;
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this.btnOk);
         this.Controls.Add(this.panelHinweis);
         this.Controls.Add(this.labelGrund);
         this.Controls.Add(this.labelGrundHdr);
         this.Controls.Add(this.systemIcon1);
         this.Controls.Add(this.labelFixedDescription);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "MsgBoxHierarchicalKeyError";
         this.ShowIcon = false;
         this.ShowInTaskbar = false;
         this.panelHinweis.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private BriveVik.Common.Controls.Textfields.RtfLabel labelFixedDescription;
      private BriveVik.Common.Controls.Boxes.SystemIconBox systemIcon1;
      private System.Windows.Forms.Label labelGrundHdr;
      private System.Windows.Forms.Label labelGrund;
      private System.Windows.Forms.Panel panelHinweis;
      private BriveVik.Common.Controls.Textfields.RtfLabel hinweisText;
      private BriveVik.Common.Controls.Boxes.SystemIconBox hinweisIcon;
      private System.Windows.Forms.Button btnOk;
   }
}
