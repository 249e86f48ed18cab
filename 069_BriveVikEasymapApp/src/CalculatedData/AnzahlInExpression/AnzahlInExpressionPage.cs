/*
 * Provides the wizard page on which AnzahlInExpression.Edit configures the count function. The
 * page offers a symbol analysis layer tree combo, a count-visible-only checkbox, a caption text
 * box and a table binding selector. Each public property reads and writes its control directly, so
 * the page keeps no state of its own. Edit fills these properties before showing the wizard and
 * reads them back after OK.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows.Forms;
using BriveVik.Easymap.App.Kopplung.UI;
using ILTComponent = BriveVik.Common.ComponentModel.ILTComponent;

namespace BriveVik.Easymap.App.CalculatedData.AnzahlInExpression
{
	[LTHelp("AnzahlElementInSpalte")]
	public class AnzahlInExpressionPage : WizardPage
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panelQuelle;
		private System.Windows.Forms.Panel panelErgebnis;
		private System.Windows.Forms.Label labelBezeichnung;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRuleErgebnis;
		private System.Windows.Forms.TextBox txtCaption;
		private System.Windows.Forms.GroupBox panelPlatzhalterGeocoderPage;
		private System.Windows.Forms.Label labelGebietsebene;
		private BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree cmbSymbolanalyse;
		private BriveVik.Common.Controls.Boxes.HorizontalRule horizontalRule1;
		private BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector tableKopplungSelector1;
		private System.Windows.Forms.CheckBox checkBoxCountVisibleOnly;

		/// <summary>
		/// InitializeComponent must run first because every following line uses controls it
		/// creates. The combo's descriptor skips one category level, the binding selector shows
		/// tables read-only, and font-based auto scaling is applied last.
		/// </summary>
		public AnzahlInExpressionPage()
		{
			InitializeComponent();
			TraceHelper.Assert(this.AutoScaleMode == this.DefaultAutoScaleMode);
			this.cmbSymbolanalyse.Descriptor = WindowlessComponentTypeDescriptor.Default.SkipCategories(1);
			this.tableKopplungSelector1.EditTableMode = EditTableModes.ShowReadOnly;
			ApplyAutoScaleModeFont(typeof(AnzahlInExpressionPage));
		}

		protected override AutoScaleMode DefaultAutoScaleMode
		{
			get
			{
				return AutoScaleMode.Inherit;
			}
		}


		/// <summary>
		/// Enabling or disabling affects the text box and its label together, while the getter
		/// reads only the text box.
		/// </summary>
		public bool EnableEditCaption
		{
			get
			{
				return txtCaption.Enabled;
			}
			set
			{
				txtCaption.Enabled = value;
				labelBezeichnung.Enabled = value;
			}
		}

		public string ColumnCaption
		{
			get
			{
				return txtCaption.Text;
			}
			set
			{
				txtCaption.Text = value;
			}
		}

		/// <summary>
		/// The getter casts the combo's DataSource back, so only sequences of SymbolAnalysisLayer
		/// should be assigned here.
		/// </summary>
		public IEnumerable<SymbolAnalysisLayer> AvailableSymbolAnalysisLayers
		{
			get
			{
				return (IEnumerable<SymbolAnalysisLayer>)this.cmbSymbolanalyse.DataSource;
			}
			set
			{
				this.cmbSymbolanalyse.DataSource = value;
			}
		}
		/// <summary>
		/// Returns null when nothing is selected or the selection is not a SymbolAnalysisLayer.
		/// </summary>
		public SymbolAnalysisLayer SymbolAnalysisLayer
		{
			get
			{
				return this.cmbSymbolanalyse.SelectedItem as SymbolAnalysisLayer;
			}
			set
			{
				this.cmbSymbolanalyse.SelectedItem = value;
			}
		}

		public bool CountVisiblesOnly
		{
			get
			{
				return this.checkBoxCountVisibleOnly.Checked;
			}
			set
			{
				this.checkBoxCountVisibleOnly.Checked = value;
			}
		}


		#region Kopplung

		/// <summary>
		/// This property and the binding properties below forward to the table binding selector;
		/// Edit assigns the controller before the data source and the binding.
		/// </summary>
		public IEMEditingController AnalysisEditingController
		{
			get
			{
				return this.tableKopplungSelector1.EditController;
			}
			set
			{
				this.tableKopplungSelector1.EditController = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ILTComponent DataSource
		{
			get
			{
				return this.tableKopplungSelector1.DataSource;
			}

			set
			{
				this.tableKopplungSelector1.DataSource = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IStructuralKopplungDefinition KopplungDefinition
		{
			get
			{
				return this.tableKopplungSelector1.KopplungDefinition;
			}
			set
			{
				this.tableKopplungSelector1.KopplungDefinition = value;
			}
		}

		/// <summary>
		/// Opens the selector's binding choice with browse mode turned off, which Edit uses for new
		/// expressions.
		/// </summary>
		public void SelectKopplung()
		{
			tableKopplungSelector1.SelectKopplung(browseMode: false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null) this.components.Dispose();
			}

			base.Dispose(disposing);

		}
		#endregion

		/// <summary>
		/// Texts, positions and sizes come from the page's resource file through ApplyResources.
		/// Layout is suspended while the controls are nested: the binding selector sits inside the
		/// group box, which sits in the source panel next to the combo and checkbox.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnzahlInExpressionPage));
			this.panelQuelle = new System.Windows.Forms.Panel();
			this.checkBoxCountVisibleOnly = new System.Windows.Forms.CheckBox();
			this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.labelGebietsebene = new System.Windows.Forms.Label();
			this.cmbSymbolanalyse = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxTree();
			this.panelPlatzhalterGeocoderPage = new System.Windows.Forms.GroupBox();
			this.tableKopplungSelector1 = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector();
			this.panelErgebnis = new System.Windows.Forms.Panel();
			this.labelBezeichnung = new System.Windows.Forms.Label();
			this.horizontalRuleErgebnis = new BriveVik.Common.Controls.Boxes.HorizontalRule();
			this.txtCaption = new System.Windows.Forms.TextBox();
			this.panelQuelle.SuspendLayout();
			this.panelPlatzhalterGeocoderPage.SuspendLayout();
			this.panelErgebnis.SuspendLayout();
			this.SuspendLayout();

			resources.ApplyResources(this.panelQuelle, "panelQuelle");
			this.panelQuelle.Controls.Add(this.checkBoxCountVisibleOnly);
			this.panelQuelle.Controls.Add(this.horizontalRule1);
			this.panelQuelle.Controls.Add(this.labelGebietsebene);
			this.panelQuelle.Controls.Add(this.cmbSymbolanalyse);
			this.panelQuelle.Controls.Add(this.panelPlatzhalterGeocoderPage);
			this.panelQuelle.Name = "panelQuelle";

			resources.ApplyResources(this.checkBoxCountVisibleOnly, "checkBoxCountVisibleOnly");
			this.checkBoxCountVisibleOnly.Name = "checkBoxCountVisibleOnly";
			this.checkBoxCountVisibleOnly.UseVisualStyleBackColor = true;

			resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
			this.horizontalRule1.Name = "horizontalRule1";

			resources.ApplyResources(this.labelGebietsebene, "labelGebietsebene");
			this.labelGebietsebene.Name = "labelGebietsebene";

			resources.ApplyResources(this.cmbSymbolanalyse, "cmbSymbolanalyse");
			this.cmbSymbolanalyse.AutosizeDropDownWidth = false;
			this.cmbSymbolanalyse.DefaultDropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.Right;
			this.cmbSymbolanalyse.DropDownControl = null;
			this.cmbSymbolanalyse.Name = "cmbSymbolanalyse";

			resources.ApplyResources(this.panelPlatzhalterGeocoderPage, "panelPlatzhalterGeocoderPage");
			this.panelPlatzhalterGeocoderPage.Controls.Add(this.tableKopplungSelector1);
			this.panelPlatzhalterGeocoderPage.Name = "panelPlatzhalterGeocoderPage";
			this.panelPlatzhalterGeocoderPage.TabStop = false;

			resources.ApplyResources(this.tableKopplungSelector1, "tableKopplungSelector1");
			this.tableKopplungSelector1.Name = "tableKopplungSelector1";

			resources.ApplyResources(this.panelErgebnis, "panelErgebnis");
			this.panelErgebnis.Controls.Add(this.labelBezeichnung);
			this.panelErgebnis.Controls.Add(this.horizontalRuleErgebnis);
			this.panelErgebnis.Controls.Add(this.txtCaption);
			this.panelErgebnis.Name = "panelErgebnis";

			resources.ApplyResources(this.labelBezeichnung, "labelBezeichnung");
			this.labelBezeichnung.Name = "labelBezeichnung";

			resources.ApplyResources(this.horizontalRuleErgebnis, "horizontalRuleErgebnis");
			this.horizontalRuleErgebnis.Name = "horizontalRuleErgebnis";

			resources.ApplyResources(this.txtCaption, "txtCaption");
			this.txtCaption.Name = "txtCaption";

			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panelErgebnis);
			this.Controls.Add(this.panelQuelle);
			this.Name = "AnzahlInExpressionPage";
			this.panelQuelle.ResumeLayout(false);
			this.panelQuelle.PerformLayout();
			this.panelPlatzhalterGeocoderPage.ResumeLayout(false);
			this.panelErgebnis.ResumeLayout(false);
			this.panelErgebnis.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
