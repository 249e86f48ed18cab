/*
 * Lets the user choose between an unweighted and a weighted centre for the location optimisation,
 * pick the data for weighting, and pick a distance calculation method. OnEnterPage fills the data
 * adapter control from the wizard's structure and document. On the first entry it also restores
 * the distance method, and it attaches a WeitereOptionen object to the property grid.
 * OnCheckCanExitPage blocks leaving while the weighted settings are incomplete. OnExitPage then
 * writes the data adapter and the method into the wizard options and stores the method id in the
 * registry and in the document. Both of those stores are read again on the next first entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Collections;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal.Metrics;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Metrics;
using BriveVik.Maps.Aggregation.Metrics.Converter;
using BriveVik.Maps.Aggregation.Metrics.LicenseHints;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
    public partial class PageAskDatenKriterium : BasicPage
    {
        /// <summary>
        /// Object shown in the property grid. Its properties read and write the wizard options
        /// directly, so a change in the grid takes effect right away without any copy or commit
        /// step.
        /// </summary>
        [DefaultResourceClass(typeof(PageAskDatenKriterium))]
        private class WeitereOptionen : ISettingsRootLayerProvider
        {
            /// <summary>
            /// A static constructor runs once, before the type is first used, so the type is
            /// registered with the description provider a single time however many instances the
            /// page creates.
            /// </summary>
            static WeitereOptionen()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(WeitereOptionen));
            }

            public WeitereOptionen(PageAskDatenKriterium parentPage)
            {
                ParentPage = parentPage;
            }

            public PageAskDatenKriterium ParentPage { get; private set; }

            /// <summary>
            /// RefreshProperties.All makes the grid query every property again after a change. That
            /// is how the LicenseHint row appears or disappears when the method changes.
            /// </summary>
            [LTPropertyRes("EntfernungsberechnungPropertyText", Order = 11)]
            [TypeConverter(typeof(MetricsTypeConverter))]
            [RefreshProperties(RefreshProperties.All)]
            public IDistanceCalculationProvider DistanceCalculationMethod
            {
                get { return ParentPage.Standortoptimierungswizard.Optionen.DistanceCalculationProvider; }
                set { ParentPage.Standortoptimierungswizard.Optionen.DistanceCalculationProvider = value; }
            }

            /// <summary>
            /// Condition for the LicenseHint row: it is true only when the chosen provider also
            /// implements IMetricsUILicenseHint.
            /// </summary>
            private bool ShowLicenseHint => (LicenseHint != null);

            [LTPropertyRes("LizenzhinweisPropertyText", Condition = nameof(ShowLicenseHint), Order = 12)]
            public IMetricsUILicenseHint LicenseHint
            {
                get
                {
                    return DistanceCalculationMethod as IMetricsUILicenseHint;
                }
            }

            /// <summary>
            /// Gives the settings controls the root layer of the wizard's optimised structure.
            /// </summary>
            IGeographicStructure ISettingsRootLayerProvider.GetRootLayer()
            {
                return ParentPage.Standortoptimierungswizard.OptimizedStructure.RootLayer;
            }
        }

        /// <summary>
        /// Set on the first entry, so the stored method is applied once per page instance. Later
        /// entries keep whatever the user picked meanwhile.
        /// </summary>
        private bool _appliedLastSettings;

        #region Init
        public PageAskDatenKriterium()
        {
            InitializeComponent();
        }
        #endregion
        #region Sonstiges
        /// <summary>
        /// Returns all base layers, found recursively, when the base layer is an
        /// AggregationStructure. Otherwise it returns an empty array, never null.
        /// </summary>
        private IEnumerable<IGeographicStructure> GetPossibleStructuresForKeyMatch()
        {
            if (this.Standortoptimierungswizard.OptimizedStructure.BaseLayer is AggregationStructure ast)
                return ast.GetBaseLayersRecursive();
            else
                return new IGeographicStructure[0];
        }
        #endregion
        #region Eigenschaften etc.

        public override Size GetPreferredSize(Size proposedSize)
        {
            return this.CalcPreferredSizeFixed(800, 380, proposedSize);
        }
        /// <summary>
        /// Candidates and Document are assigned before StructureForKeyMatch and Adapter.
        /// </summary>
        protected override void OnEnterPage()
        {
            base.OnEnterPage();

            dataAdapterSettings1.PossibleStructuresForKeyMatch = GetPossibleStructuresForKeyMatch();
            dataAdapterSettings1.Document = Standortoptimierungswizard.Document;

            if (Standortoptimierungswizard.OptimizedStructure != null)
                dataAdapterSettings1.StructureForKeyMatch = Standortoptimierungswizard.OptimizedStructure.RootLayer;

            // An adapter is created only when none exists, so settings from an earlier visit
            // survive re-entry.
            if (dataAdapterSettings1.Adapter == null)
                dataAdapterSettings1.Adapter = new EMDataSourceAdapterFactory();

            // The radio choice mirrors the options. Null Data, as written by OnExitPage in
            // unweighted mode, selects unweighted.
            if (Standortoptimierungswizard.Optionen.Data == null)
                rbUngewichteterSchwerpunkt.Checked = true;
            else
                rbGewichteterSchwerpunkt.Checked = true;
            if (!_appliedLastSettings)
            {
                _appliedLastSettings = true;
                // Each later source overrides the earlier one: current id, then the registry
                // value, then the document property. Example: registry "X" and document "Y" leads
                // to "Y" being tried. If "Y" is unknown or unavailable, the current provider stays
                // and "X" is not tried.
                var id = Standortoptimierungswizard.Optionen.DistanceCalculationProvider.GetID();
                id = Registry.Default.ReadValue("DistrictManager", "StdOpt_DistanceCalculationMethod", id);
                id = Standortoptimierungswizard.Document.DocumentProperties["StdOpt_DistanceCalculationMethod", id];
                var pr = MetricsRegistry.Instance.GetById(id);
                if (pr != null && IsDistanceCalculationAvailable(pr, this.Standortoptimierungswizard.OptimizedStructure.RootLayer))
                    Standortoptimierungswizard.Optionen.DistanceCalculationProvider = pr;
            }

            // Static texts whose names match the LTPropertyRes keys of WeitereOptionen. They are
            // set before the grid receives its object.
            EntfernungsberechnungPropertyText = localizedTextEntfernungsberechnung.Value;
            LizenzhinweisPropertyText = localizedTextLizenzhinweis.Value;

            // A new options object on each entry, removed again in OnExitPage.
            commitablePropertyGridWeitereOptionen.SelectedObject = new WeitereOptionen(this);

        }

        /// <summary>
        /// Blocks on the licence check via Result. Availability for the root layer is asked only
        /// for licensed providers.
        /// </summary>
        public bool IsDistanceCalculationAvailable(IDistanceCalculationProvider p, IGeographicStructure rootLayer)
        {
            var licensed = EMMetricsRegistry.IsLicensedAsync(p).Result;
            if (!licensed)
                return false;

            return p.IsAvailable(new DefaultDistanceCalculationContext(rootLayer));
        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            if (!base.OnCheckCanExitPage(allowUI))
                return false;

            // Only weighted mode is validated; unweighted mode may always leave.
            if (rbGewichteterSchwerpunkt.Checked)
            {
                // A missing adapter, data source, key column or value column makes the settings
                // invalid. The message appears only with allowUI, but false is returned either
                // way.
                if (dataAdapterSettings1.Adapter == null ||
                    dataAdapterSettings1.Adapter.DataSource == null ||
                    dataAdapterSettings1.Adapter.KeyColumnName == null ||
                    dataAdapterSettings1.Adapter.ValueColumnName == null)
                {
                    if (allowUI)
                        MessageBox.Show(this, locTextEinstellungenSindUngueltig.Value);
                    return false;
                }

                // On a key mismatch the user confirms with Yes or No, and No is the default
                // button. Without allowUI the warning does not block leaving.
                if (dataAdapterSettings1.WarnMatch)
                {
                    var sMsg = string.Format(locTextFrageWarnungDatenPassenNicht.Value, dataAdapterSettings1.StructureForKeyMatch.GetDisplayCaption());
                    if (allowUI && System.Windows.Forms.DialogResult.No == MessageBox.Show(this, sMsg, locTextWarnung.Value, System.Windows.Forms.MessageBoxButtons.YesNo, MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button2))
                        return false;

                }
            }

            return true;
        }
        protected override void OnExitPage()
        {
            base.OnExitPage();

            // Detaches the options object so the grid stops writing into the wizard options.
            commitablePropertyGridWeitereOptionen.SelectedObject = null;

            // The factory gets the key-match structure before creating the adapter, so the adapter
            // is built for that structure.
            if (rbGewichteterSchwerpunkt.Checked)
            {
                var dsFactory = dataAdapterSettings1.Adapter;
                dsFactory.GeographicStructure = dataAdapterSettings1.StructureForKeyMatch;
                Standortoptimierungswizard.Optionen.Data = dsFactory.CreateDataSourceAdapter();
            }
            else
                Standortoptimierungswizard.Optionen.Data = null;

            // Persisted to both stores that OnEnterPage reads back on its first entry.
            var id = Standortoptimierungswizard.Optionen.DistanceCalculationProvider.GetID();

            Registry.Default.WriteValue("DistrictManager", "StdOpt_DistanceCalculationMethod", id);
            Standortoptimierungswizard.Document.DocumentProperties["StdOpt_DistanceCalculationMethod", id] = id;

        }

        #endregion

        #region Ereignisse

        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            CheckShowDataSettings();
        }

        /// <summary>
        /// The data settings are visible only in weighted mode.
        /// </summary>
        private void CheckShowDataSettings()
        {
            dataAdapterSettings1.Visible = rbGewichteterSchwerpunkt.Checked;
        }

        #endregion

        #region Statics

        /// <summary>
        /// Text für die Auswahlmöglichkeit der Entfernungsberechnung im Optimierungswizzard
        /// </summary>
        private static string EntfernungsberechnungPropertyText { get; set; }
        /// <summary>
        /// Text für die Anzeige von Lizenzhinweisen
        /// </summary>
        private static string LizenzhinweisPropertyText { get; set; }
        #endregion

    }
}
