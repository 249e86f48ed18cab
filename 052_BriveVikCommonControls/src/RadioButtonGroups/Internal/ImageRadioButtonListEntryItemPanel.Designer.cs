namespace BriveVik.Common.Controls.RadioButtonGroups.Internal
{
  internal partial class ImageRadioButtonListEntryItemPanel
  {
    private System.ComponentModel.IContainer components;
    private BriveVik.Common.Controls.Textfields.RtfLabel descriptionBlock;
    private System.Windows.Forms.RadioButton radioButton;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Gibt alle verwendeten Ressourcen frei.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      SelectedStateChanged = null;
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    private void InitializeComponent()
    {
      this.descriptionBlock = new BriveVik.Common.Controls.Textfields.RtfLabel();
      this.radioButton = new System.Windows.Forms.RadioButton();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // descriptionBlock
      // 
      this.descriptionBlock.ConvertSimpleHtmlTags = true;
      this.descriptionBlock.Dock = System.Windows.Forms.DockStyle.Fill;
      this.descriptionBlock.Location = new System.Drawing.Point(72, 2);
      this.descriptionBlock.Margin = new System.Windows.Forms.Padding(2);
      this.descriptionBlock.Name = "descriptionBlock";
      this.descriptionBlock.Size = new System.Drawing.Size(428, 50);
      this.descriptionBlock.TabIndex = 1;
      this.descriptionBlock.Text = "label1";
      this.descriptionBlock.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.descriptionBlock.Click += new System.EventHandler(this.descriptionBlock_Click);
      // 
      // radioButton
      // 
      this.radioButton.Appearance = System.Windows.Forms.Appearance.Button;
      this.radioButton.Dock = System.Windows.Forms.DockStyle.Left;
      this.radioButton.Location = new System.Drawing.Point(2, 2);
      this.radioButton.Margin = new System.Windows.Forms.Padding(2);
      this.radioButton.Name = "radioButton";
      this.radioButton.Size = new System.Drawing.Size(66, 50);
      this.radioButton.TabIndex = 2;
      this.radioButton.TabStop = true;
      this.radioButton.UseVisualStyleBackColor = true;
      this.radioButton.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.radioButton, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.descriptionBlock, 1, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(502, 54);
      this.tableLayoutPanel1.TabIndex = 3;
      // 
      // ImageRadioButtonListEntryItemPanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Margin = new System.Windows.Forms.Padding(2);
      this.Name = "ImageRadioButtonListEntryItemPanel";
      this.Size = new System.Drawing.Size(502, 54);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
