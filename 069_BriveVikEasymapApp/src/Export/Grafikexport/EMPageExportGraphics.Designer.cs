using System;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Export.Grafikexport {
	internal class EMPageExportGraphics : BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel.PageExportGraphics {
		public EMPageExportGraphics() {
			InitializeComponent();
			this.RegisterAusschnittRadioButton(this.radioButtonDruckbereich);
			this.RegisterAusschnittRadioButton(this.radioButtonReport);
			this.radioButtonVisibleArea.Visible = true;
			this.CaptionXamlImageDefinition = BriveVik.Easymap.Controls.MapViewHelper.GraphicsExportModel.WindowlessComponentGraphicsExportDocument.GetStaticXamlImageDef();
		}
		
		protected override void OnBeforeInitializeComponent() {
			base.OnBeforeInitializeComponent();
		}
		
		private GrafikExportSettings Settings { get { return ((EMExportGraphicsDialog)ParentWizard).Settings; } }
		
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMPageExportGraphics));
			this.comboBoxReports = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.radioButtonDruckbereich = new System.Windows.Forms.RadioButton();
			this.comboBoxDruckbereiche = new BriveVik.Common.Controls.Boxes.ImageComboBox();
			this.radioButtonReport = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.errorProviderInvalidParams)).BeginInit();
			this.SuspendLayout();
			// 
			// radioButtonAlles
			// 
			this.toolTip1.SetToolTip(this.radioButtonAlles, resources.GetString("radioButtonAlles.ToolTip"));
			// 
			// textBoxPixHeight
			// 
			resources.ApplyResources(this.textBoxPixHeight, "textBoxPixHeight");
			this.toolTip1.SetToolTip(this.textBoxPixHeight, resources.GetString("textBoxPixHeight.ToolTip"));
			// 
			// textBoxPixWidth
			// 
			resources.ApplyResources(this.textBoxPixWidth, "textBoxPixWidth");
			this.toolTip1.SetToolTip(this.textBoxPixWidth, resources.GetString("textBoxPixWidth.ToolTip"));
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			// 
			// comboBoxImageFormat
			// 
			this.toolTip1.SetToolTip(this.comboBoxImageFormat, resources.GetString("comboBoxImageFormat.ToolTip"));
			// 
			// horizontalRule3
			// 
			resources.ApplyResources(this.horizontalRule3, "horizontalRule3");
			// 
			// textBoxCmHeight
			// 
			resources.ApplyResources(this.textBoxCmHeight, "textBoxCmHeight");
			this.toolTip1.SetToolTip(this.textBoxCmHeight, resources.GetString("textBoxCmHeight.ToolTip"));
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			// 
			// textBoxCmWidth
			// 
			resources.ApplyResources(this.textBoxCmWidth, "textBoxCmWidth");
			this.toolTip1.SetToolTip(this.textBoxCmWidth, resources.GetString("textBoxCmWidth.ToolTip"));
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			// 
			// comboBoxResolutions
			// 
			resources.ApplyResources(this.comboBoxResolutions, "comboBoxResolutions");
			this.toolTip1.SetToolTip(this.comboBoxResolutions, resources.GetString("comboBoxResolutions.ToolTip"));
			// 
			// horizontalRule4
			// 
			resources.ApplyResources(this.horizontalRule4, "horizontalRule4");
			// 
			// propertyGrid1
			// 
			resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
			this.propertyGrid1.Click += new System.EventHandler(this.propertyGrid1_Click);
			// 
			// chkExportPaper
			// 
			resources.ApplyResources(this.chkExportPaper, "chkExportPaper");
			// 
			// btnSet1_1Size
			// 
			resources.ApplyResources(this.btnSet1_1Size, "btnSet1_1Size");
			// 
			// radioButtonReport
			// 
			resources.ApplyResources(this.radioButtonReport, "radioButtonReport");
			this.radioButtonReport.Name = "radioButtonReport";
			this.radioButtonReport.TabStop = true;
			this.radioButtonReport.UseVisualStyleBackColor = true;
			// 
			// comboBoxReports
			// 
			this.comboBoxReports.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxReports.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxReports, "comboBoxReports");
			this.comboBoxReports.Name = "comboBoxReports";
			this.comboBoxReports.ShowImageTextSeparator = true;
			this.comboBoxReports.Enter += new System.EventHandler(this.comboBoxReports_Enter);
			// 
			// radioButtonDruckbereich
			// 
			resources.ApplyResources(this.radioButtonDruckbereich, "radioButtonDruckbereich");
			this.radioButtonDruckbereich.Name = "radioButtonDruckbereich";
			this.radioButtonDruckbereich.TabStop = true;
			this.radioButtonDruckbereich.UseVisualStyleBackColor = true;
			// 
			// comboBoxDruckbereiche
			// 
			this.comboBoxDruckbereiche.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDruckbereiche.FormattingEnabled = true;
			resources.ApplyResources(this.comboBoxDruckbereiche, "comboBoxDruckbereiche");
			this.comboBoxDruckbereiche.Name = "comboBoxDruckbereiche";
			this.comboBoxDruckbereiche.ShowImageTextSeparator = true;
			this.comboBoxDruckbereiche.Enter += new System.EventHandler(this.comboBoxDruckbereiche_Enter);
			// 
			// EMPageExportGraphics
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.comboBoxDruckbereiche);
			this.Controls.Add(this.radioButtonDruckbereich);
			this.Controls.Add(this.comboBoxReports);
			this.Controls.Add(this.radioButtonReport);
			this.Name = "EMPageExportGraphics";
			this.DocumentChanged += new System.ComponentModel.PropertyChangedEventHandler(this.EMExportGraphicsDialog_DocumentChanged);
			this.HostChanged += new System.ComponentModel.PropertyChangedEventHandler(this.EMExportGraphicsDialog_HostChanged);
			this.Controls.SetChildIndex(this.horizontalRule4, 0);
			this.Controls.SetChildIndex(this.horizontalRule3, 0);
			this.Controls.SetChildIndex(this.horizontalRule2, 0);
			this.Controls.SetChildIndex(this.btnSet1_1Size, 0);
			this.Controls.SetChildIndex(this.radioButtonReport, 0);
			this.Controls.SetChildIndex(this.comboBoxReports, 0);
			this.Controls.SetChildIndex(this.propertyGrid1, 0);
			this.Controls.SetChildIndex(this.textBoxCmHeight, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.textBoxCmWidth, 0);
			this.Controls.SetChildIndex(this.textBoxPixHeight, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.textBoxPixWidth, 0);
			this.Controls.SetChildIndex(this.chkExportPaper, 0);
			this.Controls.SetChildIndex(this.horizontalRule1, 0);
			this.Controls.SetChildIndex(this.radioButtonAlles, 0);
			this.Controls.SetChildIndex(this.comboBoxImageFormat, 0);
			this.Controls.SetChildIndex(this.radioButtonVisibleArea, 0);
			this.Controls.SetChildIndex(this.radioButtonSelectedObject, 0);
			this.Controls.SetChildIndex(this.label7, 0);
			this.Controls.SetChildIndex(this.textBoxExpectedFilesize, 0);
			this.Controls.SetChildIndex(this.radioButtonDruckbereich, 0);
			this.Controls.SetChildIndex(this.comboBoxDruckbereiche, 0);
			((System.ComponentModel.ISupportInitialize)(this.errorProviderInvalidParams)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		protected override void OnPageActivating() {
			base.OnPageActivating();
			EMExportGraphicsDialog par = (EMExportGraphicsDialog)ParentWizard;
			if (this.Settings != null) {
				this.chkExportPaper.Checked = this.Settings.ExportBackground;
				if (this.Settings.ImageFormat != null) {
					foreach (Object item in this.comboBoxImageFormat.Items) {
						if (item.GetType() == this.Settings.ImageFormat.GetType()) {
							BriveVik.Common.Xml.LTXmlReaderHelper.CloneSerializableObject(this.Settings.ImageFormat, (BriveVik.Export.ImageFormats.BaseImageFormat)item);
							this.comboBoxImageFormat.SelectedItem = item;
							break;
						}
					}
				}
				
				if (!String.IsNullOrEmpty(this.Settings.PrintAreaName)) {
					foreach (EMDruckbereich item in this.comboBoxDruckbereiche.Items) {
						if (item.Name == this.Settings.PrintAreaName) {
							this.comboBoxDruckbereiche.SelectedItem = item;
							break;
						}
					}
				}
				
				if (!String.IsNullOrEmpty(this.Settings.ReportName)) {
					foreach (BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent item in this.comboBoxReports.Items) {
						if (item.Name == this.Settings.ReportName) {
							this.comboBoxReports.SelectedItem = item;
							break;
						}
					}
				}
				
				Boolean targetSelected = false;
				switch (this.Settings.SelectedTargetType) {
					case 1: // Druckbereich
						if (this.comboBoxDruckbereiche.Items.Count != 0) {
							radioButtonDruckbereich.Checked = true;
							targetSelected = true;
						}
						break;
					case 2: // Report
						if (this.comboBoxReports.Items.Count != 0) {
							radioButtonReport.Checked = true;
							targetSelected = true;
						}
						break;
					case 3: // Fenster
						this.radioButtonVisibleArea.Checked = true;
						targetSelected = true;
						break;
				}
				// Gesamter Bereich
				if (!targetSelected) {
					radioButtonAlles.Checked = true;
				}
				GrafikExportSettingsExtensions.FixWrongResolutionSettings(this.Settings);
				if (!String.IsNullOrEmpty(this.Settings.DPI)) {
					if (!(this.ImageFormat is BriveVik.Export.ImageFormats.IFormatWithFixedResolution))
						this.comboBoxResolutions.Text = this.Settings.DPI;
				}
				if (!String.IsNullOrEmpty(this.Settings.Height)) {
					this.textBoxPixHeight.Text = this.Settings.Height;
				}
			}
		}
		
		protected override Boolean OnPageApply(BriveVik.Common.Controls.Wizard.WizardPage.ApplyReasons r) {
			if (!base.OnPageApply(r))
				return false;
			
			EMExportGraphicsDialog par = (EMExportGraphicsDialog)ParentWizard;
			if (this.Settings == null) {
				par.CreateSettings();
			}
			Settings.ImageFormat = (comboBoxImageFormat.SelectedItem == null ? null : (BriveVik.Export.ImageFormats.BaseImageFormat)comboBoxImageFormat.SelectedItem);
			Settings.ExportBackground = chkExportPaper.Checked;
			Settings.PrintAreaName = (comboBoxDruckbereiche.SelectedItem == null ? null : ((EMDruckbereich)comboBoxDruckbereiche.SelectedItem).Name);
			Settings.ReportName = (comboBoxReports.SelectedItem == null ? null : ((BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent)comboBoxReports.SelectedItem).Name);
			Settings.Height = textBoxPixHeight.Text;
			Settings.DPI = comboBoxResolutions.Text;
			Int32 selectedTargetType = -1;
			if (radioButtonAlles.Checked) {
				selectedTargetType = 0;
			}
			if (radioButtonDruckbereich.Checked) {
				selectedTargetType = 1;
			}
			if (radioButtonReport.Checked) {
				selectedTargetType = 2;
			}
			if (radioButtonVisibleArea.Checked) {
				selectedTargetType = 3;
			}
			if (Settings.SelectedTargetType != selectedTargetType) {
				Settings.Filename = null;
			}
			Settings.SelectedTargetType = selectedTargetType;
			return true;
		}
		
		private void propertyGrid1_Click(object sender, EventArgs e) {
			
		}
		
		private void EMExportGraphicsDialog_DocumentChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
		}
		
		private void EMExportGraphicsDialog_HostChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			FillComboReports();
			FillComboDruckbereiche();
		}
		
		private void FillComboReports() {
			comboBoxReports.Items.Clear();
			this.comboBoxReports.DisplayMember = "ShortDescription";
			if (Host == null)
				return;
			var items = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent>(Host, false);
			foreach (var item in items) {
				comboBoxReports.Items.Add(item);
			}
			if (comboBoxReports.Items.Count > 0) {
				comboBoxReports.SelectedIndex = 0;
			}
			radioButtonReport.Enabled = comboBoxReports.Items.Count > 0;
			comboBoxReports.Enabled = radioButtonReport.Enabled;
		}
		
		private void FillComboDruckbereiche() {
			comboBoxDruckbereiche.Items.Clear();
			this.comboBoxDruckbereiche.DisplayMember = "Caption";
			if (Host == null)
				return;
			var items = BriveVik.Common.ComponentModel.LTComponentHelper.FindByType<EMDruckbereich>(Host, false);
			foreach (var item in items) {
				comboBoxDruckbereiche.Items.Add(item);
			}
			if (comboBoxDruckbereiche.Items.Count > 0) {
				comboBoxDruckbereiche.SelectedIndex = 0;
			}
			radioButtonDruckbereich.Enabled = comboBoxDruckbereiche.Items.Count > 0;
			comboBoxDruckbereiche.Enabled = radioButtonDruckbereich.Enabled;
		}
		
		void comboBoxReports_Enter(object sender, EventArgs e) {
			if (this.DesignMode)
				return;
			this.radioButtonReport.Checked = true;
		}
		
		protected override BriveVik.WindowlessComponents.WindowlessComponent Component {
			get {
				if (this.radioButtonReport.Checked) {
					return (BriveVik.WindowlessComponents.WindowlessComponent)comboBoxReports.SelectedItem;
				} else if (this.radioButtonDruckbereich.Checked) {
					return this.DefaultComponent;
				} else if (this.radioButtonVisibleArea.Checked) {
					return this.Host.Root;
				} else {
					return base.Component;
				}
			}
			set {
				base.Component = value;
			}
		}
		
		static BriveVik.Drawing.Drawing2D.ParallelogramF TransformLocationToComponent(BriveVik.WindowlessComponents.WindowlessComponent wcDruckbereich, BriveVik.WindowlessComponents.WindowlessContainer paper) {
			BriveVik.Drawing.Drawing2D.ParallelogramF loc = wcDruckbereich.Location;
			BriveVik.WindowlessComponents.WindowlessContainer container = wcDruckbereich.Parent;
			while (container != null && container != paper) {
				loc = loc.Transform(container.Transform);
				loc = loc.Transform(container.Parent.GetChildSpecificTransform(container));
				container = (BriveVik.WindowlessComponents.WindowlessContainer)container.Parent;
			}
			if (container == null)
				return null;
			return loc.Normalized;
		}
		
		protected override BriveVik.Drawing.Drawing2D.ParallelogramF Clip {
			get {
				if (this.radioButtonDruckbereich.Checked) {
					var wcDruckbereich = (comboBoxDruckbereiche.SelectedItem as BriveVik.WindowlessComponents.WindowlessComponent);
					return TransformLocationToComponent(wcDruckbereich, Component as BriveVik.WindowlessComponents.WindowlessContainer);
				} else {
					return base.Clip;
				}
			}
			set {
				base.Clip = value;
			}
		}
		
		public static void GetComponentAndVlipForWindowlessComponent(BriveVik.WindowlessComponents.WindowlessComponent wc, out BriveVik.WindowlessComponents.WindowlessComponent root, out BriveVik.Drawing.Drawing2D.ParallelogramF clip) {
			if (wc is BriveVik.WindowlessComponents.WindowlessRoot) {
				root = wc;
				clip = null;
				return;
			}
			root = ((BriveVik.WindowlessComponents.WindowlessContainer)wc.Control.Root).Childs[0];
			clip = null;
			
			// ReportComponent exportieren
			if (wc is BriveVik.Easymap.App.Reporting.WindowlessComponents.EMReportWindowlessComponent) {
				root = wc;
				return;
			}
			
			else if (!(wc is BriveVik.WindowlessComponents.Special.Predefined.Paper) && !(wc is BriveVik.WindowlessComponents.WindowlessRoot)) {
				// Makeshift
				if (wc is Easymap.Controls.WindowlessComponents.EMDruckbereich) {
					clip = TransformLocationToComponent(wc, root as BriveVik.WindowlessComponents.WindowlessContainer);
				} else {
					root = wc;
					clip = wc.Location;
					// axis mirror symmetrie korrigieren
					if (wc.OuterCompositeTransform.Elements[3] < 0) {
						clip = new BriveVik.Drawing.Drawing2D.ParallelogramF(clip.Origin + clip.SpanAntiClockwise, clip.SpanClockwise, -clip.SpanAntiClockwise);
					}
					if (wc.OuterCompositeTransform.Elements[0] < 0) {
						clip = new BriveVik.Drawing.Drawing2D.ParallelogramF(clip.Origin + clip.SpanClockwise, -clip.SpanClockwise, clip.SpanAntiClockwise);
					}
				}
			}
		}
		
		public String SuggestedGraphicsName {
			get {
				if (this.radioButtonDruckbereich.Checked) {
					return ((BriveVik.WindowlessComponents.WindowlessComponent)this.comboBoxDruckbereiche.SelectedItem).Caption;
				} else if (this.radioButtonVisibleArea.Checked) {
					return Grafikexport_Resources.Fenster;
				} else {
					return this.Component.Caption;
				}
			}
		}
		
		void comboBoxDruckbereiche_Enter(object sender, EventArgs e) {
		}
		
		protected override void Dispose(Boolean disposing) {
			base.Dispose(disposing);
			this.Component = null;
			this.Clip = null;
		}
		
		public void HideUmfangSelection() {
			Int32 minTop = this.horizontalRule2.Top;
			Int32 maxBottom = this.horizontalRule3.Bottom;
			foreach (System.Windows.Forms.Control item in this.Controls) {
				if (item is System.Windows.Forms.RadioButton) {
					if (item.Location.Y >= minTop) {
						if (item.Location.Y <= maxBottom) {
							item.Enabled = false;
						}
					}
				}
			}
		}
		
		private BriveVik.Common.Controls.Boxes.ImageComboBox comboBoxReports;
		private System.Windows.Forms.RadioButton radioButtonDruckbereich;
		private BriveVik.Common.Controls.Boxes.ImageComboBox comboBoxDruckbereiche;
		private System.Windows.Forms.RadioButton radioButtonReport;
	}
}
