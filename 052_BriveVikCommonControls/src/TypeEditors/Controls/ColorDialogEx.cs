/*
 * Provides a colour dialog where the user picks a colour by clicking a hue/saturation field,
 * clicking or dragging an arrow along a lightness bar, or typing values in a model chosen from the
 * combo box. The hue, saturation and brightness fields are kept alongside m_color; mouse handlers
 * and ApplyColor update both, and the Color setter refreshes the preview, the arrow and the
 * painted controls. Code that writes into the input boxes raises m_nInitializing first, so their
 * change handlers skip ApplyColor and no feedback loop starts. On Load the starting colour is
 * copied into the comparison panel.
 */
namespace BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Drawing.Winforms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

public class ColorDialogEx : System.Windows.Forms.Form
{
    private IContainer components;
    private PictureBox pictureBox1;
    private Label labelFarben;
    private Panel panelLightness;
    private PictureBox pictureBox2;
    private Label label1;
    private BriveVik.Common.Controls.Boxes.ComboBoxPlus comboBox1;
    private NumericUpDown textBoxWert1;
    private Label labelWert1;
    private NumericUpDown textBoxWert2;
    private Label labelWert2;
    private NumericUpDown textBoxWert3;
    private Label labelWert3;
    private EditCommit freeEdit1;
    private Button btnOk;
    private Button btnCancel;
    private Panel panelFarbeNeu;
    private Panel panelFarbeAlt;
    private Label label2;
    private Label label3;
    private BriveVik.Common.Controls.Localization.LocalizedText ltRot;
    private BriveVik.Common.Controls.Localization.LocalizedText ltGruen;
    private BriveVik.Common.Controls.Localization.LocalizedText ltBlau;
    private BriveVik.Common.Controls.Localization.LocalizedText ltFarbton;
    private BriveVik.Common.Controls.Localization.LocalizedText ltSaettigung;
    private BriveVik.Common.Controls.Localization.LocalizedText ltHelligkeit;
    private BriveVik.Common.Controls.Localization.LocalizedText ltIntensitaet;
    private BriveVik.Common.Controls.Localization.LocalizedText ltFarbwert;
    private BriveVik.Common.Controls.Localization.LocalizedText ltUngueligeEingabe;

    /// <summary>
    /// These values are not the combo indices; comboBox1_SelectedIndexChanged maps one to the
    /// other.
    /// </summary>
    private enum Farbmodelle
    {
        RGB,
        HSL,
        HSV,
        HTML,
        Win32
    }

    /// <summary>
    /// Hue is in degrees 0..360, saturation and brightness are 0..1. They are kept apart from
    /// m_color because a colour such as black cannot give back its hue and saturation.
    /// </summary>
    private float m_fCurrentHue;
    private float m_fCurrentSat;
    private float m_fCurrentBright;
    private System.Drawing.Color m_color;
    private Farbmodelle Farbmodell;
    /// <summary>
    /// A counter rather than a flag, so nested suppressed sections cannot end suppression early;
    /// the value handlers do nothing while it is above zero.
    /// </summary>
    private int m_nInitializing;
    /// <summary>
    /// A 3-pixel white pen shared by every instance, used for the crosshair in pictureBox1.
    /// </summary>
    private static Pen s_penMarker = new Pen(System.Drawing.Color.White, 3f);
    private bool m_bDraggingPfeil;
    /// <summary>
    /// Vertical distance from the arrow's top to the cursor at the press, so the arrow does not
    /// jump when dragging starts.
    /// </summary>
    private int deltaY;

    public ColorDialogEx()
    {
        this.InitializeComponent();
        // Moving from no selection to index 0 raises SelectedIndexChanged, which selects RGB and
        // fills the boxes.
        this.comboBox1.SelectedIndex = 0;
    }

    private void InitHLSFromColor(System.Drawing.Color c)
    {
        // GetHue returns 0..360; GetSaturation and GetBrightness return HSL saturation and
        // lightness in 0..1.
        this.m_fCurrentHue = c.GetHue();
        this.m_fCurrentSat = c.GetSaturation();
        this.m_fCurrentBright = c.GetBrightness();
    }

    public System.Drawing.Color Color
    {
        get
        {
            return this.m_color;
        }
        // Leaves the hue, saturation and brightness fields and the input boxes alone; callers
        // update those themselves.
        set
        {
            this.m_color = value;
            this.panelFarbeNeu.BackColor = this.m_color;
            this.InitPfeil();
            this.panelLightness.Invalidate();
            this.pictureBox1.Invalidate();
        }
    }

    private System.Drawing.Color OriginalColor
    {
        get
        {
            return this.panelFarbeAlt.BackColor;
        }
        set
        {
            this.panelFarbeAlt.BackColor = this.m_color;
        }
    }

    private void pictureBox1_Click(object sender, EventArgs e)
    {
    }

    private void panelSaettigung_Click(object sender, EventArgs e)
    {
    }

    private void panelLightness_MouseDown(object sender, MouseEventArgs e)
    {
        // The top edge maps to 1 and the bottom to 0; with Height 200 and Y 50 the brightness is
        // 0.75. Values outside 0..1 come from points off the bar and are ignored.
        float brightness = 1.0f - (float)e.Y / (float)this.panelLightness.Height;
        if ((double)brightness < 0.0 || (double)brightness > 1.0)
            return;
        this.m_fCurrentBright = brightness;
        // FromHLS takes hue, lightness, saturation in that order.
        this.Color = BriveVik.Drawing.Color.FromHLS(this.m_fCurrentHue, brightness, this.m_fCurrentSat).ToGDI();
        this.InitBoxes();
    }

    private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
    {
        // X maps linearly to 0..360 degrees and Y to saturation, from 1 at the top to 0 at the
        // bottom; a width of 240 with X 120 gives hue 180.
        float hue = (float)e.X / (float)this.pictureBox1.Width * 360f;
        float saturation = (1f - (float)e.Y / (float)this.pictureBox1.Height);
        this.m_fCurrentHue = hue;
        this.m_fCurrentSat = saturation;
        this.Color = BriveVik.Drawing.Color.FromHLS(hue, this.m_fCurrentBright, saturation).ToGDI();
        this.InitBoxes();
    }

    private void panelLightness_Paint(object sender, PaintEventArgs e)
    {
        // Strips are about 10 px high; a height of 205 gives 20 strips starting at 205*i/20, each
        // 11 px high so integer rounding leaves no gaps. A bar under 10 px high gets no strips at
        // all.
        int stripCount = this.panelLightness.Height / 10;
        for (int index = 0; index < stripCount; ++index)
        {
            Rectangle rect = new Rectangle(0, index * this.panelLightness.Height / stripCount, this.panelLightness.Width, this.panelLightness.Height / stripCount + 1);
            BriveVik.Drawing.Color c = BriveVik.Drawing.Color.FromHLS(this.m_fCurrentHue, 1f - index / (float)stripCount, this.m_fCurrentSat);
            using (SolidBrush brush = new SolidBrush(c.ToGDI()))
                e.Graphics.FillRectangle(brush, rect);
        }
    }

    private void pictureBox1_Paint(object sender, PaintEventArgs e)
    {
        // Inverts the mapping of pictureBox1_MouseDown; the four arms run from 3 to 10 px off the
        // point and leave a small open centre.
        int x = (int)(this.m_fCurrentHue * this.pictureBox1.Width / 360f);
        int y = (int)((1f - this.m_fCurrentSat) * this.pictureBox1.Height);
        e.Graphics.DrawLine(s_penMarker, x - 10, y, x - 3, y);
        e.Graphics.DrawLine(s_penMarker, x + 10, y, x + 3, y);
        e.Graphics.DrawLine(s_penMarker, x, y - 10, x, y - 3);
        e.Graphics.DrawLine(s_penMarker, x, y + 10, x, y + 3);
    }

    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Indices outside 0..3 leave the model unchanged.
        switch (this.comboBox1.SelectedIndex)
        {
            case 0:
                this.Farbmodell = Farbmodelle.RGB;
                break;
            case 1:
                this.Farbmodell = Farbmodelle.HSL;
                break;
            case 2:
                this.Farbmodell = Farbmodelle.HTML;
                break;
            case 3:
                this.Farbmodell = Farbmodelle.Win32;
                break;
        }
        // Ranges must be set before InitBoxes writes values, because NumericUpDown.Value throws
        // when a value is outside Minimum..Maximum.
        this.EnableModellDependent();
        this.InitBoxes();
    }

    private void EnableModellDependent()
    {
        // The text models show the single free edit field, and the others show the three numeric
        // boxes.
        bool isTextModel = Farbmodell == Farbmodelle.HTML || Farbmodell == Farbmodelle.Win32;
        ++m_nInitializing;
        bool showWert1 = !isTextModel;
        this.textBoxWert1.Visible = showWert1;
        this.textBoxWert1.Minimum = 0M;
        this.textBoxWert1.Maximum = Farbmodell == Farbmodelle.HSV ? 360 : 255;
        bool showWert2 = !isTextModel;
        this.textBoxWert2.Visible = showWert2;
        this.textBoxWert2.Minimum = 0M;
        this.textBoxWert2.Maximum = Farbmodell == Farbmodelle.HSV ? 100 : 255;
        bool showWert3 = !isTextModel;
        this.textBoxWert3.Visible = showWert3;
        this.textBoxWert3.Minimum = 0M;
        this.textBoxWert3.Maximum = Farbmodell == Farbmodelle.HSV ? 100 : 255;
        bool showFreeEdit = isTextModel;
        this.freeEdit1.Visible = showFreeEdit;
        this.freeEdit1.InputFormat = Farbmodell == Farbmodelle.Win32 ? EditCommitFormat.Int32 : EditCommitFormat.String;
        // labelWert1 also serves as the caption of the free edit field.
        this.labelWert1.Visible = showWert1 | showFreeEdit;
        this.labelWert2.Visible = showWert2;
        this.labelWert3.Visible = showWert3;
        --m_nInitializing;
    }

    private void InitPfeil()
    {
        // Centres the arrow on the brightness level; with panel Bottom 250, Height 200, brightness
        // 0.75 and arrow height 10, Top becomes 250-150-5 = 95.
        this.pictureBox2.Top = this.panelLightness.Bottom - (int)(this.m_fCurrentBright * this.panelLightness.Height) - this.pictureBox2.Height / 2;
    }

    private void InitBoxes()
    {
        // Suppresses the ValueChanged handlers so writing the boxes does not call ApplyColor.
        ++m_nInitializing;
        if (Farbmodell == Farbmodelle.RGB)
        {
            this.labelWert1.Text = ltRot.Value + ":";
            this.textBoxWert1.Value = (decimal)this.Color.R;
            this.labelWert2.Text = ltGruen.Value + ":";
            this.textBoxWert2.Value = (decimal)this.Color.G;
            this.labelWert3.Text = ltBlau.Value + ":";
            this.textBoxWert3.Value = (decimal)this.Color.B;
        }
        else if (Farbmodell == Farbmodelle.HSL)
        {
            this.labelWert1.Text = ltFarbton.Value + ":";
            // HSL boxes use 0..255: a hue of 180 becomes 180*255/360 = 127 with integer division,
            // and a saturation of 0.5 becomes 127.
            this.textBoxWert1.Value = (int)m_fCurrentHue * 255 / 360;
            this.labelWert2.Text = (string)ltSaettigung + ":";
            this.textBoxWert2.Value = (int)(this.m_fCurrentSat * byte.MaxValue);
            this.labelWert3.Text = (string)ltIntensitaet + ":";
            this.textBoxWert3.Value = (int)(this.m_fCurrentBright * byte.MaxValue);
        }
        else if (Farbmodell == Farbmodelle.HSV)
        {
            this.labelWert1.Text = (string)ltFarbton + ":";
            this.textBoxWert1.Value = (int)m_fCurrentHue;
            this.labelWert2.Text = (string)ltSaettigung + ":";
            this.textBoxWert2.Value = (int)(m_fCurrentSat * 100.0f);
            this.labelWert3.Text = (string)ltHelligkeit + ":";
            this.textBoxWert3.Value = (int)(this.m_fCurrentBright * 100.0f);
        }
        else if (Farbmodell == Farbmodelle.HTML)
        {
            this.labelWert1.Text = (string)ltFarbwert + ":";
            // ColorTranslator.ToHtml gives a colour name for known colours and #RRGGBB otherwise.
            this.freeEdit1.Text = System.Drawing.ColorTranslator.ToHtml(Color);
        }
        else if (Farbmodell == Farbmodelle.Win32)
        {
            this.labelWert1.Text = (string)ltFarbwert + ":";
            // Shown as the decimal integer of the Win32 COLORREF, laid out as 0x00BBGGRR.
            this.freeEdit1.Text = System.Drawing.ColorTranslator.ToWin32(Color).ToString();
        }
        --m_nInitializing;
    }

    private void ApplyColor()
    {
        // Any exception from parsing or conversion leaves Color unchanged. The fields are then
        // reset from the current Color and a message is shown.
        try
        {
            System.Drawing.Color color = this.Color;
            if (Farbmodell == Farbmodelle.RGB)
            {
                color = System.Drawing.Color.FromArgb((int)this.textBoxWert1.Value, (int)this.textBoxWert2.Value, (int)this.textBoxWert3.Value);
                this.InitHLSFromColor(color);
            }
            else if (Farbmodell == Farbmodelle.HSL)
            {
                // Box 3 is passed as lightness and box 2 as saturation; hue 127 converts back to
                // 127*360/255 ≈ 179.3 degrees.
                color = BriveVik.Drawing.Color.FromHLS((float)this.textBoxWert1.Value * 360f / byte.MaxValue, (float)this.textBoxWert3.Value / byte.MaxValue, (float)this.textBoxWert2.Value / byte.MaxValue).ToGDI();
                this.m_fCurrentHue = (float)this.textBoxWert1.Value * 360f / byte.MaxValue;
                this.m_fCurrentBright = (float)this.textBoxWert3.Value / byte.MaxValue;
                this.m_fCurrentSat = (float)this.textBoxWert2.Value / byte.MaxValue;
            }
            else if (Farbmodell == Farbmodelle.HSV)
            {
                // HSV boxes hold degrees and percent, and they go through the same FromHLS call
                // after division by 100.
                color = BriveVik.Drawing.Color.FromHLS((float)this.textBoxWert1.Value, (float)this.textBoxWert3.Value / 100f, (float)this.textBoxWert2.Value / 100f).ToGDI();
                this.m_fCurrentHue = (float)this.textBoxWert1.Value;
                this.m_fCurrentBright = (float)this.textBoxWert3.Value / 100f;
                this.m_fCurrentSat = (float)this.textBoxWert2.Value / 100f;
            }
            else if (Farbmodell == Farbmodelle.HTML)
            {
                color = System.Drawing.ColorTranslator.FromHtml(this.freeEdit1.Text);
                this.InitHLSFromColor(color);
            }
            else if (Farbmodell == Farbmodelle.Win32)
            {
                // int.Parse throws on non-numeric text, which the catch handles.
                color = System.Drawing.ColorTranslator.FromWin32(int.Parse(this.freeEdit1.Text));
                this.InitHLSFromColor(color);
            }
            this.Color = color;
        }
        catch
        {
            this.InitHLSFromColor(this.Color);
            MessageBox.Show((IWin32Window)this, "Ungültige Eingabe");
        }
    }

    private void textBoxWert1_ValueChanged(object sender, EventArgs e)
    {
        // Skipped while InitBoxes or EnableModellDependent is writing the boxes.
        if (this.m_nInitializing > 0)
            return;
        this.ApplyColor();
    }

    private void textBoxWert2_ValueChanged(object sender, EventArgs e)
    {
        if (this.m_nInitializing > 0)
            return;
        this.ApplyColor();
    }

    private void textBoxWert3_ValueChanged(object sender, EventArgs e)
    {
        if (this.m_nInitializing > 0)
            return;
        this.ApplyColor();
    }

    /// <summary>
    /// Wired to CommitChange, which the designer settings raise when the field loses focus rather
    /// than on each text change.
    /// </summary>
    private void freeEdit1_TextChanged(object sender, EventArgs e)
    {
        if (this.m_nInitializing > 0)
            return;
        this.ApplyColor();
    }

    private void ColorDialogEx_Load(object sender, EventArgs e)
    {
        // Color must be set before the form loads for the fields, boxes and arrow to start from
        // it.
        this.InitHLSFromColor(this.Color);
        // A grey has no hue of its own, so a fixed hue replaces it for the field marker and the
        // bar.
        if ((double)this.Color.GetSaturation() == 0.0)
            this.m_fCurrentHue = 225.88235f;
        this.OriginalColor = this.Color;
        this.InitBoxes();
        this.InitPfeil();
    }

    private void ColorDialogEx_SizeChanged(object sender, EventArgs e)
    {
        // Strip count and arrow position both depend on the bar's height.
        this.panelLightness.Invalidate();
        this.InitPfeil();
    }

    private void ColorDialogEx_MouseDown(object sender, MouseEventArgs e)
    {
        // Starts a drag only for a left press inside the arrow's bounds, in form coordinates.
        if (e.Button != MouseButtons.Left || !this.pictureBox2.Bounds.Contains(e.X, e.Y))
            return;
        this.deltaY = e.Y - this.pictureBox2.Top;
        this.m_bDraggingPfeil = true;
    }

    private void pictureBox2_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left)
            return;
        // e.Y is relative to the arrow, so it already is the offset from its top. Capturing the
        // mouse on the form sends the following move and up events to the form handlers.
        this.deltaY = e.Y;
        this.m_bDraggingPfeil = true;
        this.Capture = true;
    }

    private void ColorDialogEx_MouseMove(object sender, MouseEventArgs e)
    {
        if (e.Button != MouseButtons.Left || !this.m_bDraggingPfeil)
            return;
        if (!this.m_bDraggingPfeil)
            this.deltaY = e.Y - this.pictureBox2.Top;
        this.m_bDraggingPfeil = true;
        int y = e.Y - this.deltaY;
        // Keeps the arrow's centre within the bar: its Top stays between panel.Top - h/2 and
        // panel.Bottom - h/2.
        int topClampedY = Math.Max(y, this.panelLightness.Top - this.pictureBox2.Height / 2);
        this.pictureBox2.Top = Math.Min(topClampedY, this.panelLightness.Bottom - this.pictureBox2.Height / 2);
    }

    private void ColorDialogEx_MouseUp(object sender, MouseEventArgs e)
    {
        if (!m_bDraggingPfeil)
            return;
        // Places the arrow at the release point; the brightness pick below then moves it again
        // when the pick is valid.
        this.pictureBox2.Top = e.Y - deltaY;
        this.m_bDraggingPfeil = false;
        // The cursor's Y, converted to bar coordinates and kept within the bar, picks the
        // brightness. A valid pick then repositions the arrow through the Color setter.
        this.panelLightness_MouseDown((object)this, new MouseEventArgs(MouseButtons.Left, 1, 3, Math.Min(Math.Max(e.Y - this.panelLightness.Top, 0), this.panelLightness.Height), 0));
        // Released only after the brightness has been applied.
        this.Capture = false;
    }

    protected override void Dispose(bool disposing)
    {
        // components owns the LocalizedText items created in InitializeComponent.
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the controls, applies localized resources and wires the paint, mouse and value
    /// handlers that the methods above rely on.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof (ColorDialogEx));
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.labelFarben = new System.Windows.Forms.Label();
        this.panelLightness = new System.Windows.Forms.Panel();
        this.pictureBox2 = new System.Windows.Forms.PictureBox();
        this.label1 = new System.Windows.Forms.Label();
        this.comboBox1 = new BriveVik.Common.Controls.Boxes.ComboBoxPlus();
        this.textBoxWert1 = new System.Windows.Forms.NumericUpDown();
        this.labelWert1 = new System.Windows.Forms.Label();
        this.textBoxWert2 = new System.Windows.Forms.NumericUpDown();
        this.labelWert2 = new System.Windows.Forms.Label();
        this.textBoxWert3 = new System.Windows.Forms.NumericUpDown();
        this.labelWert3 = new System.Windows.Forms.Label();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.panelFarbeNeu = new System.Windows.Forms.Panel();
        this.panelFarbeAlt = new System.Windows.Forms.Panel();
        this.label2 = new System.Windows.Forms.Label();
        this.label3 = new System.Windows.Forms.Label();
        this.freeEdit1 = new BriveVik.Common.Controls.Textfields.EditCommit();
        this.ltRot = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltGruen = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltBlau = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltFarbton = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltSaettigung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltHelligkeit = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltIntensitaet = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltFarbwert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        this.ltUngueligeEingabe = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
        ((System.ComponentModel.ISupportInitialize) this.pictureBox1).BeginInit();
        ((System.ComponentModel.ISupportInitialize) this.pictureBox2).BeginInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert1).BeginInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert2).BeginInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert3).BeginInit();
        this.SuspendLayout();
        componentResourceManager.ApplyResources( this.pictureBox1, "pictureBox1");
        this.pictureBox1.Image = BriveVik.Common.Controls.Properties.Resources.Farbfeld;
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.TabStop = false;
        this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
        this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
        this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
        componentResourceManager.ApplyResources( this.labelFarben, "labelFarben");
        this.labelFarben.Name = "labelFarben";
        componentResourceManager.ApplyResources( this.panelLightness, "panelLightness");
        this.panelLightness.Name = "panelLightness";
        this.panelLightness.Click += new System.EventHandler(this.panelSaettigung_Click);
        this.panelLightness.Paint += new System.Windows.Forms.PaintEventHandler(this.panelLightness_Paint);
        this.panelLightness.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelLightness_MouseDown);
        componentResourceManager.ApplyResources( this.pictureBox2, "pictureBox2");
        this.pictureBox2.Image = BriveVik.Common.Controls.Properties.Resources.Farbfeld_Pfeil;
        this.pictureBox2.Name = "pictureBox2";
        this.pictureBox2.TabStop = false;
        this.pictureBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox2_MouseDown);
        componentResourceManager.ApplyResources( this.label1, "label1");
        this.label1.Name = "label1";
        componentResourceManager.ApplyResources( this.comboBox1, "comboBox1");
        this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Items.AddRange(new object[]
        {
            (object) componentResourceManager.GetString("comboBox1.Items"),
          (object) componentResourceManager.GetString("comboBox1.Items1"),
          (object) componentResourceManager.GetString("comboBox1.Items2"),
          (object) componentResourceManager.GetString("comboBox1.Items3")
        });
        this.comboBox1.Name = "comboBox1";
        this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
        componentResourceManager.ApplyResources( this.textBoxWert1, "textBoxWert1");
        this.textBoxWert1.Name = "textBoxWert1";
        this.textBoxWert1.ValueChanged += new System.EventHandler(this.textBoxWert1_ValueChanged);
        componentResourceManager.ApplyResources( this.labelWert1, "labelWert1");
        this.labelWert1.Name = "labelWert1";
        componentResourceManager.ApplyResources( this.textBoxWert2, "textBoxWert2");
        this.textBoxWert2.Name = "textBoxWert2";
        this.textBoxWert2.ValueChanged += new System.EventHandler(this.textBoxWert2_ValueChanged);
        componentResourceManager.ApplyResources( this.labelWert2, "labelWert2");
        this.labelWert2.Name = "labelWert2";
        componentResourceManager.ApplyResources( this.textBoxWert3, "textBoxWert3");
        this.textBoxWert3.Name = "textBoxWert3";
        this.textBoxWert3.ValueChanged += new System.EventHandler(this.textBoxWert3_ValueChanged);
        componentResourceManager.ApplyResources( this.labelWert3, "labelWert3");
        this.labelWert3.Name = "labelWert3";
        componentResourceManager.ApplyResources( this.btnOk, "btnOk");
        this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOk.Name = "btnOk";
        this.btnOk.UseVisualStyleBackColor = true;
        componentResourceManager.ApplyResources( this.btnCancel, "btnCancel");
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        componentResourceManager.ApplyResources( this.panelFarbeNeu, "panelFarbeNeu");
        this.panelFarbeNeu.BackColor = System.Drawing.Color.Red;
        this.panelFarbeNeu.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelFarbeNeu.Name = "panelFarbeNeu";
        componentResourceManager.ApplyResources( this.panelFarbeAlt, "panelFarbeAlt");
        this.panelFarbeAlt.BackColor = System.Drawing.Color.Red;
        this.panelFarbeAlt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelFarbeAlt.Name = "panelFarbeAlt";
        componentResourceManager.ApplyResources( this.label2, "label2");
        this.label2.Name = "label2";
        componentResourceManager.ApplyResources( this.label3, "label3");
        this.label3.Name = "label3";
        componentResourceManager.ApplyResources( this.freeEdit1, "freeEdit1");
        this.freeEdit1.FireCommitEventAtTextPropertyChange = false;
        this.freeEdit1.FireCommitOnLeave = true;
        this.freeEdit1.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.String;
        this.freeEdit1.Name = "freeEdit1";
        this.freeEdit1.CommitChange += new System.EventHandler(this.freeEdit1_TextChanged);
        componentResourceManager.ApplyResources( this.ltRot, "ltRot");
        componentResourceManager.ApplyResources( this.ltGruen, "ltGruen");
        componentResourceManager.ApplyResources( this.ltBlau, "ltBlau");
        componentResourceManager.ApplyResources( this.ltFarbton, "ltFarbton");
        componentResourceManager.ApplyResources( this.ltSaettigung, "ltSaettigung");
        componentResourceManager.ApplyResources( this.ltHelligkeit, "ltHelligkeit");
        componentResourceManager.ApplyResources( this.ltIntensitaet, "ltIntensitaet");
        componentResourceManager.ApplyResources( this.ltFarbwert, "ltFarbwert");
        componentResourceManager.ApplyResources( this.ltUngueligeEingabe, "ltUngueligeEingabe");
        this.AcceptButton = (IButtonControl)this.btnOk;
        componentResourceManager.ApplyResources( this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = (IButtonControl)this.btnCancel;
        this.Controls.Add((Control) this.label3);
        this.Controls.Add((Control) this.label2);
        this.Controls.Add((Control) this.panelFarbeAlt);
        this.Controls.Add((Control) this.panelFarbeNeu);
        this.Controls.Add((Control) this.btnCancel);
        this.Controls.Add((Control) this.btnOk);
        this.Controls.Add((Control) this.textBoxWert3);
        this.Controls.Add((Control) this.labelWert3);
        this.Controls.Add((Control) this.textBoxWert2);
        this.Controls.Add((Control) this.labelWert2);
        this.Controls.Add((Control) this.textBoxWert1);
        this.Controls.Add((Control) this.labelWert1);
        this.Controls.Add((Control) this.comboBox1);
        this.Controls.Add((Control) this.label1);
        this.Controls.Add((Control) this.pictureBox2);
        this.Controls.Add((Control) this.panelLightness);
        this.Controls.Add((Control) this.labelFarben);
        this.Controls.Add((Control) this.pictureBox1);
        this.Controls.Add((Control) this.freeEdit1);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ColorDialogEx";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Load += new System.EventHandler(this.ColorDialogEx_Load);
        this.SizeChanged += new System.EventHandler(this.ColorDialogEx_SizeChanged);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorDialogEx_MouseDown);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorDialogEx_MouseMove);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorDialogEx_MouseUp);
        ((System.ComponentModel.ISupportInitialize) this.pictureBox1).EndInit();
        ((System.ComponentModel.ISupportInitialize) this.pictureBox2).EndInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert1).EndInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert2).EndInit();
        ((System.ComponentModel.ISupportInitialize) this.textBoxWert3).EndInit();
        this.ResumeLayout( false);
        this.PerformLayout();
    }
}
