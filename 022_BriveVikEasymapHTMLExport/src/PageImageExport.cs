/*
 * Runs one page of the HTML export wizard. On it the user picks what to export (the sheet's
 * drawing area, a print area or a report of the active page), the image height and an ordered list
 * of layer definitions, and the choices go onto the shared HTMLExport and its Design.
 * PageActivating refills the combos and the layer list, then embeds the design's own settings
 * page. Nearly every control change calls ValidatePage, which raises ValidatingPage; that handler
 * recomputes CanNext/CanFinish and button states and copies height, target name and background
 * flag into the design. The handlers use the export and document given to the two-argument
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using AnalysisLayers = BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Providers;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.Easymap.HTMLExport.Properties;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Reporting.WindowlessComponents;
using BriveVik.Common.Registry;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.HTMLExport
{
	public class PageImageExport : WizardPage
	{
		/// <summary>
		/// Owns the tooltip component so that Dispose releases it.
		/// </summary>
		System.ComponentModel.IContainer components = null;
		private GroupBox groupBox1;
		private NumericUpDown pixelHeight;
		private Label label1;
		private GroupBox groupBox2;
		private RadioButton radioGesamtesBlatt;
		private TypeDescriptionComboBoxFlat cmbDruckbereiche;
		private RadioButton radioDruckbereich;
		private GroupBox groupBox3;
		private XamlImageButton btnRemove;
		private XamlImageButton btnAdd;
		private XamlImageButton btnMoveDown;
		private XamlImageButton btnMoveUp;
		private ToolTip toolTip1;
		private XamlImageButton btnProperties;
		private ListBox lstLayers;
		/// <summary>
		/// Shared state: every handler reads or writes Target, ImageHeight, flags and Design on
		/// this object.
		/// </summary>
		private HTMLExport m_HtmlExport = null;
		private EMDocument m_doc = null;
		private GroupBox grpSettings;
		private CheckBox chkShowErgebnis;
		private CheckBox chkExportPaper;
		/// <summary>
		/// The design-supplied page hosted in grpSettings; validation also asks it for CanNext,
		/// CanFinish and Finish.
		/// </summary>
		private WizardPage m_SettingsControl;
		private Button btnSave;
		/// <summary>
		/// Set only while the add or properties dialog runs; page1_NextPressed stores the chosen
		/// layer into it.
		/// </summary>
		private LayerDefinition m_CurrentLayerDefinition = null;
		private TypeDescriptionComboBoxFlat cmbReports;
		private RadioButton radioReport;
		private CheckBox chkOptimierteAnzeige;

		public PageImageExport()
		{
			InitializeComponent();

			// Must follow InitializeComponent because it changes limits on the already created
			// pixelHeight control.
			SetMinMaxPixelHeight();
		}
		public PageImageExport(HTMLExport export, EMDocument doc)
			: this()
		{
			m_HtmlExport = export;
			m_doc = doc;
		}

		public EMDocument Document
		{
			get { return m_doc; }
		}

		public HTMLExport HTMLExport { get { return m_HtmlExport; } }

		/// <summary>
		/// Goes through the NumericUpDown, so setting it raises ValueChanged and thus updates the
		/// export too; NumericUpDown throws for values outside Minimum..Maximum.
		/// </summary>
		public int ImageHeight
		{
			get { return (int)pixelHeight.Value; }
			set { pixelHeight.Value = (decimal)value; }
		}

		/// <summary>
		/// Lists the print areas of the active page, preselecting the export's current target when
		/// it is one of them, else the first; an empty list disables both the radio button and the
		/// combo.
		/// </summary>
		private void FillDruckbereichCombo()
		{
			List<EMDruckbereich> druckbereiche = LTComponentHelper.FindByType<EMDruckbereich>(m_doc.Form.ActivePage, false);
			cmbDruckbereiche.DataSource = druckbereiche;
			radioDruckbereich.Enabled = druckbereiche.Count > 0;
			cmbDruckbereiche.Enabled = radioDruckbereich.Enabled;

			EMDruckbereich defaultDrukcbereich = m_HtmlExport.Target as EMDruckbereich;
			if (defaultDrukcbereich != null && druckbereiche.Contains(defaultDrukcbereich))
			{
				cmbDruckbereiche.SelectedItem = defaultDrukcbereich;
			}
			else if (druckbereiche.Count > 0)
			{
				cmbDruckbereiche.SelectedItem = druckbereiche[0];
			}
		}

		/// <summary>
		/// Same pattern as the print area combo, for report components on the active page.
		/// </summary>
		private void FillReportsCombo()
		{
			List<EMReportWindowlessComponent> reports = LTComponentHelper.FindByType<EMReportWindowlessComponent>(m_doc.Form.ActivePage, false);
			cmbReports.DataSource = reports;
			radioReport.Enabled = reports.Count > 0;
			cmbReports.Enabled = radioReport.Enabled;

			EMReportWindowlessComponent defaultItem = m_HtmlExport.Target as EMReportWindowlessComponent;
			if (defaultItem != null && reports.Contains(defaultItem))
			{
				cmbReports.SelectedItem = defaultItem;
			}
			else if (reports.Count > 0)
			{
				cmbReports.SelectedItem = reports[0];
			}
		}
		/// <summary>
		/// Binds to an array snapshot, so each change to LayerDefinitions needs this call again,
		/// and rebinding resets the selection.
		/// </summary>
		private void FillLayerList()
		{
			lstLayers.DisplayMember = "Caption";
			lstLayers.DataSource = m_HtmlExport.Design.LayerDefinitions.ToArray();
		}

		/// <summary>
		/// The combos are filled first so that the SelectedItem assignments below can find the
		/// target in their data sources.
		/// </summary>
		private void PageImageExport_PageActivating(object sender, EventArgs e)
		{
			FillDruckbereichCombo();
			FillReportsCombo();

			pixelHeight.Value = m_HtmlExport.ImageHeight;
			chkShowErgebnis.Checked = m_HtmlExport.ShowErgebnis;

			// With no target yet, the export defaults to the drawing area; the cast requires the
			// active page's map container to be a PaperBasedContainerCtrl.
			if (m_HtmlExport.Target == null)
			{
				m_HtmlExport.Target = ((PaperBasedContainerCtrl)m_doc.Form.ActivePage.MapContainer).Zeichenflaeche;
			}
			else
			{
				if (m_HtmlExport.Target == ((PaperBasedContainerCtrl)m_doc.Form.ActivePage.MapContainer).Zeichenflaeche)
				{
					radioGesamtesBlatt.Checked = true;
				}
				if (m_HtmlExport.Target is EMDruckbereich)
				{
					cmbDruckbereiche.SelectedItem = m_HtmlExport.Target;
					radioDruckbereich.Checked = true;
				}
				if (m_HtmlExport.Target is EMReportWindowlessComponent)
				{
					cmbReports.SelectedItem = m_HtmlExport.Target;
					radioReport.Checked = true;
				}
			}

			// Clearing first keeps repeated activations from stacking copies of the settings page.
			grpSettings.Controls.Clear();
			WizardPage settingsControl = m_HtmlExport.Design.SettingsControl;
			if (settingsControl != null)
			{
				grpSettings.SuspendLayout();
				settingsControl.SuspendLayout();

				grpSettings.Controls.Add(settingsControl);
				// Grows the group to the settings page's size plus margin before docking, so the
				// page is shown at full size.
				grpSettings.Size = grpSettings.Margin.Size + settingsControl.Size;
				settingsControl.Dock = DockStyle.Fill;

				settingsControl.ResumeLayout();
				grpSettings.ResumeLayout();

				settingsControl.Activate();

				m_SettingsControl = settingsControl;
			}

			FillLayerList();

			chkExportPaper.Checked = m_HtmlExport.ExportPaper;

			// Runs last so button states and CanNext reflect all values loaded above.
			ValidatePage(false);
		}

		/// <summary>
		/// CheckedChanged fires for both checking and unchecking; only the checked case changes
		/// Target, but validation runs either way.
		/// </summary>
		private void radioGesamtesBlatt_CheckedChanged(object sender, EventArgs e)
		{
			if (radioGesamtesBlatt.Checked)
			{
				radioDruckbereich.Checked = false;
				m_HtmlExport.Target = ((PaperBasedContainerCtrl)m_doc.Form.ActivePage.MapContainer).Zeichenflaeche;
			}
			ValidatePage(false);
		}

		private void radioDruckbereich_CheckedChanged(object sender, EventArgs e)
		{
			if (radioDruckbereich.Checked)
			{
				radioGesamtesBlatt.Checked = false;
				if (cmbDruckbereiche.SelectedItem == null)
				{
					// FirstOrDefault yields null for an empty list, leaving Target null, which
					// validation then treats as blocking Next.
					cmbDruckbereiche.SelectedItem = cmbDruckbereiche.DataSource.Cast<object>().FirstOrDefault();
				}
				m_HtmlExport.Target = cmbDruckbereiche.SelectedItem as WindowlessComponent;
			}

			ValidatePage(false);
		}

		/// <summary>
		/// Wired to SelectedItemChanged. Checking the radio first runs its handler, which also sets
		/// Target from the combo.
		/// </summary>
		private void cmbDruckbereiche_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!radioDruckbereich.Checked)
			{
				radioDruckbereich.Checked = true;
			}
			if (cmbDruckbereiche.SelectedItem != null && cmbDruckbereiche.SelectedItem is EMDruckbereich)
			{
				m_HtmlExport.Target = (EMDruckbereich)cmbDruckbereiche.SelectedItem;
			}
		}

		private void radioReport_CheckedChanged(object sender, EventArgs e)
		{
			if (radioReport.Checked)
			{
				radioGesamtesBlatt.Checked = false;
				radioDruckbereich.Checked = false;
				if (cmbReports.SelectedItem == null)
				{
					cmbReports.SelectedItem = cmbReports.DataSource.Cast<object>().FirstOrDefault();
				}
				m_HtmlExport.Target = cmbReports.SelectedItem as WindowlessComponent;
			}

			ValidatePage(false);
		}

		private void cmbReports_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (!radioReport.Checked)
			{
				radioReport.Checked = true;
			}
			if (cmbReports.SelectedItem != null && cmbReports.SelectedItem is EMReportWindowlessComponent)
			{
				m_HtmlExport.Target = (EMReportWindowlessComponent)cmbReports.SelectedItem;
			}
			ValidatePage(false);
		}

		/// <summary>
		/// Copies the checkbox values into the export; Next and Finish call it directly as well.
		/// </summary>
		private void PageImageExport_PageDeactivating(object sender, EventArgs e)
		{
			m_HtmlExport.ShowErgebnis = chkShowErgebnis.Checked;
			m_HtmlExport.ExportPaper = chkExportPaper.Checked;
		}
		/// <summary>
		/// Cancelling keeps the wizard on this page; the checkbox values are copied even then.
		/// </summary>
		private void PageImageExport_NextPressed(object sender, CancelEventArgs e)
		{
			if (!ValidatePage(false))
			{
				e.Cancel = true;
			}
			PageImageExport_PageDeactivating(sender, e);
		}

		private void PageImageExport_FinishPressed(object sender, CancelEventArgs e)
		{
			if (!ValidatePage(false))
			{
				e.Cancel = true;
			}
			PageImageExport_PageDeactivating(sender, e);
		}

		private void pixelHeight_ValueChanged(object sender, EventArgs e)
		{
			m_HtmlExport.ImageHeight = Convert.ToInt32(pixelHeight.Value);

			ValidatePage(false);
		}

		/// <summary>
		/// Next is blocked when there is no target, no layer definitions, or when the settings page
		/// allows neither Finish nor Next or its Finish returns false, so Finish on that page runs
		/// on every validation.
		/// </summary>
		private void PageImageExport_ValidatingPage(object sender, CancelEventArgs e)
		{
			CanNext = true;
			if (m_HtmlExport.Target == null)
			{
				CanNext = false;
			}

			bool hasLayers = true;

			if (m_HtmlExport.Design.LayerDefinitions.Count <= 0)
			{
				hasLayers = false;
				CanNext = false;
			}

			btnProperties.Enabled = hasLayers;
			// Up needs a selected index above 0 and Down one below Count - 1; with 3 items and
			// index 2 selected, only Down is disabled.
			btnMoveUp.Enabled = hasLayers && lstLayers.SelectedIndices.Count > 0 && lstLayers.SelectedIndices[0] > 0;
			btnMoveDown.Enabled = hasLayers && lstLayers.SelectedIndices.Count > 0 && lstLayers.SelectedIndices[0] < lstLayers.Items.Count - 1;
			btnRemove.Enabled = hasLayers && lstLayers.SelectedIndices.Count > 0;

			if (m_SettingsControl != null)
			{
				if (!m_SettingsControl.CanFinish && !m_SettingsControl.CanNext)
				{
					CanNext = false;
				}
				else if (!m_SettingsControl.Finish())
				{
					CanNext = false;
				}
			}

			// These design values are written even when the page is invalid.
			m_HtmlExport.Design.ImageHeight = ImageHeight;
			m_HtmlExport.Design.TargetName = m_HtmlExport.Target == null ? null : m_HtmlExport.Target.Name;
			m_HtmlExport.Design.ExportSheetBackground = chkExportPaper.Checked;

			CanFinish = CanNext;
		}

		/// <summary>
		/// Opens a nested wizard: page1 picks a component under the export's Root, filtered by
		/// CanInsertObject, and the design adds pages for a fresh layer definition. Only OK inserts
		/// it, at index 0, the top of the list.
		/// </summary>
		private void btnAdd_Click(object sender, EventArgs e)
		{
			WizardDialog wd = new WizardDialog();
			wd.AutoFillCaption = true;
			wd.ApplyPageImage = false;
			wd.CaptionXamlImageDefinition = Resources.webseitenexport;
			SelectTypedNodeObjectPage page1 = new SelectTypedNodeObjectPage(typeof (WindowlessComponent),
			                                                                new LTComponentObjectNavigator(m_HtmlExport.Root));
			page1.ReturnCompoundLayerForHiddenContent = false;
			page1.Caption = Resources.SensitiveEbeneBestimmenCaption;
			page1.Description = Resources.SensitiveEbeneBestimmenDescription;
			page1.SelectedTypedILTComponentControl.CanInsertObject += new CancelEventHandler(SelectedTypedILTComponentControl_CanInsertObject);
			page1.Fill();
			page1.ValidatingPage += new CancelEventHandler(page1_ValidatingPage);
			page1.NextPressed += new CancelEventHandler(page1_NextPressed);
			page1.FinishPressed += new CancelEventHandler(page1_FinishPressed);
			wd.Pages.Add(page1);

			m_CurrentLayerDefinition = m_HtmlExport.Design.CreateLayerDefinition();
			WizardPage[] defPages = m_HtmlExport.Design.GetLayerDefinitionPages(m_CurrentLayerDefinition);
			if (defPages != null)
			{
				foreach (WizardPage page in defPages)
				{
					wd.Pages.Add(page);
				}
			}

			if (wd.ShowDialog(this) == DialogResult.OK)
			{
				m_HtmlExport.Design.LayerDefinitions.Insert(0, m_CurrentLayerDefinition);
			}
			m_CurrentLayerDefinition = null;

			FillLayerList();
			ValidatePage(false);
		}

		/// <summary>
		/// When page1 is the last page, Finish behaves like Next; otherwise Finish is cancelled and
		/// the wizard moves on, so the design's pages are still visited.
		/// </summary>
		private void page1_FinishPressed(object sender, CancelEventArgs e)
		{
			WizardPage page = (WizardPage)sender;
			if ((page.ParentWizard.Pages.IndexOf(page) == page.ParentWizard.Pages.Count - 1))
			{
				page1_NextPressed(sender, e);
			}
			else
			{
				e.Cancel = true;
				page.ParentWizard.GoNext();
			}
		}

		private void page1_NextPressed(object sender, CancelEventArgs e)
		{
			// A handler that already cancelled wins, so the layer is not stored.
			if (e.Cancel) return;

			m_HtmlExport.ExportPaper = chkExportPaper.Checked;

			SelectTypedNodeObjectPage page = (SelectTypedNodeObjectPage)sender;
			m_CurrentLayerDefinition.Layer = (WindowlessComponent)page.SelectedObject;
		}

		private void page1_ValidatingPage(object sender, CancelEventArgs e)
		{
			WizardPage page = (WizardPage)sender;

			// Finish is offered only on the wizard's last page.
			page.CanFinish = page.ParentWizard.Pages.IndexOf(page) == page.ParentWizard.Pages.Count - 1;
		}

		/// <summary>
		/// The sender is the candidate object. Hidden or deleted components are rejected.
		/// Geographic layers pass only with an area, area text, border or point logical layer, and
		/// because &amp;&amp; binds tighter than ||, a dead border layer is always rejected. Symbol
		/// and graph analysis layers pass; anything else is cancelled.
		/// </summary>
		private void SelectedTypedILTComponentControl_CanInsertObject(object sender, CancelEventArgs e)
		{
			if (sender is WindowlessComponent)
			{
				if (!((WindowlessComponent)sender).Visible || ((WindowlessComponent)sender).Deleted)
				{
					e.Cancel = true;
					return;
				}
			}
			if (sender is GeographicLayer)
			{
				GeographicLayer layer = (GeographicLayer)sender;

				if (!(layer.LogicalLayer is ILogicalAreaLayer) &&
					!(layer.LogicalLayer is ILogicalAreatextLayer) &&
					!(layer.LogicalLayer is ILogicalBorderLayer) &&
					!(layer.LogicalLayer is ILogicalPointLayer) ||
					layer.LogicalLayer is ILogicalDeadBorderLayer)
				{
					e.Cancel = true;
				}

				return;
			}
			if (sender is AnalysisLayers.SymbolAnalysisLayer)
			{
				AnalysisLayers.SymbolAnalysisLayer layer = (AnalysisLayers.SymbolAnalysisLayer)sender;
				return;
			}
			if (sender is AnalysisLayers.GraphAnalysisLayer)
			{
				return;
			}
			e.Cancel = true;
		}

		/// <summary>
		/// Edits the selected definition in place through the design's pages; the dialog result is
		/// not checked, and the list is refilled afterwards.
		/// </summary>
		private void btnProperties_Click(object sender, EventArgs e)
		{
			if (lstLayers.SelectedItem == null) return;

			WizardDialog wd = new WizardDialog();
			wd.AutoFillCaption = true;
			m_CurrentLayerDefinition = (LayerDefinition)lstLayers.SelectedItem;
			WizardPage[] defPages = m_HtmlExport.Design.GetLayerDefinitionPages(m_CurrentLayerDefinition);
			if (defPages == null || defPages.GetLength(0) == 0)
			{
				return;
			}

			foreach (WizardPage page in defPages)
			{
				wd.Pages.Add(page);
			}

			wd.ShowDialog(this);

			m_CurrentLayerDefinition = null;

			FillLayerList();
			ValidatePage(false);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			if (lstLayers.SelectedItem == null) return;

			LayerDefinition layerDefinition = (LayerDefinition)lstLayers.SelectedItem;
			m_HtmlExport.Design.LayerDefinitions.Remove(layerDefinition);

			FillLayerList();
			ValidatePage(false);
		}

		private void lstLayers_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValidatePage(false);
		}

		/// <summary>
		/// Remove then insert one lower: with index 2 selected, removal leaves it outside the list
		/// and insertion puts it at index 1.
		/// </summary>
		private void btnMoveUp_Click(object sender, EventArgs e)
		{
			if (lstLayers.SelectedIndices.Count <= 0 && lstLayers.SelectedIndices[0] <= 0) return;

			LayerDefinition layerDefinition = (LayerDefinition)lstLayers.SelectedItem;
			int oldIdx = lstLayers.SelectedIndices[0];
			m_HtmlExport.Design.LayerDefinitions.Remove(layerDefinition);
			m_HtmlExport.Design.LayerDefinitions.Insert(oldIdx - 1, layerDefinition);

			FillLayerList();

			// Reselects the moved definition, since rebinding in FillLayerList drops the
			// selection.
			lstLayers.SelectedItem = layerDefinition;

			ValidatePage(false);
		}

		private void btnMoveDown_Click(object sender, EventArgs e)
		{
			// Index 0 of three items: after removal two remain, and insertion at 1 places it
			// second.
			if (lstLayers.SelectedIndices.Count <= 0 && lstLayers.SelectedIndices[0] >= lstLayers.Items.Count - 1) return;

			LayerDefinition layerDefinition = (LayerDefinition)lstLayers.SelectedItem;
			int oldIdx = lstLayers.SelectedIndices[0];
			m_HtmlExport.Design.LayerDefinitions.Remove(layerDefinition);
			m_HtmlExport.Design.LayerDefinitions.Insert(oldIdx + 1, layerDefinition);

			FillLayerList();

			lstLayers.SelectedItem = layerDefinition;

			ValidatePage(false);
		}

		/// <summary>
		/// The caption defaults to the design's Title when Caption is empty. The dialog repeats
		/// until OK or Cancel. Another saved design with the same Name and a case-insensitively
		/// equal caption triggers a Yes/No prompt: Yes removes the old one, No sets Retry so the
		/// dialog reappears.
		/// </summary>
		private void btnSave_Click(object sender, EventArgs e)
		{
			ValidatePage(false);

			String caption = string.IsNullOrEmpty(m_HtmlExport.Design.Caption) ? m_HtmlExport.Design.Title : m_HtmlExport.Design.Caption;
			DialogResult dr = DialogResult.None;

			frmSaveDesign frm = new frmSaveDesign();
			frm.DesignCaption = caption;
			do
			{
				dr = frm.ShowDialog(this);
				if (dr == DialogResult.OK)
				{
					// Iterates over an array copy because a saved design may be removed inside the
					// loop.
					foreach (HTMLExportDesign savedDesign in m_HtmlExport.SavedDesigns.ToArray())
					{
						if (savedDesign != m_HtmlExport.Design && savedDesign.Name == m_HtmlExport.Design.Name &&
							savedDesign.Caption.ToLower() == frm.DesignCaption.ToLower())
						{
							DialogResult dr1 = MessageBox.Show(this, Resources.ErrorTemplateName, Application.ProductName,
															   MessageBoxButtons.YesNo,
															   MessageBoxIcon.Warning);
							if (dr1 == DialogResult.Yes)
							{
								m_HtmlExport.SavedDesigns.Remove(savedDesign);
								CanBack = false;
								dr = DialogResult.OK;
							}
							else if (dr1 == DialogResult.No)
							{
								dr = DialogResult.Retry;
							}
						}
					}
				}
			} while (dr != DialogResult.OK && dr != DialogResult.Cancel);
			if (dr == DialogResult.OK)
			{
				// Stores a clone carrying the entered caption; the current design itself stays in
				// use, and Back is disabled afterwards.
				HTMLExportDesign newDesign = (HTMLExportDesign)LTXmlReaderHelper.CloneSerializableObject(m_HtmlExport.Design);
				newDesign.Caption = frm.DesignCaption;
				m_HtmlExport.SavedDesigns.Add(newDesign);
				CanBack = false;
			}
		}

		/// <summary>
		/// Registry values may override the height limits; the designer limits of 50 and 5000 are
		/// passed as the third argument.
		/// </summary>
		private void SetMinMaxPixelHeight()
		{
			pixelHeight.Minimum = Registry.Default.ReadValue("HTMLExport", "MinimalImageHeight", (int)pixelHeight.Minimum);
			pixelHeight.Maximum = Registry.Default.ReadValue("HTMLExport", "MaximalImageHeight", (int)pixelHeight.Maximum);
		}

		protected override void Dispose(bool disposing)
		{
			// Releases the designer container, which holds the tooltip.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the combos are wired to SelectedItemChanged, the drawing-area radio and
		/// chkShowErgebnis start checked, and chkOptimierteAnzeige is hidden and never read by this
		/// class.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BriveVik.Easymap.HTMLExport.PageImageExport));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkOptimierteAnzeige = new System.Windows.Forms.CheckBox();
            this.chkExportPaper = new System.Windows.Forms.CheckBox();
            this.pixelHeight = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmbReports = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.radioReport = new System.Windows.Forms.RadioButton();
            this.cmbDruckbereiche = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBoxFlat();
            this.radioDruckbereich = new System.Windows.Forms.RadioButton();
            this.radioGesamtesBlatt = new System.Windows.Forms.RadioButton();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.chkShowErgebnis = new System.Windows.Forms.CheckBox();
            this.lstLayers = new System.Windows.Forms.ListBox();
            this.btnProperties = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.btnMoveDown = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.btnMoveUp = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.btnRemove = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.btnAdd = new BriveVik.Common.Controls.Buttons.XamlImageButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.grpSettings = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pixelHeight)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkOptimierteAnzeige);
            this.groupBox1.Controls.Add(this.chkExportPaper);
            this.groupBox1.Controls.Add(this.pixelHeight);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkOptimierteAnzeige
            // 
            resources.ApplyResources(this.chkOptimierteAnzeige, "chkOptimierteAnzeige");
            this.chkOptimierteAnzeige.Name = "chkOptimierteAnzeige";
            this.chkOptimierteAnzeige.Visible = false;
            this.chkOptimierteAnzeige.UseVisualStyleBackColor = true;
            // 
            // chkExportPaper
            // 
            resources.ApplyResources(this.chkExportPaper, "chkExportPaper");
            this.chkExportPaper.Name = "chkExportPaper";
            this.chkExportPaper.UseVisualStyleBackColor = true;
            // 
            // pixelHeight
            // 
            resources.ApplyResources(this.pixelHeight, "pixelHeight");
            this.pixelHeight.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.pixelHeight.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.pixelHeight.Name = "pixelHeight";
            this.pixelHeight.Value = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.pixelHeight.ValueChanged += new System.EventHandler(this.pixelHeight_ValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cmbReports);
            this.groupBox2.Controls.Add(this.radioReport);
            this.groupBox2.Controls.Add(this.cmbDruckbereiche);
            this.groupBox2.Controls.Add(this.radioDruckbereich);
            this.groupBox2.Controls.Add(this.radioGesamtesBlatt);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // cmbReports
            // 
            resources.ApplyResources(this.cmbReports, "cmbReports");
            this.cmbReports.Name = "cmbReports";
            this.cmbReports.SelectedItemChanged += new System.EventHandler(this.cmbReports_SelectionChangeCommitted);
            // 
            // radioReport
            // 
            resources.ApplyResources(this.radioReport, "radioReport");
            this.radioReport.Name = "radioReport";
            this.radioReport.UseVisualStyleBackColor = true;
            this.radioReport.CheckedChanged += new System.EventHandler(this.radioReport_CheckedChanged);
            // 
            // cmbDruckbereiche
            // 
            resources.ApplyResources(this.cmbDruckbereiche, "cmbDruckbereiche");
            this.cmbDruckbereiche.Name = "cmbDruckbereiche";
            this.cmbDruckbereiche.SelectedItemChanged += new System.EventHandler(this.cmbDruckbereiche_SelectionChangeCommitted);
            // 
            // radioDruckbereich
            // 
            resources.ApplyResources(this.radioDruckbereich, "radioDruckbereich");
            this.radioDruckbereich.Name = "radioDruckbereich";
            this.radioDruckbereich.UseVisualStyleBackColor = true;
            this.radioDruckbereich.CheckedChanged += new System.EventHandler(this.radioDruckbereich_CheckedChanged);
            // 
            // radioGesamtesBlatt
            // 
            resources.ApplyResources(this.radioGesamtesBlatt, "radioGesamtesBlatt");
            this.radioGesamtesBlatt.Checked = true;
            this.radioGesamtesBlatt.Name = "radioGesamtesBlatt";
            this.radioGesamtesBlatt.TabStop = true;
            this.radioGesamtesBlatt.UseVisualStyleBackColor = true;
            this.radioGesamtesBlatt.CheckedChanged += new System.EventHandler(this.radioGesamtesBlatt_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.btnSave);
            this.groupBox3.Controls.Add(this.chkShowErgebnis);
            this.groupBox3.Controls.Add(this.lstLayers);
            this.groupBox3.Controls.Add(this.btnProperties);
            this.groupBox3.Controls.Add(this.btnMoveDown);
            this.groupBox3.Controls.Add(this.btnMoveUp);
            this.groupBox3.Controls.Add(this.btnRemove);
            this.groupBox3.Controls.Add(this.btnAdd);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // chkShowErgebnis
            // 
            resources.ApplyResources(this.chkShowErgebnis, "chkShowErgebnis");
            this.chkShowErgebnis.Checked = true;
            this.chkShowErgebnis.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkShowErgebnis.Name = "chkShowErgebnis";
            this.chkShowErgebnis.UseVisualStyleBackColor = true;
            // 
            // lstLayers
            // 
            resources.ApplyResources(this.lstLayers, "lstLayers");
            this.lstLayers.FormattingEnabled = true;
            this.lstLayers.Name = "lstLayers";
            this.lstLayers.SelectedIndexChanged += new System.EventHandler(this.lstLayers_SelectedIndexChanged);
            // 
            // btnProperties
            // 
            resources.ApplyResources(this.btnProperties, "btnProperties");
            this.btnProperties.XamlImageDefinition = BriveVik.Common.Resources.Properties;
            this.btnProperties.Name = "btnProperties";
            this.toolTip1.SetToolTip(this.btnProperties, resources.GetString("btnProperties.ToolTip"));
            this.btnProperties.UseVisualStyleBackColor = true;
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // btnMoveDown
            // 
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.XamlImageDefinition = BriveVik.Common.Resources.Nach_Unten;
            this.toolTip1.SetToolTip(this.btnMoveDown, resources.GetString("btnMoveDown.ToolTip"));
            this.btnMoveDown.UseVisualStyleBackColor = true;
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // btnMoveUp
            // 
            resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.XamlImageDefinition = BriveVik.Common.Resources.Nach_Oben;
            this.toolTip1.SetToolTip(this.btnMoveUp, resources.GetString("btnMoveUp.ToolTip"));
            this.btnMoveUp.UseVisualStyleBackColor = true;
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.btnRemove.Name = "btnRemove";
            this.toolTip1.SetToolTip(this.btnRemove, resources.GetString("btnRemove.ToolTip"));
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
            this.btnAdd.Name = "btnAdd";
            this.toolTip1.SetToolTip(this.btnAdd, resources.GetString("btnAdd.ToolTip"));
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // grpSettings
            // 
            resources.ApplyResources(this.grpSettings, "grpSettings");
            this.grpSettings.Name = "grpSettings";
            this.grpSettings.TabStop = false;
            // 
            // PageImageExport
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.grpSettings);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.MinimumSize = new System.Drawing.Size(358, 480);
            this.Name = "PageImageExport";
            this.PageActivating += new System.EventHandler(this.PageImageExport_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.PageImageExport_PageDeactivating);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.PageImageExport_ValidatingPage);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.PageImageExport_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.PageImageExport_FinishPressed);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pixelHeight)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

	}
}
