/*
 * Wizard page where the user picks one of four optimisation modes through command links. On entry
 * it focuses the link for the last chosen mode, asks OptimierungstypVerfuegbarkeit whether each
 * mode is available, and enables or disables each link, attaching the reasons to disabled ones
 * through the error provider. If the focused link ended up disabled, focus moves to the first
 * enabled one. Clicking a link stores its mode in Optionen.ExtendedMethod and moves the wizard on
 * at once. On exit it reloads mode-dependent settings, derives two weighting flags from
 * Optionen.Method and then calls OnModusGesetzt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Commands.Optimierung.Internal;
using BriveVik.Maps.Aggregation.Algorithms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public partial class PageAskModus : BasicPage
    {
        public PageAskModus()
        {
            InitializeComponent();

            // The provider's icon becomes the Info_16 resource, so the reasons next to disabled
            // links are marked with that image.
            errorProvider1.XamlImageDefinition = Common.Resources.Info_16;
        }

        /// <summary>
        /// The fixed order here decides which enabled link gets the fallback focus in OnEnterPage:
        /// btnNeuorganisation first, btnOptTopDown last.
        /// </summary>
        IEnumerable<BriveVik.Common.Controls.CommandLink> CommandLinks
        {
            get
            {
                yield return btnNeuorganisation;
                yield return btnAusbalancieren;
                yield return btnOptNachStandorten;
                yield return btnOptTopDown;
            }
        }

        void CheckCanNext()
        {
            // The &= can only clear CanNext, never set it: it turns false when no link is enabled
            // and stays false if it already was.
            CanNext &= (CommandLinks.Where(cl => cl.Enabled).Count() > 0);
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();

            // Focus is set before availability is checked, so it may land on a link disabled
            // below; the check after the Enabled assignments corrects that.
            switch (Optimierungswizard.Optionen.ExtendedMethod)
            {
                case EMOptimierungsoptionen.EMOptimierungstyp.AllesNeu: btnNeuorganisation.Focus(); break;
                case EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen: btnAusbalancieren.Focus(); break;
                case EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten: btnOptNachStandorten.Focus(); break;
                case EMOptimierungsoptionen.EMOptimierungstyp.TopDown: btnOptTopDown.Focus(); break;
            }

            // Availability depends on the document's structure manager plus the finer and wider
            // structures chosen in the wizard.
            var t = new OptimierungstypVerfuegbarkeit(Optimierungswizard.Document.AggregationStructureManager, Optimierungswizard.FinerStructures, Optimierungswizard.WiderStructures);

            // The array only receives the out reasons; each slot goes to SetDisabledText right
            // after its IsAvailable call.
            var reasons = new IEnumerable<string>[4];
            btnOptNachStandorten.Enabled = t.IsAvailable(EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten, out reasons[0]);
            SetDisabledText(btnOptNachStandorten, reasons[0]);
            
            btnAusbalancieren.Enabled    = t.IsAvailable(EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen, out reasons[1]);
            SetDisabledText(btnAusbalancieren, reasons[1]);

            btnNeuorganisation.Enabled   = t.IsAvailable(EMOptimierungsoptionen.EMOptimierungstyp.AllesNeu, out reasons[2]);
            SetDisabledText(btnNeuorganisation, reasons[2]);

            btnOptTopDown.Enabled        = t.IsAvailable(EMOptimierungsoptionen.EMOptimierungstyp.TopDown, out reasons[3]);
            SetDisabledText(btnOptTopDown, reasons[3]);

            // Example: the last mode was TopDown but TopDown is now unavailable, so hasFocus stays
            // false and focus goes to the first enabled link in CommandLinks order. With no link
            // enabled, focus is left alone and CheckCanNext clears CanNext.
            bool hasFocus = false;
            foreach (var cl in CommandLinks)
                hasFocus |= (cl.Focused && cl.Enabled);

            if (!hasFocus)
                foreach (var cl in CommandLinks)
                    if (cl.Enabled)
                    {
                        cl.Focus();
                        break;
                    }

            CheckCanNext();
            // Finishing is never allowed from this page; the wizard has to move on to a later
            // page.
            CanFinish = false;
        }

        private void SetDisabledText(Control c, IEnumerable<string> reasons)
        {
            // Enabled links have any earlier error text cleared here.
            if (c.Enabled)
            {
                errorProvider1.SetError(c, string.Empty);
                return;
            }
            // A null reason list, an empty one, or one whose first entry is null gets only the
            // generic message.
            if (reasons == null || reasons.FirstOrDefault() == null)
            {
                errorProvider1.SetError(c, Optimierungswizard_Resources.DieseOptionIstNichtVerfuegbar);
            }
            else
            {
                // Example: reasons "A" and "B" give the generic message, a colon and a line break,
                // then "  A" and "  B", each on its own line.
                var sb = new StringBuilder();
                sb.Append(Optimierungswizard_Resources.DieseOptionIstNichtVerfuegbar);
                sb.AppendLine(":");
                foreach (var reason in reasons)
                {
                    sb.Append("  ");
                    sb.AppendLine(reason);
                }
                 errorProvider1.SetError(c, sb.ToString());
            }
                
        }

        protected override void OnExitPage()
        {
            base.OnExitPage();
            Optimierungswizard.Optionen.LoadLastModeDependentSettings();
            // These two flags are assigned after LoadLastModeDependentSettings, so they end up
            // matching Method whatever the load did. At most one is true; any other mode leaves
            // both false.
            Optimierungswizard.Optionen.StandortGewichtungBeachten = Optimierungswizard.Optionen.Method == Optimierungsoptionen.Optimierungstyp.NachStandorten;
            Optimierungswizard.Optionen.DistriktGewichtungBeachten = Optimierungswizard.Optionen.Method == Optimierungsoptionen.Optimierungstyp.Ausgleichen;
            // The wizard is notified only once the options for the chosen mode are final.
            Optimierungswizard.OnModusGesetzt();
        }

        /// <summary>
        /// Each link handler stores its mode, then calls FireNextPressed and GoNext, so one click
        /// both selects the mode and advances without a separate Next.
        /// </summary>
        private void btnNeuorganisation_Click(object sender, EventArgs e)
        {
            Optimierungswizard.Optionen.ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.AllesNeu;
            FireNextPressed();
            ParentWizard.GoNext();
        }

        private void btnAusbalancieren_Click(object sender, EventArgs e)
        {
            Optimierungswizard.Optionen.ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.Ausgleichen;
            FireNextPressed();
            ParentWizard.GoNext();
        }

        private void btnOptNachStandorten_Click(object sender, EventArgs e)
        {
            Optimierungswizard.Optionen.ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.NachStandorten;
            FireNextPressed();
            ParentWizard.GoNext();
        }

        private void btnOptTopDown_Click(object sender, EventArgs e)
        {
            Optimierungswizard.Optionen.ExtendedMethod = EMOptimierungsoptionen.EMOptimierungstyp.TopDown;
            FireNextPressed();
            ParentWizard.GoNext();
        }
    }
}
