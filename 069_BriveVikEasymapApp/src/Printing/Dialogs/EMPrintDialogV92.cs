/*
 * Keeps every behavior of EMPrintDialog, shows the report option and moves and resizes the group
 * boxes and buttons.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Printing.Dialogs
{
    /// <summary>
    /// Dialog zum Drucken mit Vorschau
    /// </summary>
    internal class EMPrintDialogV92 : EMPrintDialog
    {
        public EMPrintDialogV92()
            : base()
        {
            // Runs after the base constructor, so these positions override the base layout.
            this.InitializeComponent();
		}

        #region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageTo)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCopies)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Size = new System.Drawing.Size(219, 180);
            // 
            // groupBox4
            // 
            this.groupBox4.Location = new System.Drawing.Point(14, 332);
            // 
            // rbReport
            // 
            this.rbReport.Visible = true;
			this.rbReport.Location = new System.Drawing.Point(10, 118);
            // 
            // cbReports
            // 
            this.cbReports.Visible = true;
			this.cbReports.Location = new System.Drawing.Point(31, 141);
            this.cbReports.Size = new System.Drawing.Size(174, 21);
			// 
			// buttonApply
			// 
			this.btnApply.Location = new System.Drawing.Point(390, 432);
            // 
            // buttonPrint
            // 
			this.btnPrint.Location = new System.Drawing.Point(290, 432);
            //
            // groupBox3
            //
            this.groupBox3.Size = new System.Drawing.Size(235, 180);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(13, 432);
            // 
            // EMPrintDialogV92
            // 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(496, 469);
			this.Name = "EMPrintDialogV92";
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nfPageTo)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCopies)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
