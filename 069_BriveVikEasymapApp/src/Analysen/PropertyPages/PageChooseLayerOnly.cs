/*
 * Wizard page where the user picks one geographic layer for a map-based analysis. The editing
 * controller supplies the layer list to the combo box. The settings object supplies the geocoder
 * definition whose Layer the combo box shows and, through the selection handler, updates. The
 * controller must be assigned before Settings, because applying settings throws when no controller
 * is present. Page validation refuses to continue until that definition carries a layer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Controls.Kopplung.EditController;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using EAP = BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Common.Controls.Containers;

namespace BriveVik.Easymap.App.Analysen.PropertyPages
{
    public partial class PageChooseLayerOnly : WizardPage, IPageAnalysisSettings
    {
        public PageChooseLayerOnly()
        {
            InitializeComponent();

            TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);
            AutoValidate = AutoValidate.EnableAllowFocusChange;

            typeDescriptionComboBoxTreeEbene.Descriptor = WindowlessComponents.WindowlessComponentTypeDescriptor.Default;
            typeDescriptionComboBoxTreeEbene.OverrideDropDownSkipCategories = 1;

            ApplyAutoScaleModeFont(typeof(PageChooseLayerOnly));
        }

        private IEMEditingController m_editController;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public IEMEditingController AnalysisEditingController
        {
            get => m_editController;
            set
            {
                m_editController = value;
                // Each assignment reloads the combo box from GetLayers, even when the same
                // controller is set again; assigning null keeps the previous data source.
                OnEditControllerChanged();
            }
        }

        protected virtual void OnEditControllerChanged()
        {
            if (AnalysisEditingController != null)
            {
                typeDescriptionComboBoxTreeEbene.DataSource = AnalysisEditingController.GetLayers();
            }
        }

        protected override AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

        /// <summary>
        /// The minimum size is always derived from the child controls, and the empty setter
        /// discards any value assigned by the designer or by callers.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
            }
            set
            {
            }
        }

        protected override void OnPageActivating()
        {
            base.OnPageActivating();
        }

        protected override void OnPageDeactivating()
        {
            base.OnPageDeactivating();
        }

        protected override bool OnPageValidating()
        {
            if (base.OnPageValidating() == false)
            {
                return false;
            }

            // This fails in three cases: when Settings is null, when its geocoder definition is
            // not map-bound, or when no layer is chosen. The user sees an error box and the wizard
            // stays on this page.
            if (MapBoundGeocoderDefinition?.Layer == null)
            {
                var r = MessageBox.Show(this, Analysen_PropertyPages_Resources.Err_EinstellungenPruefen, ParentWizard?.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        public AnalysisEditSettings CreateInitialSettings()
        {
            var result = new MapBasedAnalysisEditSettings();
            return result;
        }

        /// <summary>
        /// Counts nested Settings assignments so that IsSettingSettings reports true while
        /// OnSettingsChanged runs; derived code can use it to tell programmatic updates from user
        /// edits.
        /// </summary>
        private int _settingSettings = 0;
        protected bool IsSettingSettings() => _settingSettings > 0;

        AnalysisEditSettings IPageAnalysisSettings.Settings
        {
            get => Settings;
            // A settings object of another type becomes null through the cast, so the public
            // setter rejects it with ArgumentNullException.
            set => Settings = value as MapBasedAnalysisEditSettings;
        }

        private MapBasedAnalysisEditSettings _editSettings;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapBasedAnalysisEditSettings Settings
        {
            get => _editSettings;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                _editSettings = value;

                _settingSettings++;
                try
                {
                    OnSettingsChanged();
                }
                finally
                {
                    // The decrement runs in finally, so an exception from OnSettingsChanged, such
                    // as a missing controller, does not leave the counter raised.
                    _settingSettings--;
                }
            }
        }

        protected virtual void OnSettingsChanged()
        {
            if (Settings == null)
            {
                throw new ArgumentException("Settings muss vom Typ MapBasedAnalysisEditSettings sein!");
            }
            if (AnalysisEditingController == null)
            {
                // Enforces the required call order: AnalysisEditingController first, then
                // Settings.
                throw new Exception("Zuvor muss ein AnalysisEditingController gesetzt werden.");
            }

            UpdateControls();
        }

        private MapBoundGeocoderDefinition MapBoundGeocoderDefinition
        {
            get
            {
                // Yields null both when Settings is null and when the analysis geocoder is some
                // other definition type; every caller checks for null and does nothing in that
                // case.
                var result = Settings?.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
                return result;
            }
        }

        private void UpdateControls()
        {
            if (Settings == null)
            {
                return;
            }

            // For a definition that is not map-bound, the current combo box selection is left as
            // it is.
            if (MapBoundGeocoderDefinition != null)
            {
                typeDescriptionComboBoxTreeEbene.SelectedItem = MapBoundGeocoderDefinition.Layer;
            }
        }

        /// <summary>
        /// Reports true when the page lacks what the next step needs: a data source, a map-bound
        /// definition, a layer, or a bound column. It reads Settings without a null check, so
        /// settings must already be assigned.
        /// </summary>
        private bool PreventNext()
        {
            if (Settings.DataSource == null)
            {
                return true;
            }

            var mapGeocoderDef = Settings.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
            if (mapGeocoderDef == null || mapGeocoderDef.Layer == null || mapGeocoderDef.BoundColumn == null)
            {
                return true;
            }

            return false;
        }

        protected virtual void InternalPreselectItems()
        {
            // Preselection only fills an empty selection, so a layer already taken from the
            // settings is kept.
            if (typeDescriptionComboBoxTreeEbene.SelectedItem == null && AnalysisEditingController != null)
            {
                // The combo box is fed from GetLayers, and the preselection takes the first layer
                // of that list; an empty list leaves the selection null.
                typeDescriptionComboBoxTreeEbene.SelectedItem = AnalysisEditingController.GetLayers().FirstOrDefault();
            }
        }

        public void PreselectItems()
        {
            InternalPreselectItems();
        }

        private void TypeDescriptionComboBoxTreeEbene_SelectedItemChanged(object sender, EventArgs e)
        {
            if (MapBoundGeocoderDefinition != null)
            {
                // A selected item that is not a GeographicLayer is written back as null. The
                // reference comparison skips the assignment when the same layer instance is chosen
                // again.
                var lyr = typeDescriptionComboBoxTreeEbene.SelectedItem as GeographicLayer;
                if (!ReferenceEquals(MapBoundGeocoderDefinition.Layer, lyr))
                {
                    MapBoundGeocoderDefinition.Layer = lyr;
                }
            }
        }
    }
}
