/*
 * Opening page of the optimisation wizard, where one of three command links picks the optimisation
 * type. Each click stores the type in the wizard options and decides whether PageAskDatenKriterium
 * comes next. It then either moves on to that page or finishes the wizard directly for Matchen.
 * Positionieren and Matchen need existing locations, so their links are disabled when the
 * optimised structure has no elements.
 */
using System;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Aggregation.Algorithms;

namespace BriveVik.Easymap.Aggregation.UI.Standortoptimierungswizard
{
    public partial class PageAskMethod : BasicPage
    {
        #region Init
        public PageAskMethod()
        {
            InitializeComponent();
        }
        #endregion

        #region Optimierungsbasics

        /// <summary>
        /// Walks every page of the wizard. Each PageAskDatenKriterium gets Skip set, and NextPage
        /// and CanNext follow from it. With no such page, NextPage and CanNext stay unchanged.
        /// </summary>
        private void InitNextPage()
        {
            // The data criterion page is used for every optimisation type except Matchen,
            // which finishes directly instead.
            var b = (Standortoptimierungswizard.Optionen.Optimierungstyp != Standortoptimierungsoptionen.Optimierungstypen.Matchen);
            foreach (WizardPage p in ParentWizard.Pages)
                if (p is PageAskDatenKriterium pLoc)
                {
                    pLoc.Skip = !b;
                    ParentWizard.NextPage = pLoc.Skip ? null : pLoc;
                    CanNext = ParentWizard.NextPage != null;
                }
        }

        /// <summary>
        /// Element count of the optimised structure, read anew on each access.
        /// </summary>
        private uint StandorteCount { get { return (ParentWizard as Standortoptimierungswizard).OptimizedStructure.Elements.Count; } }
        #endregion

        #region Virt.

        protected override void OnEnterPage()
        {
            base.OnEnterPage();

            // Generieren stays enabled; the other two links need at least one element.
            btnStandortePositionieren.Enabled = StandorteCount != 0;
            btnStandorteMatchen.Enabled = StandorteCount != 0;

            // Focuses the link of the type chosen last, so re-entering the page shows the earlier
            // choice. Other values focus nothing.
            switch (Standortoptimierungswizard.Optionen.Optimierungstyp)
            {
                case Standortoptimierungsoptionen.Optimierungstypen.Generieren:
                    btnStandorteGenerieren.Focus();
                    break;
                case Standortoptimierungsoptionen.Optimierungstypen.Positionieren:
                    btnStandortePositionieren.Focus();
                    break;
                case Standortoptimierungsoptionen.Optimierungstypen.Matchen:
                    btnStandorteMatchen.Focus();
                    break;
            }
        }

        protected override void OnExitPage()
        {
            base.OnExitPage();
        }
        #endregion

        #region Ereignisse

        private void btnStandorteGenerieren_Click(object sender, EventArgs e)
        {
            Standortoptimierungswizard.Optionen.Optimierungstyp = Standortoptimierungsoptionen.Optimierungstypen.Generieren;
            // NextPage must be set before GoNext, because GoNext moves to whatever page
            // InitNextPage chose.
            InitNextPage();
            FireNextPressed();
            ParentWizard.GoNext();
        }

        private void btnStandortePositionieren_Click(object sender, EventArgs e)
        {
            Standortoptimierungswizard.Optionen.Optimierungstyp = Standortoptimierungsoptionen.Optimierungstypen.Positionieren;
            InitNextPage();
            FireNextPressed();
            ParentWizard.GoNext();
        }

        private void btnStandorteMatchen_Click(object sender, EventArgs e)
        {
            Standortoptimierungswizard.Optionen.Optimierungstyp = Standortoptimierungsoptionen.Optimierungstypen.Matchen;
            InitNextPage();
            // Matchen finishes instead of moving on. InitNextPage has just cleared NextPage for
            // it.
            FireFinishPressed();
            ParentWizard.GoFinish();
        }

        #endregion
    }
}
