/*
 * Lets the user edit the document's links between data sources and geographic structures on a
 * single wizard page, holding every change in the grid until Finish. Activation cleans the
 * RowStateManager register, empties the deletion queue and refills the grid. Removing a row queues
 * its registration entry for deletion. On Finish, complete rows update their entry or add a new
 * link, incomplete rows queue their entry, and then the queued entries leave the register. The
 * grid calls back here for the structures a data source may use and for a key column to preselect.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Common.Controls.Localization;
using ItemRemovedEventArgs = BriveVik.Easymap.Controls.Kopplung.ItemRemovedEventArgs;

#endregion

namespace BriveVik.Easymap.App.Kopplung.UI
{
    public partial class PageEditRowState : WizardPage
    {
        private String linkAlleAnzeigenOriginalText;
        /// <summary>
        /// Registration entries waiting to be removed from RowStateManager.Register; nothing is
        /// removed from the register until FinishPressed runs.
        /// </summary>
        private List<RowStateManager.RegistrationEntry> _DeleteEntriesList = new List<RowStateManager.RegistrationEntry>();

        #region Ctor
        public PageEditRowState()
        {
            this.InitializeComponent();

            this.grid.AvailableStructuresRequested += this.Grid_AvailableLayersRequested;
            this.grid.CanShowZuordnungsstatistikChanged += this.Grid_CanShowZuordnungsstatistikChanged;
            this.grid.ItemRemoved += this.Grid_ItemRemoved;

            // Kept so the link can go back to its designer text when ShowHidden is switched off
            // again.
            this.linkAlleAnzeigenOriginalText = linkAlleAnzeigen.Text;
        }

        #endregion


        #region Eigenschaften

        public RowStateManager RowStateManager { get; set; }
        #endregion

        #region Public Functions

        /// <summary>
        /// The page and the dialog are both disposed once the dialog closes, and the dialog's
        /// result is passed straight back; rowStateManager must not be null, because activation
        /// reads its Document and calls CleanUpReg on it.
        /// </summary>
        public static DialogResult ShowDialog(IWin32Window wndParent, RowStateManager rowStateManager)
        {
            using (PageEditRowState page = new PageEditRowState())
            {
                page.RowStateManager = rowStateManager;
                page.CaptionXamlImageDefinition = BriveVik.Common.Resources.TabelleKarteKoppeln;

                using (WizardDialog dlg = new WizardDialog())
                {
                    dlg.WizardMode = WizardModes.SinglePage;
                    dlg.UsePageCaptionAsTitle = true;
                    dlg.Pages.Add(page);
                    dlg.SetHelpProvider("Dialog_Kopplung");
                    return dlg.ShowDialog(wndParent);
                }
            }
        }

        #endregion

        #region Control-Ereignisse

        private void LinkAlleAnzeigen_Click(object sender, EventArgs e)
        {
            ShowHidden = !ShowHidden;
            // Rebuilding the grid discards unsaved edits to rows, and rows removed from the grid
            // reappear, so the entries queued for deletion are discarded as well.
            this._DeleteEntriesList.Clear();
            FillKopplungen();

            if (ShowHidden == true)
                this.linkAlleAnzeigen.Text = this.localizedTextAutoKopplungenAusblenden.Value;
            else
                this.linkAlleAnzeigen.Text = this.linkAlleAnzeigenOriginalText;

        }


        private IEnumerable<ILTComponent> Tables
        {
            get
            {
                // Only EMDataSource and EMView entries count as tables; any other data source is
                // not offered to the grid.
                return from ds in this.RowStateManager.Document.DataSources
                       where ds is EMDataSource || ds is EMView
                       select ds;
            }
        }

        #endregion

        #region Methoden

        private void PageEditRowState_PageActivating(object sender, EventArgs e)
        {
            // The button and the link move into the wizard's shared bottom panel on activation,
            // while deactivation takes back only the button.
            this.ParentWizard.PanelBottom.Controls.Add(this.btnZuordnungsstatistik);
            this.ParentWizard.PanelBottom.Controls.Add(this.linkAlleAnzeigen);

            this.grid.TableEnumerator = this.Tables;
            this.grid.TableUIDescriptor = TableUIDescriptor.Default;

            // The register is cleaned before the grid is filled, so the rows are built after the
            // cleanup.
            this.RowStateManager.CleanUpReg();

            this._DeleteEntriesList.Clear();

            FillKopplungen();
        }

        public Boolean ShowHidden { get; set; }

        private void FillKopplungen()
        {
            this.grid.Clear();
            // ShowHidden is passed to the helper, so toggling the link changes which definitions
            // are listed.
            foreach (StructuralKopplungDefinition item in KopplungHelper.GetAllKopplungDefinitions(this.RowStateManager.Document, this.ShowHidden, false))
            {
                this.grid.Add(item);
            }
        }

        private void PageEditRowState_FinishPressed(object sender, CancelEventArgs e)
        {
            foreach (StructuralKopplungDefinition item in this.grid.CurrentItems)
            {
                // A row that lacks any one of data source, bound column or sample structure counts
                // as incomplete: if it came from an existing registration entry, that entry is
                // queued for deletion, and a new incomplete row is simply dropped.
                if (item.DataSource == null || item.BoundColumn == null || item.SampleStructure == null)
                {
                    // Eintrag löschen
                    if (item.Tag is RowStateManager.RegistrationEntry)
                        this._DeleteEntriesList.Add((RowStateManager.RegistrationEntry)item.Tag);
                }                
                else
                {
                    // Rows loaded from the register carry their entry in Tag; a row without one is
                    // new and is added to the document instead.
                    RowStateManager.RegistrationEntry regentry = item.Tag as RowStateManager.RegistrationEntry;
                    if (regentry != null)
                    {
                        KopplungHelper.UpdateKopplung(item, regentry);
                    }
                    else
                    {
                        KopplungHelper.AddKopplung(this.RowStateManager.Document, item);
                    }
                }
            }

            // Deletions run only after every update and addition, and CleanUpReg then runs on the
            // result.
            foreach (RowStateManager.RegistrationEntry item in _DeleteEntriesList)
                this.RowStateManager.Register.Remove(item);

            this.RowStateManager.CleanUpReg();
        }

        private void PageEditRowState_PageDeactivating(object sender, EventArgs e)
        {
            this.ParentWizard.PanelBottom.Controls.Remove(this.btnZuordnungsstatistik);
        }

        /// <summary>
        /// Structures that are not logical layers always pass. A logical layer passes if it is an
        /// area, areatext, border or point layer and is neither an AnalysisGeographicLayer nor a
        /// dead border layer. An AnalysisLayerWrapper passes in every case, because its |= comes
        /// after the exclusions. Results are yielded lazily.
        /// </summary>
        public static IEnumerable<IGeographicStructure> GetAvailableStructures(IEnumerable<IGeographicStructure> list, Object dataSource)
        {
            foreach (IGeographicStructure item in list)
            {
                if (item is ILogicalLayer)
                {
                    var layer = item as ILogicalLayer;
                    Boolean ok = layer is ILogicalAreaLayer;
                    ok |= layer is ILogicalAreatextLayer;
                    ok |= layer is ILogicalBorderLayer;
                    ok |= layer is ILogicalPointLayer;
                    ok &= !(layer is AnalysisGeographicLayer);
                    ok &= !(layer is ILogicalDeadBorderLayer);
                    ok |= layer is AnalysisLayer.AnalysisLayerWrapper;

                    if (ok == false)
                        continue;
                }

                yield return item;
            }
        }

        private void Grid_AvailableLayersRequested(object sender, AvailableStructuresEventArgs e)
        {
            Object dataSource = e.DataSource;
            // With no data source the event's AvailableStructures is left as the grid set it.
            if (dataSource == null)
                return;

            // ToList evaluates the lazy filter once, so the grid gets a fixed list.
            e.AvailableStructures = GetAvailableStructures(KopplungHelper.GetAllStructuresAndLogicalLayers(RowStateManager?.Document), dataSource).ToList();
        }

        private void Grid_CanShowZuordnungsstatistikChanged(object sender, EventArgs e)
        {
            this.btnZuordnungsstatistik.Enabled = grid.CanShowZuordnungsstatistik;
        }

        private void btnZuordnungsstatistik_Click(object sender, EventArgs e)
        {
            // Checked again on click, since the button's enabled state follows only the change
            // event.
            if (grid.CanShowZuordnungsstatistik == false)
                return;

            grid.ShowZuordnungsstatistik(this);
        }

        private void Grid_ItemRemoved(object sender, ItemRemovedEventArgs e)
        {
            // Only rows loaded from the register have an entry to delete; removing a new row
            // leaves nothing to queue.
            if (e.RemovedItem.Tag is RowStateManager.RegistrationEntry)
                this._DeleteEntriesList.Add((RowStateManager.RegistrationEntry)e.RemovedItem.Tag);
        }

    
        private void grid_AutoChooseColumn(object sender, AutoChooseColumnEventArgs e)
        {
            // A suggestion is made only for rows that have no column yet, so a column already
            // chosen is never replaced.
            if (e.RowValues == null || e.RowValues.BoundColumn != null)
                return;

            // Asks for the single best key column, limited to the names of the grid's available
            // columns; if the helper returns null or an empty list, the name is null and no column
            // is selected.
            string besterSpaltennamen = MatchCalculatorHelper.CalcBestKeyColumns(1, e.RowValues.DataSource, e.RowValues.SampleStructure, null, (c) => e.AvailableColumns.Select(_col => _col.Name).Contains(c), null)?.FirstOrDefault();

            e.SelectColumn = e.AvailableColumns.Where(_col => _col.Name == besterSpaltennamen).FirstOrDefault();
        }
        #endregion
    }


}
