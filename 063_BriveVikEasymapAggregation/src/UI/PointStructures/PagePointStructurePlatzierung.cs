/*
 * Wizard page that sets how point records are placed: a geocoder coupling chosen in a selector
 * limited to area layers, and a boundary definition chosen in a combo box. OnEnterPage creates a
 * filtered edit controller once, hands the selector the data source and the stored geocoder and
 * map, and fills the boundary combo. OnExitPage writes the geocoder, map and boundary back to
 * Properties. OnCheckCanExitPage asks the user to confirm when the selector reports that its
 * geocoder settings are not OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Logging;
using BriveVik.Data.List;
using BriveVik.Easymap.App.Kopplung.UI;
using BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands.BegrenzungFestlegen;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.App.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
    internal class PagePointStructurePlatzierung : PagePointStructure
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextErrKeinMatch;
        private TableKopplungSelector geocoderChooser1;
        private HorizontalRule horizontalRule1;
        private TypeDescriptionComboBox typeDescriptionComboBox1;
        private StackPanel stackPanel1;

        public PagePointStructurePlatzierung()
        {
            InitializeComponent();
            TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);

            this.geocoderChooser1.EditTableMode = EditTableModes.panelUncoupledRecord;

            this.ApplyAutoScaleModeFont(typeof(PagePointStructurePlatzierung));
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();
            if (Document == null || Properties == null) throw new InvalidOperationException();

            // The controller is built only on the first entry and reused when the page is entered
            // again.
            if (this.geocoderChooser1.EditController == null)
            {
                var editController = new DefaultEditDataLayerController(Document, AnalyseGeocoderDefinitionRanges.OnlyLogicalPoints, KopplungTypes.Kopplung);
                var filteredEditController = new FilteredEditingController(editController);

                // Only layers passing IsLayerAllowed are offered for coupling.
                filteredEditController.LayerFilter = new Predicate<GeographicLayer>(IsLayerAllowed);

                this.geocoderChooser1.EditController = filteredEditController;
            }

            // When the provider is not an ILTComponent, the selector keeps whatever data source it
            // had before.
            if (Properties.DataSourceProvider is ILTComponent ds) this.geocoderChooser1.DataSource = ds;

            this.geocoderChooser1.SetGeocoder(Properties.Geocoder, Properties.CompatibleMap);
            this.geocoderChooser1.FillControls();

            if (Properties.Geocoder == null)
            {
                // Called only when Properties holds no geocoder yet.
                this.geocoderChooser1.SelectKopplung(false, null);
            }

            BegrenzungFestlegenCombobox.FillBegrenzungItems(this.typeDescriptionComboBox1, this.Document);
            BegrenzungFestlegenCombobox.SetSelectedBegrenzung(this.typeDescriptionComboBox1, Properties.BegrenzungDefinition);
        }

        protected override void OnExitPage()
        {
            base.OnExitPage();

            if (Document == null || Properties == null) throw new InvalidOperationException();

            Properties.Geocoder = this.geocoderChooser1.GetGeocoder();
            Properties.CompatibleMap = this.geocoderChooser1.Map;

            Properties.BegrenzungDefinition = BegrenzungFestlegenCombobox.GetSelectedBegrenzungDefinition(this.typeDescriptionComboBox1);

        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            // Without UI the page can always be left, even if the geocoder settings are not OK.
            if (!allowUI) return true;

            if (this.geocoderChooser1.GeocoderSettingsOk) return true;

            // The second button (No) is the default, so pressing Enter keeps the user on the page.
            var res = MessageBox.Show(this, this.localizedTextErrKeinMatch.Value, this.ParentWizard.Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);

            return res == DialogResult.Yes;
        }

        /// <summary>
        /// The minimum is the selector's minimum plus the page's current margin around it. For
        /// example, a 600x400 page holding a 500x300 selector whose minimum is 400x250 gives
        /// 500x350. Assigned values are ignored.
        /// </summary>
        public override System.Drawing.Size MinimumSize
        {
            get
            {
                int dw = Width - geocoderChooser1.Width;
                int dh = Height - geocoderChooser1.Height;

                return new System.Drawing.Size(geocoderChooser1.MinimumSize.Width + dw, geocoderChooser1.MinimumSize.Height + dh);
            }
            set
            {
            }
        }

        /// <summary>
        /// Accepts only layers whose logical layer is an area layer, excluding analysis layers and
        /// dead-border layers.
        /// </summary>
        private static bool IsLayerAllowed(GeographicLayer gl)
        {
            if (!(gl.LogicalLayer is ILogicalAreaLayer)) return false;
            if (gl is AnalysisGeographicLayer || gl.LogicalLayer is ILogicalDeadBorderLayer) return false;

            return true;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagePointStructurePlatzierung));
            this.geocoderChooser1 = new BriveVik.Easymap.App.Kopplung.UI.TableKopplungSelector();
            this.localizedTextErrKeinMatch = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.typeDescriptionComboBox1 = new BriveVik.Common.Controls.UIElements.TypeDescriptionComboBox();
            this.stackPanel1 = new BriveVik.Common.Controls.Containers.StackPanel();
            this.stackPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // geocoderChooser1
            // 
            resources.ApplyResources(this.geocoderChooser1, "geocoderChooser1");
            this.geocoderChooser1.Name = "geocoderChooser1";
            // 
            // localizedTextErrKeinMatch
            // 
            resources.ApplyResources(this.localizedTextErrKeinMatch, "localizedTextErrKeinMatch");
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.horizontalRule1.Name = "horizontalRule1";
            // 
            // typeDescriptionComboBox1
            // 
            resources.ApplyResources(this.typeDescriptionComboBox1, "typeDescriptionComboBox1");
            this.typeDescriptionComboBox1.DropDownWidth = 1;
            this.typeDescriptionComboBox1.Name = "typeDescriptionComboBox1";
            // 
            // stackPanel1
            // 
            this.stackPanel1.Controls.Add(this.geocoderChooser1);
            this.stackPanel1.Controls.Add(this.horizontalRule1);
            this.stackPanel1.Controls.Add(this.typeDescriptionComboBox1);
            resources.ApplyResources(this.stackPanel1, "stackPanel1");
            this.stackPanel1.Name = "stackPanel1";
            // 
            // this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.stackPanel1);
            this.LtHelpProviderEntry = "PagePointStructurePlatzierung";
            this.Name = "PagePointStructurePlatzierung";
            this.stackPanel1.ResumeLayout(false);
            this.stackPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
