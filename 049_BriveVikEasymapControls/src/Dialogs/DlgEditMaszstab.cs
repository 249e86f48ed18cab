/*
 * A one-page tabbed wizard dialog for entering a scale number. Its properties pass through to the
 * nested page, which holds a NumericUpDown for the number and two radio buttons for how the scale
 * change is applied. The page lets the dialog finish only while the number field has text. A
 * Maßstab at or above the current field maximum leaves the field empty, so the order of setting
 * MaxMaßstab and Maßstab changes what the user sees first.
 */
namespace BriveVik.Easymap.Controls.Dialogs
{
  using System;
  using System.Windows.Forms;
  using BriveVik.Common.Controls.Wizard;
  using BriveVik.Common.Help;
  using BriveVik.WindowlessComponents.Special.Predefined;

  /// <summary>
  /// Dialog zum Setzen des Maszstabs der markierten Objekte
  /// </summary>
  [LTHelp("Dialog_Massstab_Setzen")]
  public class DlgEditMaszstab : WizardDialog
  {
    /// <summary>
    /// The dialog has exactly this one page; the properties pass straight through to it.
    /// </summary>
    private PageEditMaszstab m_page = new PageEditMaszstab();

    public DlgEditMaszstab()
    {
      // The page is created when the field is initialised, so it already exists here.
      this.Pages.Add(m_page);
      this.WizardMode = WizardModes.Tabbed;
      this.UsePageCaptionAsTitle = true;
    }

    /// <summary>
    /// Maßstabszahl (25000 für 1:25.000). double.MaxValue stands for differing scales of the
    /// selected objects: the field then starts empty.
    /// </summary>
    public double Maßstab
    {
      get { return m_page.Maßstab; }
      set { m_page.Maßstab = value; }
    }

    /// <summary>
    /// Largest scale number every selected object can take; values at or below zero and
    /// double.MinValue/MaxValue set no limit.
    /// </summary>
    public double MaxMaßstab
    {
      get { return m_page.MaxMaßstab; }
      set { m_page.MaxMaßstab = value; }
    }

    /// <summary>
    /// Gibt an, wie der Ausschnitt bei der Veränderung des Maszstabs verändert werden soll
    /// </summary>
    public ScaleChangeMode ScaleChangeMode
    {
      get { return m_page.ScaleChangeMode; }
    }

    private class PageEditMaszstab : WizardPage
    {
      private Label lblMaszstab;
      private NumericUpDown numMaszstab;
      private GroupBox grpMode;
      private RadioButton rbChangeLocation;
      private RadioButton rbChangeViewport;
      private double m_maxMaßstab = double.MaxValue;

      public PageEditMaszstab()
      {
        InitializeComponent();
        this.Caption = "Maßstab setzen";
        this.Description = "Geben Sie den neuen Maßstab der markierten Objekte ein.";
        UpdateNavigation();
      }

      public double Maßstab
      {
        get { return (double)numMaszstab.Value; }
        set
        {
          // Zero, negatives and anything at or above the field maximum (double.MaxValue, or 1e9
          // with the designer maximum) clear the text instead of setting a value.
          if (value <= 0 || value >= (double)numMaszstab.Maximum)
          {
            numMaszstab.Text = string.Empty;
          }
          else
          {
            // Only whole numbers are shown: 24999.6 becomes 25000.
            numMaszstab.Value = (decimal)Math.Round(value);
          }
          // Clearing the text disables finishing; a valid value enables it again.
          UpdateNavigation();
        }
      }

      public double MaxMaßstab
      {
        get { return m_maxMaßstab; }
        set
        {
          // The raw value is stored even when the field maximum is left unchanged below.
          m_maxMaßstab = value;
          // 50000.7 becomes a maximum of 50000. Values of 1 or less, and values too large for
          // decimal, keep the current maximum.
          if (value > 1 && value < (double)decimal.MaxValue && value != double.MaxValue)
            numMaszstab.Maximum = (decimal)Math.Floor(value);
        }
      }

      public ScaleChangeMode ScaleChangeMode
      {
        // The two buttons share one group, so anything but the viewport button counts as
        // ChangeLocation.
        get { return rbChangeViewport.Checked ? ScaleChangeMode.ChangeViewport : ScaleChangeMode.ChangeLocation; }
      }

      private void UpdateNavigation()
      {
        // This is also wired to TextChanged, so deleting the typed text disables finishing at
        // once.
        CanFinish = numMaszstab.Text.Length > 0;
      }

      private void numMaszstab_ValueChanged(object sender, EventArgs e)
      {
        UpdateNavigation();
      }

      private void InitializeComponent()
      {
        this.lblMaszstab = new System.Windows.Forms.Label();
        this.numMaszstab = new System.Windows.Forms.NumericUpDown();
        this.grpMode = new System.Windows.Forms.GroupBox();
        this.rbChangeLocation = new System.Windows.Forms.RadioButton();
        this.rbChangeViewport = new System.Windows.Forms.RadioButton();
        ((System.ComponentModel.ISupportInitialize)(this.numMaszstab)).BeginInit();
        this.grpMode.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblMaszstab
        // 
        this.lblMaszstab.AutoSize = true;
        this.lblMaszstab.Location = new System.Drawing.Point(8, 12);
        this.lblMaszstab.Name = "lblMaszstab";
        this.lblMaszstab.Text = "Maßstab 1 :";
        // 
        // numMaszstab
        // 
        this.numMaszstab.Location = new System.Drawing.Point(100, 10);
        this.numMaszstab.Maximum = new decimal(new int[] { 1000000000, 0, 0, 0 });
        this.numMaszstab.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
        this.numMaszstab.Name = "numMaszstab";
        this.numMaszstab.Size = new System.Drawing.Size(140, 20);
        this.numMaszstab.TabIndex = 0;
        this.numMaszstab.ThousandsSeparator = true;
        this.numMaszstab.Value = new decimal(new int[] { 1, 0, 0, 0 });
        this.numMaszstab.ValueChanged += new System.EventHandler(this.numMaszstab_ValueChanged);
        this.numMaszstab.TextChanged += new System.EventHandler(this.numMaszstab_ValueChanged);
        // 
        // grpMode
        // 
        this.grpMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
        this.grpMode.Controls.Add(this.rbChangeLocation);
        this.grpMode.Controls.Add(this.rbChangeViewport);
        this.grpMode.Location = new System.Drawing.Point(8, 44);
        this.grpMode.Name = "grpMode";
        this.grpMode.Size = new System.Drawing.Size(384, 68);
        this.grpMode.TabIndex = 1;
        this.grpMode.TabStop = false;
        this.grpMode.Text = "Bei Maßstabsänderung";
        // 
        // rbChangeLocation
        // 
        this.rbChangeLocation.AutoSize = true;
        this.rbChangeLocation.Checked = true;
        this.rbChangeLocation.Location = new System.Drawing.Point(10, 20);
        this.rbChangeLocation.Name = "rbChangeLocation";
        this.rbChangeLocation.TabIndex = 0;
        this.rbChangeLocation.TabStop = true;
        this.rbChangeLocation.Text = "Kartenausschnitt beibehalten, Objektgröße ändern";
        // 
        // rbChangeViewport
        // 
        this.rbChangeViewport.AutoSize = true;
        this.rbChangeViewport.Location = new System.Drawing.Point(10, 42);
        this.rbChangeViewport.Name = "rbChangeViewport";
        this.rbChangeViewport.TabIndex = 1;
        this.rbChangeViewport.Text = "Objektgröße beibehalten, Kartenausschnitt ändern";
        // 
        // PageEditMaszstab
        // 
        this.Controls.Add(this.lblMaszstab);
        this.Controls.Add(this.numMaszstab);
        this.Controls.Add(this.grpMode);
        this.Name = "PageEditMaszstab";
        this.Size = new System.Drawing.Size(400, 124);
        ((System.ComponentModel.ISupportInitialize)(this.numMaszstab)).EndInit();
        this.grpMode.ResumeLayout(false);
        this.grpMode.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
      }
    }
  }
}
