namespace BriveVik.Easymap.App.UpgradeWizard.Commands.Controls
{
    partial class AskZoomautomatikAnpassenOptionen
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
            this.checkBoxNichtErneutFragen = new System.Windows.Forms.CheckBox();
            this.btnUmstellen = new BriveVik.Common.Controls.CommandLink();
            this.btnNichtUmstellen = new BriveVik.Common.Controls.CommandLink();
            this.panelHinweis = new System.Windows.Forms.Panel();
            this.hinweisText = new BriveVik.Common.Controls.Textfields.RtfLabel();
            this.hinweisIcon = new BriveVik.Common.Controls.Boxes.SystemIconBox();
            this.panelHinweis.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxErneutFragen
            // 
            this.checkBoxNichtErneutFragen.AutoSize = true;
            this.checkBoxNichtErneutFragen.Location = new System.Drawing.Point(26, 212);
            this.checkBoxNichtErneutFragen.Name = "checkBoxErneutFragen";
            this.checkBoxNichtErneutFragen.Size = new System.Drawing.Size(401, 17);
            this.checkBoxNichtErneutFragen.TabIndex = 11;
            this.checkBoxNichtErneutFragen.Text = "Entscheidung merken und bei weiteren Kartenmappen nicht erneut nachfragen.";
            this.checkBoxNichtErneutFragen.UseVisualStyleBackColor = true;
            // 
            // btnUmstellen
            // 
            this.btnUmstellen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUmstellen.DescriptionText = "In der Kartenmappe werden verschiedene Anpassungen vorgenommen, um die Kartenmapp" +
    "e mit den neuen Möglichkeiten optimal nutzen zu können.";
            this.btnUmstellen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnUmstellen.HeaderText = "Kartenmappe anpassen";
            this.btnUmstellen.Location = new System.Drawing.Point(15, 14);
            this.btnUmstellen.Name = "btnUmstellen";
            this.btnUmstellen.Size = new System.Drawing.Size(649, 100);
            this.btnUmstellen.TabIndex = 16;
            this.btnUmstellen.Click += new System.EventHandler(this.btnUmstellen_Click);
            // 
            // btnNichtUmstellen
            // 
            this.btnNichtUmstellen.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNichtUmstellen.DescriptionText = "Sie können die Umstellung jederzeit über das Menü \"Extras->Kartenmappe auf Zoomau" +
    "tomatik umstellen\" nachholen.";
            this.btnNichtUmstellen.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNichtUmstellen.HeaderText = "Keine Änderungen vornehmen";
            this.btnNichtUmstellen.Location = new System.Drawing.Point(15, 106);
            this.btnNichtUmstellen.Name = "btnNichtUmstellen";
            this.btnNichtUmstellen.Size = new System.Drawing.Size(649, 100);
            this.btnNichtUmstellen.TabIndex = 17;
            this.btnNichtUmstellen.Click += new System.EventHandler(this.btnNichtUmstellen_Click);
            // 
            // panelHinweis
            // 
            this.panelHinweis.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelHinweis.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelHinweis.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHinweis.Controls.Add(this.hinweisText);
            this.panelHinweis.Controls.Add(this.hinweisIcon);
            this.panelHinweis.Location = new System.Drawing.Point(15, 235);
            this.panelHinweis.Name = "panelHinweis";
            this.panelHinweis.Size = new System.Drawing.Size(649, 52);
            this.panelHinweis.TabIndex = 18;
            // 
            // hinweisText
            // 
            this.hinweisText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hinweisText.ConvertSimpleHtmlTags = true;
            this.hinweisText.Location = new System.Drawing.Point(66, 18);
            this.hinweisText.Name = "hinweisText";
            this.hinweisText.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.hinweisText.Size = new System.Drawing.Size(564, 23);
            this.hinweisText.TabIndex = 1;
            this.hinweisText.Text = "Weitere Details erhalten Sie über die <B>EasyMap-Hilfe</B> (Klick auf <B>[?]</B> o" +
    "ben rechts).";
            // 
            // hinweisIcon
            // 
            this.hinweisIcon.IconType = System.Windows.Forms.MessageBoxIcon.Information;
            this.hinweisIcon.Location = new System.Drawing.Point(10, 4);
            this.hinweisIcon.Margin = new System.Windows.Forms.Padding(4);
            this.hinweisIcon.Name = "hinweisIcon";
            this.hinweisIcon.Size = new System.Drawing.Size(46, 39);
            this.hinweisIcon.TabIndex = 0;
            // 
            // AskZoomautomatikAnpassenOptionen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Kartenmappe anpassen";
            this.Controls.Add(this.panelHinweis);
            this.Controls.Add(this.btnNichtUmstellen);
            this.Controls.Add(this.btnUmstellen);
            this.Controls.Add(this.checkBoxNichtErneutFragen);
            this.Description = "Diese Kartenmappe wurde mit einer älteren Version von EasyMap erstellt. Sie haben " +
    "jetzt die Möglichkeit, die Kartenmappe für die optimierte Verwendung in dieser Ea" +
    "syMap-Version anzupassen.";
            this.Name = "AskZoomautomatikAnpassenOptionen";
            this.Size = new System.Drawing.Size(683, 304);
            this.panelHinweis.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox checkBoxNichtErneutFragen;
        private BriveVik.Common.Controls.CommandLink btnUmstellen;
        private BriveVik.Common.Controls.CommandLink btnNichtUmstellen;
        private System.Windows.Forms.Panel panelHinweis;
        private global::BriveVik.Common.Controls.Textfields.RtfLabel hinweisText;
        private global::BriveVik.Common.Controls.Boxes.SystemIconBox hinweisIcon;

    }
}
