namespace BriveVik.Easymap.Publisher.Html
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;
  using System.Windows.Forms;

  using BriveVik.Easymap.Publisher.Properties;

  public class frmHtmlImage : Form
  {
    /// <summary>
    /// Set by the button handlers and read once by frmHtmlImage_FormClosing, which cancels the
    /// close while it is true and then clears it.
    /// </summary>
    private bool hasError;
    /// <summary>
    /// Sizes are parsed with a comma as the decimal separator, which matches the key filter that
    /// lets commas through; for example, "12,5" parses to 12.5.
    /// </summary>
    private static readonly NumberFormatInfo SizeFormat = new NumberFormatInfo { NumberDecimalSeparator = "," };
    private IContainer components;
    private Panel panel2;
    private TextBox txtImgAlt;
    private Label label1;
    private TextBox txtImgSrc;
    private Label label2;
    private Panel panel1;
    private Button btnAddImage;
    private Button btnCancel;
    private Panel panel3;
    private TextBox txtImgWidth;
    private Label label5;
    private TextBox txtImgHeight;
    private Label label4;
    private Label label3;

    public frmHtmlImage()
    {
      this.InitializeComponent();
    }

    private void btnAddImage_Click(object sender, EventArgs e)
    {
      hasError = false;

      if (string.IsNullOrEmpty(this.txtImgSrc.Text))
      {
        hasError = true;
        MessageBox.Show(this, Resources.HtmlLinkNoValue, Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      // Only absolute URIs pass, so a bare entry is rejected unless txtImgSrc_Leave has already
      // added a scheme to it.
      if (!Uri.IsWellFormedUriString(this.txtImgSrc.Text, UriKind.Absolute))
      {
        hasError = true;
        MessageBox.Show(this, Resources.HtmlLinkNotValid, Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }

      float? imgHeight;
      float? imgWidth;
      imgHeight = null;
      imgWidth = null;

      float parsedSize;

      if (!string.IsNullOrEmpty(txtImgHeight.Text))
      {
        // An empty box leaves the size null. A non-empty box that fails to parse shows the label's
        // caption as the message and moves focus back to the box.
        if (!float.TryParse(txtImgHeight.Text, NumberStyles.Float, SizeFormat, out parsedSize))
        {
          hasError = true;
          MessageBox.Show(this, label4.Text, Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
          txtImgHeight.Focus();
          return;
        }

        imgHeight = parsedSize;
      }

      if (!string.IsNullOrEmpty(txtImgWidth.Text))
      {
        if (!float.TryParse(txtImgWidth.Text, NumberStyles.Float, SizeFormat, out parsedSize))
        {
          hasError = true;
          MessageBox.Show(this, label5.Text, Resources.Fehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
          txtImgWidth.Focus();
          return;
        }

        imgWidth = parsedSize;
      }

      string htmlSnippet = Management.GenerateHTMLImage(txtImgSrc.Text, txtImgAlt.Text, imgHeight, imgWidth);

      // HTMLSnippet is set only on this path, so after a cancel or a failed check it keeps its
      // earlier value, which is null for a new dialog.
      this.HTMLSnippet = htmlSnippet;
      Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      hasError = false;
      Close();
    }

    public string HTMLSnippet { get; private set; }

    private void txtImgSrc_Leave(object sender, EventArgs e)
    {
      if (string.IsNullOrEmpty(this.txtImgSrc.Text))
      {
        return;
      }

      int schemeEnd = this.txtImgSrc.Text.IndexOf(@"://", StringComparison.Ordinal);
      if (schemeEnd > 0 && Uri.CheckSchemeName(this.txtImgSrc.Text.Substring(0, schemeEnd)))
      {
        return;
      }

      if (this.txtImgSrc.Text.IndexOf(@"http://") == 0)
      {
        return;
      }

      if (this.txtImgSrc.Text.IndexOf(@"https://") == 0)
      {
        return;
      }

      this.txtImgSrc.Text = @"https://" + this.txtImgSrc.Text;
    }

    private void txtImgHeight_KeyPress(object sender, KeyPressEventArgs e)
    {
      if (e.KeyChar == ',')
      {
        return;
      }

      // This handler serves both size boxes. The comma returns early so it is not suppressed, and
      // any other key that is neither a digit nor a control key is swallowed.
      if (!Char.IsControl(e.KeyChar) && !Char.IsDigit(e.KeyChar))
      {
        e.Handled = true;
      }
    }

    private void frmHtmlImage_FormClosing(object sender, FormClosingEventArgs e)
    {
      // hasError is set in the add and cancel handlers; its value decides whether the next close
      // goes through.
      e.Cancel = hasError;
      hasError = false;
    }

    private void frmHtmlImage_Load(object sender, EventArgs e)
    {
      BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(this, BriveVik.Theming.Winforms.ApplyColorSchemeArgs.UnthemedDialogDefault(this));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.panel2 = new Panel();
      this.panel3 = new Panel();
      this.txtImgWidth = new TextBox();
      this.label5 = new Label();
      this.txtImgHeight = new TextBox();
      this.label4 = new Label();
      this.label3 = new Label();
      this.txtImgAlt = new TextBox();
      this.label1 = new Label();
      this.txtImgSrc = new TextBox();
      this.label2 = new Label();
      this.panel1 = new Panel();
      this.btnAddImage = new Button();
      this.btnCancel = new Button();
      this.panel2.SuspendLayout();
      this.panel3.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();

      // panel2
      this.panel2.Controls.Add(this.panel3);
      this.panel2.Controls.Add(this.label3);
      this.panel2.Controls.Add(this.txtImgAlt);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Controls.Add(this.txtImgSrc);
      this.panel2.Controls.Add(this.label2);
      this.panel2.Dock = DockStyle.Fill;
      this.panel2.Location = new Point(0, 0);
      this.panel2.Name = "panel2";
      this.panel2.Padding = new Padding(20);
      this.panel2.Size = new Size(256, 181);
      this.panel2.TabIndex = 13;

      // panel3
      this.panel3.Controls.Add(this.txtImgWidth);
      this.panel3.Controls.Add(this.label5);
      this.panel3.Controls.Add(this.txtImgHeight);
      this.panel3.Controls.Add(this.label4);
      this.panel3.Dock = DockStyle.Fill;
      this.panel3.Location = new Point(20, 119);
      this.panel3.Name = "panel3";
      this.panel3.Size = new Size(216, 42);
      this.panel3.TabIndex = 9;

      // txtImgWidth
      this.txtImgWidth.Location = new Point(142, 7);
      this.txtImgWidth.Name = "txtImgWidth";
      this.txtImgWidth.Size = new Size(53, 20);
      this.txtImgWidth.TabIndex = 4;
      this.txtImgWidth.KeyPress += this.txtImgHeight_KeyPress;

      // label5
      this.label5.AutoSize = true;
      this.label5.ImeMode = ImeMode.NoControl;
      this.label5.Location = new Point(102, 10);
      this.label5.Name = "label5";
      this.label5.Size = new Size(34, 13);
      this.label5.TabIndex = 4;
      this.label5.Text = "Breite";

      // txtImgHeight
      this.txtImgHeight.Location = new Point(42, 7);
      this.txtImgHeight.Name = "txtImgHeight";
      this.txtImgHeight.Size = new Size(53, 20);
      this.txtImgHeight.TabIndex = 3;
      this.txtImgHeight.KeyPress += this.txtImgHeight_KeyPress;

      // label4
      this.label4.AutoSize = true;
      this.label4.ImeMode = ImeMode.NoControl;
      this.label4.Location = new Point(3, 10);
      this.label4.Name = "label4";
      this.label4.Size = new Size(33, 13);
      this.label4.TabIndex = 2;
      this.label4.Text = "Höhe";

      // label3
      this.label3.AutoSize = true;
      this.label3.Dock = DockStyle.Top;
      this.label3.ImeMode = ImeMode.NoControl;
      this.label3.Location = new Point(20, 96);
      this.label3.Name = "label3";
      this.label3.Padding = new Padding(0, 10, 0, 0);
      this.label3.Size = new Size(82, 23);
      this.label3.TabIndex = 8;
      this.label3.Text = "Größe (optional)";

      // txtImgAlt
      this.txtImgAlt.Dock = DockStyle.Top;
      this.txtImgAlt.Location = new Point(20, 76);
      this.txtImgAlt.Name = "txtImgAlt";
      this.txtImgAlt.Size = new Size(216, 20);
      this.txtImgAlt.TabIndex = 2;

      // label1
      this.label1.AutoSize = true;
      this.label1.Dock = DockStyle.Top;
      this.label1.ImeMode = ImeMode.NoControl;
      this.label1.Location = new Point(20, 53);
      this.label1.Name = "label1";
      this.label1.Padding = new Padding(0, 10, 0, 0);
      this.label1.Size = new Size(118, 23);
      this.label1.TabIndex = 0;
      this.label1.Text = "Beschreibung (optional)";

      // txtImgSrc
      this.txtImgSrc.Dock = DockStyle.Top;
      this.txtImgSrc.Location = new Point(20, 33);
      this.txtImgSrc.Name = "txtImgSrc";
      this.txtImgSrc.Size = new Size(216, 20);
      this.txtImgSrc.TabIndex = 1;
      this.txtImgSrc.Leave += this.txtImgSrc_Leave;

      // label2
      this.label2.AutoSize = true;
      this.label2.Dock = DockStyle.Top;
      this.label2.ImeMode = ImeMode.NoControl;
      this.label2.Location = new Point(20, 20);
      this.label2.Name = "label2";
      this.label2.Size = new Size(20, 13);
      this.label2.TabIndex = 6;
      this.label2.Text = "Url";

      // panel1
      this.panel1.Controls.Add(this.btnAddImage);
      this.panel1.Controls.Add(this.btnCancel);
      this.panel1.Dock = DockStyle.Bottom;
      this.panel1.Location = new Point(0, 181);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(256, 38);
      this.panel1.TabIndex = 12;

      // btnAddImage
      this.btnAddImage.Anchor = AnchorStyles.Right;
      this.btnAddImage.DialogResult = DialogResult.OK;
      this.btnAddImage.ImeMode = ImeMode.NoControl;
      this.btnAddImage.Location = new Point(67, 8);
      this.btnAddImage.Name = "btnAddImage";
      this.btnAddImage.Size = new Size(86, 23);
      this.btnAddImage.TabIndex = 5;
      this.btnAddImage.Text = "&Hinzufügen";
      this.btnAddImage.UseVisualStyleBackColor = true;
      this.btnAddImage.Click += this.btnAddImage_Click;

      // btnCancel
      this.btnCancel.Anchor = AnchorStyles.Right;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.ImeMode = ImeMode.NoControl;
      this.btnCancel.Location = new Point(159, 8);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new Size(85, 23);
      this.btnCancel.TabIndex = 6;
      this.btnCancel.Text = "&Abbrechen";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += this.btnCancel_Click;

      // frmHtmlImage
      this.AcceptButton = this.btnAddImage;
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new Size(256, 219);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new Size(272, 258);
      this.Name = "frmHtmlImage";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "HTML Bild generieren";
      this.FormClosing += this.frmHtmlImage_FormClosing;
      this.Load += this.frmHtmlImage_Load;
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.panel3.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
