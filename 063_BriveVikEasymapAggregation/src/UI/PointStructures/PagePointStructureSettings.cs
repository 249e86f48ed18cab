/*
 * Wizard page where the user sets the caption, plural and singular names of a point structure,
 * with autocompletion and error icons on the name boxes. OnEnterPage loads the three names from
 * Properties and OnExitPage writes them back. In between, TextChanged handlers chain from caption
 * to plural to singular, each deriving the next name through DistrictNaming. Two flags record
 * which boxes the user typed into directly, so that a name entered by hand is not overwritten by a
 * later derivation.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	internal class PagePointStructureSettings : PagePointStructure
	{
    private System.ComponentModel.IContainer components;

		private Label labelCaption;
		private TextBox textBoxCaption;
		private Label labelSingular;
		private TextBox textBoxSingular;
		private Label labelPlural;
		private TextBox textBoxPlural;
		private Button btnEditSingPlur;
    private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
		/// <summary>
		/// True after the plural text changed by a direct edit; while true, caption edits no longer
		/// overwrite the plural.
		/// </summary>
		private bool m_bPluralManuell;
		/// <summary>
		/// True after the singular text changed by a direct edit; while true, plural edits no
		/// longer overwrite the singular.
		/// </summary>
		private bool m_bSingularManuell;

    public PagePointStructureSettings() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
      // The font scaling below assumes the designer default scale mode, so a changed mode trips
      // this assert.
      TraceHelper.Assert(this.AutoScaleMode == DefaultAutoScaleMode);
      this.ApplyAutoScaleModeFont(typeof(PagePointStructureSettings));
		}

    private void PagePointStructureSettings_Load(object sender, EventArgs e)
    {
      DistrictNaming.Instance.SetPlutAutoCompleteSource(textBoxCaption);
      DistrictNaming.Instance.SetPlutAutoCompleteSource(textBoxPlural);
      DistrictNaming.Instance.SetSingAutoCompleteSource(textBoxSingular);
      // The icon is rendered at the button's current client size, so it is fetched on Load, after
      // layout, not in the constructor.
      btnEditSingPlur.Image =
        XamlImageCache.Instance.GetBitmap("Properties",
        BriveVik.Common.Resources.Properties,
        btnEditSingPlur.ClientSize.FromGDI()).ToGDI();
    }

    protected override void OnEnterPage()
    {
      base.OnEnterPage();
      if (Document == null || Properties == null) throw new InvalidOperationException();

      // Each assignment that changes a box's text runs its TextChanged handler, which sets that
      // box's manual flag. Setting the singular first therefore stops the plural handler from
      // replacing it, and setting the plural stops the caption handler.
      this.textBoxSingular.Text = this.Properties.SingularEntityName;
      this.textBoxPlural.Text = this.Properties.PluralEntityName;
      // The caption starts out equal to the plural name, unless one was entered before.
      this.textBoxCaption.Text = this.Properties.Caption ?? this.Properties.PluralEntityName;

      // The flags are cleared only after all three assignments, so the user's next edits still
      // flow from caption to plural to singular.
      m_bPluralManuell = false;
			m_bSingularManuell = false;

			// This page never lets the wizard finish on its own.
			CanFinish = false;
    }

    protected override void OnExitPage()
    {
      base.OnExitPage();
      if (Document == null || Properties == null) throw new InvalidOperationException();

      this.Properties.SingularEntityName = this.textBoxSingular.Text;
      this.Properties.PluralEntityName = this.textBoxPlural.Text;
      this.Properties.Caption = this.textBoxCaption.Text;
    }
    
		private void btnEditSingPlur_Click(object sender, EventArgs e)
    {
      TextboxOrLabelSwitch.SwitchToTextbox(textBoxSingular);
			TextboxOrLabelSwitch.SwitchToTextbox(textBoxPlural);
    }

    private void textBoxCaption_TextChanged(object sender, EventArgs e)
    {
      if (m_bPluralManuell) return;
      // Setting the plural runs textBoxPlural_TextChanged, which sets m_bPluralManuell; resetting
      // it afterwards keeps only direct user edits marked as manual.
      textBoxPlural.Text = DistrictNaming.Instance.GetKernel(textBoxCaption.Text);
      if (DistrictNaming.Instance.LooksLikePlural(textBoxPlural.Text))
        errorProvider1.SetError(textBoxPlural, null);
      else
        errorProvider1.SetError(textBoxPlural, StructureCaptionService_Resources.CaptionError);
      m_bPluralManuell = false;
    }

    private void textBoxSingular_TextChanged(object sender, EventArgs e)
    {
      m_bSingularManuell = true;
    }

    private void textBoxPlural_TextChanged(object sender, EventArgs e)
    {
      m_bPluralManuell = true;
      if (m_bSingularManuell) return;
      // A null result means no singular could be derived. The plural text is then used unchanged,
      // and the error is shown only while the singular box is read-only, where the user cannot
      // correct it.
      string sSuggestion = DistrictNaming.Instance.GetSingular(textBoxPlural.Text);
      if (sSuggestion == null) 
      {
        sSuggestion = textBoxPlural.Text;
        if (textBoxSingular.ReadOnly)
          errorProvider1.SetError(textBoxSingular, string.Format(
            StructureCaptionService_Resources.CaptionError2, textBoxPlural.Text));
      }
      else
        errorProvider1.SetError(textBoxSingular, null);
      textBoxSingular.Text = sSuggestion;
      // Undoes the flag that textBoxSingular_TextChanged set during the assignment above.
      m_bSingularManuell = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources =
        new System.ComponentModel.ComponentResourceManager(typeof(PagePointStructureSettings));
      this.labelCaption = new System.Windows.Forms.Label();
      this.textBoxCaption = new System.Windows.Forms.TextBox();
      this.labelSingular = new System.Windows.Forms.Label();
      this.textBoxSingular = new System.Windows.Forms.TextBox();
      this.labelPlural = new System.Windows.Forms.Label();
      this.textBoxPlural = new System.Windows.Forms.TextBox();
      this.btnEditSingPlur = new System.Windows.Forms.Button();
      this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
      this.SuspendLayout();
      // 
      // labelCaption
      // 
      resources.ApplyResources(this.labelCaption, "labelCaption");
      this.errorProvider1.SetError(this.labelCaption, resources.GetString("labelCaption.Error"));
      this.errorProvider1.SetIconAlignment(this.labelCaption, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelCaption.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.labelCaption, ((int)(resources.GetObject("labelCaption.IconPadding"))));
      this.labelCaption.Name = "labelCaption";
      // 
      // textBoxCaption
      // 
      resources.ApplyResources(this.textBoxCaption, "textBoxCaption");
      this.errorProvider1.SetError(this.textBoxCaption, resources.GetString("textBoxCaption.Error"));
      this.errorProvider1.SetIconAlignment(this.textBoxCaption, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxCaption.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.textBoxCaption, ((int)(resources.GetObject("textBoxCaption.IconPadding"))));
      this.textBoxCaption.Name = "textBoxCaption";
      this.textBoxCaption.TextChanged += new System.EventHandler(this.textBoxCaption_TextChanged);
      // 
      // labelSingular
      // 
      resources.ApplyResources(this.labelSingular, "labelSingular");
      this.errorProvider1.SetError(this.labelSingular, resources.GetString("labelSingular.Error"));
      this.errorProvider1.SetIconAlignment(this.labelSingular, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelSingular.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.labelSingular, ((int)(resources.GetObject("labelSingular.IconPadding"))));
      this.labelSingular.Name = "labelSingular";
      // 
      // textBoxSingular
      // 
      resources.ApplyResources(this.textBoxSingular, "textBoxSingular");
      this.errorProvider1.SetError(this.textBoxSingular, resources.GetString("textBoxSingular.Error"));
      this.errorProvider1.SetIconAlignment(this.textBoxSingular, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxSingular.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.textBoxSingular, ((int)(resources.GetObject("textBoxSingular.IconPadding"))));
      this.textBoxSingular.Name = "textBoxSingular";
      this.textBoxSingular.TextChanged += new System.EventHandler(this.textBoxSingular_TextChanged);
      // 
      // labelPlural
      // 
      resources.ApplyResources(this.labelPlural, "labelPlural");
      this.errorProvider1.SetError(this.labelPlural, resources.GetString("labelPlural.Error"));
      this.errorProvider1.SetIconAlignment(this.labelPlural, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelPlural.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.labelPlural, ((int)(resources.GetObject("labelPlural.IconPadding"))));
      this.labelPlural.Name = "labelPlural";
      // 
      // textBoxPlural
      // 
      resources.ApplyResources(this.textBoxPlural, "textBoxPlural");
      this.errorProvider1.SetError(this.textBoxPlural, resources.GetString("textBoxPlural.Error"));
      this.errorProvider1.SetIconAlignment(this.textBoxPlural, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxPlural.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.textBoxPlural, ((int)(resources.GetObject("textBoxPlural.IconPadding"))));
      this.textBoxPlural.Name = "textBoxPlural";
      this.textBoxPlural.TextChanged += new System.EventHandler(this.textBoxPlural_TextChanged);
      // 
      // btnEditSingPlur
      // 
      resources.ApplyResources(this.btnEditSingPlur, "btnEditSingPlur");
      this.errorProvider1.SetError(this.btnEditSingPlur, resources.GetString("btnEditSingPlur.Error"));
      this.errorProvider1.SetIconAlignment(this.btnEditSingPlur, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("btnEditSingPlur.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this.btnEditSingPlur, ((int)(resources.GetObject("btnEditSingPlur.IconPadding"))));
      this.btnEditSingPlur.Name = "btnEditSingPlur";
      this.btnEditSingPlur.UseVisualStyleBackColor = true;
      this.btnEditSingPlur.Click += new System.EventHandler(this.btnEditSingPlur_Click);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      resources.ApplyResources(this.errorProvider1, "errorProvider1");
      // 
      // PagePointStructureSettings
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.btnEditSingPlur);
      this.Controls.Add(this.textBoxPlural);
      this.Controls.Add(this.labelPlural);
      this.Controls.Add(this.textBoxSingular);
      this.Controls.Add(this.labelSingular);
      this.Controls.Add(this.textBoxCaption);
      this.Controls.Add(this.labelCaption);
      this.errorProvider1.SetError(this, resources.GetString("$this.Error"));
      this.errorProvider1.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
      this.errorProvider1.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
      this.LtHelpProviderEntry = "PagePointStructureSettings";
      this.Name = "PagePointStructureSettings";
      this.Load += new System.EventHandler(this.PagePointStructureSettings_Load);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

		}
    #endregion


	}
}
