/*
 * A settings page for the special text formats that swaps the inherited text-delimiter controls
 * for a column-count spinner. The spinner and the provider's MaxSeparators are kept in step in
 * both directions: the spinner value is always MaxSeparators + 1.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Data.Providers.TextDataProvider.LtSpecialTextFormats
{
  internal class LtSpecialFormatTextDataProviderPage2 : TextDataProviderPage2
  {

    private Label labelMaxSpalten;
    private NumericUpDown numericUpDown1;
    public LtSpecialFormatTextDataProviderPage2()
    {
      this.InitializeComponent();
    }

    private void LtSpecialFormatTextDataProviderPage2_PageActivating(object sender, EventArgs e)
    {
      cmbCultures.SelectedItem = System.Globalization.CultureInfo.InvariantCulture;// Brauchen wir nicht.
      LtSpecialFormatTextProvider current = this.Provider as LtSpecialFormatTextProvider;
      // A line with N separators has N + 1 columns, so MaxSeparators 3 shows as 4. The inequality
      // check skips the assignment when the value already matches, so ValueChanged does not fire
      // for nothing.
      if (current != null && this.numericUpDown1.Value != (decimal)(current.MaxSeparators + 1))
        this.numericUpDown1.Value = (decimal)(current.MaxSeparators + 1);
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e)
    {
      LtSpecialFormatTextProvider current = this.Provider as LtSpecialFormatTextProvider;
      // This is the reverse of the activation mapping: 4 columns gives MaxSeparators 3. The
      // spinner's Minimum of 1 keeps the result at 0 or more.
      if (current != null && current.MaxSeparators != ((int)this.numericUpDown1.Value) - 1)
        current.MaxSeparators = ((int)this.numericUpDown1.Value) - 1;
    }

    private void InitializeComponent()
    {
      this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
      this.labelMaxSpalten = new System.Windows.Forms.Label();
      this.groupEinstellungen.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
      this.SuspendLayout();
      // 
      // groupEinstellungen
      // 
      this.groupEinstellungen.Controls.Add(this.labelMaxSpalten);
      this.groupEinstellungen.Controls.Add(this.numericUpDown1);
      this.groupEinstellungen.Controls.SetChildIndex(this.label5, 0);
      this.groupEinstellungen.Controls.SetChildIndex(this.cmbTextDelimiter, 0);
      this.groupEinstellungen.Controls.SetChildIndex(this.numericUpDown1, 0);
      this.groupEinstellungen.Controls.SetChildIndex(this.labelMaxSpalten, 0);
      // 
      // label5
      this.label5.Visible = false;
      // 
      // cmbTextDelimiter
      // 
      this.cmbTextDelimiter.Visible = false;
      // 
      // numericUpDown1
      // 

      
      this.numericUpDown1.Location = new System.Drawing.Point(336, 116);
      this.numericUpDown1.Name = "numericUpDown1";
      this.numericUpDown1.Minimum = 1M;
      this.numericUpDown1.Size = new System.Drawing.Size(75, 20);
      this.numericUpDown1.TabIndex = 16;
      this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
      // 
      // labelMaxSpalten
      // 
      this.labelMaxSpalten.AutoSize = true;
      this.labelMaxSpalten.Location = new System.Drawing.Point(333, 100);
      this.labelMaxSpalten.Name = "labelMaxSpalten";
      this.labelMaxSpalten.Size = new System.Drawing.Size(78, 13);
      this.labelMaxSpalten.TabIndex = 17;
      this.labelMaxSpalten.Text = "Anzahl Spalten";
      // 
      // LtSpecialFormatTextDataProviderPage2
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "LtSpecialFormatTextDataProviderPage2";
      this.PageActivating += new System.EventHandler(this.LtSpecialFormatTextDataProviderPage2_PageActivating);
      this.groupEinstellungen.ResumeLayout(false);
      this.groupEinstellungen.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
      this.ResumeLayout(false);

    }
  }
}
