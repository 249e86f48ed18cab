/*
 * Wizard page that shows further optimisation options in a property grid through a
 * PropertiesSurrogates object. On entry it resets options the current wizard state cannot support,
 * then binds the surrogate to the grid. Leaving the page is refused while the surrogate reports a
 * settings error.
 */
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public partial class PageAskMoreProperties : BasicPage
    {
        PropertiesSurrogates ps = new PropertiesSurrogates();

        public PageAskMoreProperties()
        {
            InitializeComponent();
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();
            // With no selected structures the root layer passed is null; the provider falls back
            // to the registry default when none is set or the current one is unavailable for that
            // layer.
            if (Optimierungswizard.Optionen.DistanceCalculationProvider == null || 
                !Optimierungswizard.Optionen.IsDistanceCalculationAvailable(Optimierungswizard.Optionen.DistanceCalculationProvider, Optimierungswizard.SelectedStructures.FirstOrDefault()?.RootLayer))
                Optimierungswizard.Optionen.DistanceCalculationProvider = Maps.Aggregation.Metrics.MetricsRegistry.DefaultDistanceCalculationProvider;
            if (!Optimierungswizard.AutonamingMoeglich) Optimierungswizard.Optionen.DoAutonaming = false;
            if (!Optimierungswizard.DistanceConstraintsMoeglich) Optimierungswizard.Optionen.ConstraintMaxDistance = float.MaxValue;
            if (!Optimierungswizard.DataConstraintsMoeglich)
            {
                Optimierungswizard.Optionen.ConstraintMaxWert = float.MaxValue;
                if (Optimierungswizard.Optionen.Data != null) Optimierungswizard.Optionen.Data.ConstraintColumnName = null;
                
            }

            // The surrogate gets the wizard before it is bound, so the grid reads its properties
            // with the wizard already set.
            ps.Optimierungswizard = Optimierungswizard;
            propertyGridOptionen.SelectedObject = ps;
        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            var err = ps?.GetSettingsError();
            if (err != null)
            {
                // With allowUI false no message is shown, but leaving is still refused.
                if (allowUI)
                    MessageBox.Show(this, err);
                return false;
            }
            return base.OnCheckCanExitPage(allowUI);
        }
    }
}
