/*
 * Places the elements of one or more map layers optimally within their areas, after asking the
 * user which other layers on the same parent the placement should respect. Execution gathers the
 * layers to place, fills a selection dialog with candidate sibling layers, and then feeds both
 * sets into an AutoPlacer while progress is forwarded. The placement runs inside one undo
 * container with the status bar progress bar on. The finally block closes both on success, on
 * error and on cancellation. IsAvailableFor also decides whether CentralPlacementCommand is
 * visible.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Maps.Analysis.Layers;
using System;
using BriveVik.WindowlessComponents;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Special.AutoPlacement;
using BriveVik.Common.Logging;
using BriveVik.Common.Graphics.Metric;
using System.Windows.Forms;
using BriveVik.Easymap.Controls.PropertyView;
using BriveVik.Easymap.App.Analysen;
using System.Linq;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Registry;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.Common.Controls.Dialogs;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    [CommandOrdinal(50)]
    public class PlacementCommand : Command, IProgressReporter
    {
        public static string DefaultName { get { return "Layer.Placement"; } }
        private WindowlessComponent m_wc;
        private EMDocument m_doc;

        public PlacementCommand(WindowlessComponent wc, EMDocument doc)
            : base(DefaultName, ControlUI_CommonCommands_Resources.ElementePlatzierenOptimalImGebietPlatzieren, true)
        {
            m_wc = wc;
            m_doc = doc;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        /// <summary>
        /// Only analysis layers on a MapBasedAnalysis and geographic layers whose logical layer is
        /// an area text layer qualify. Any other component, including null, returns false.
        /// </summary>
        public static bool IsAvailableFor(WindowlessComponent wc)
        {
            var analysisLayer = wc as IAnalysisLayer;
            if (analysisLayer != null)
                return analysisLayer.Analysis is Maps.Analysis.Mapbased.MapBasedAnalysis;
            var geoLayer = wc as GeographicLayer;
            if (geoLayer != null)
                return geoLayer.LogicalLayer is ILogicalAreatextLayer;
            return false;
        }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Visible = IsAvailableFor(m_wc);
        }

        public bool RespectSelection { get; set; }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (executeArgs.GetParentWindow() == null) throw new InvalidOperationException();

            var dlg = new Dialogs.SelectWindowlessComponents.DlgSelectWindowlessComponents();
            dlg.SetHelpProvider("TextplatzierungImGebiet");

            var wcs = new List<WindowlessComponent>();

            var multiCommandExecutionContext = executeArgs.ExecutionContext as MultiCommandExecutionContext;
            if (multiCommandExecutionContext != null)
            {
                // Each command in the context must be a PlacementCommand for the cast to work.
                // Only the first consumer runs, and it places all the layers together. The other
                // consumers dispose the unused dialog before they return.
                foreach (PlacementCommand c in multiCommandExecutionContext.Commands)
                    wcs.Add(c.m_wc);

                if (!multiCommandExecutionContext.IsFirstConsumer) { dlg.Dispose(); return; } // not first -> do nothing
            }
            else
                wcs.Add(m_wc);


            // Candidates are the siblings of this command's own layer, skipping deleted layers and
            // the layers being placed.
            var wcParent = m_wc.Parent;
            foreach (WindowlessComponent wc in wcParent.ChildsReversed()) //Reverse order for drawing order !
            {
                if (wc.Deleted) continue;
                if (wcs.Contains(wc)) continue;
                bool accept = false;
                var visible = wc.Visible;
                // Symbol analysis layers and area text, decoration and topo border layers are
                // offered. Topo border layers start unchecked, and the others start checked when
                // they are visible.
                if (wc is SymbolAnalysisLayer)
                    accept = true;
                var geolayer = wc.ToGeographicLayer();
                if (geolayer != null)
                {
                    var layer = geolayer.LogicalLayer;
                    if (layer is ILogicalAreatextLayer || layer is ILogicalDecorationLayer || layer is ILogicalTopoBorderLayer)
                        accept = true;
                    if (layer is ILogicalTopoBorderLayer)
                        visible = false;
                }
                if (accept)
                    dlg.PageSelectWindowlessComponents.AddComponent(wc, visible);
            }

            dlg.PageSelectWindowlessComponents.Caption = ControlUI_CommonCommands_Resources.AutomatischePlatzierung;
            dlg.PageSelectWindowlessComponents.Description = ControlUI_CommonCommands_Resources.DescChooseLayer2;
            dlg.CaptionXamlImageDefinition = ControlUI_CommonCommands_Resources.Elemente_ausrichten;
            // With no candidates the dialog is skipped and placement runs with an empty respect
            // selection. A shown dialog that is not confirmed with OK ends the command before
            // anything is placed.
            if (dlg.PageSelectWindowlessComponents.Items.Count > 0 && dlg.ShowDialog(executeArgs.GetParentWindow()) != DialogResult.OK) { dlg.Dispose(); return; }

            AutoPlacer ap = new AutoPlacer();
            ap.RespectMapViewport = true;

            m_doc.MainForm.StatusBar.ProgressBarEnabled = true;
            try
            {
                // Progress is forwarded while components are added. A cancellation here only hides
                // the progress bar, because no undo container has been opened yet. The finally
                // block detaches the handler and disposes the dialog on every path.
                ap.ProgressChanged += this.ap_ProgressChanged;
                foreach (WindowlessContainer wc in wcs)
                {
                    AutoPlacerHelper.AddComponentsToAutoPlacer(ap, wc, RespectSelection);
                }

                // Selection is read here, before the finally block below disposes the dialog.
                foreach (WindowlessContainer wc in dlg.PageSelectWindowlessComponents.Selection)
                    ap.AddRespectComponents(wc);
            }
            catch (OperationCanceledException)
            {
                m_doc.MainForm.StatusBar.ProgressBarEnabled = false;
                return;
            }
            finally
            {
                ap.ProgressChanged -= this.ap_ProgressChanged;
                dlg.Dispose();
            }

            m_doc.UndoManager.BeginContainer(ControlUI_CommonCommands_Resources.AutomatischePlatzierung, null);
            // Processes pending window messages before placement starts.
            Application.DoEvents();
            try
            {
                ap.ProgressChanged += this.ap_ProgressChanged;
                ap.DoPlacement();
            }
            catch (OperationCanceledException)
            {
                // After a cancellation the message is shown, and the finally block still ends the
                // undo container and hides the progress bar before the return takes effect.
                MessageBox.Show(ControlUI_CommonCommands_Resources.OperationAbgebrochenBerechnetePositionenUebernommen, ControlUI_CommonCommands_Resources.AbbruchDurchDenBenutzer);
                return;
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(executeArgs.GetParentIWindow(), ex);
            }
            finally
            {
                ap.ProgressChanged -= this.ap_ProgressChanged;

                m_doc.UndoManager.EndContainer();
                m_doc.MainForm.StatusBar.ProgressBarEnabled = false;
            }
        }

        private int s_nLastMsg = Int32.MinValue;
        private void ap_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // Same throttle as in CentralPlacementCommand: reports within 1000 ms of the last
            // forwarded one are dropped unless they are Finished.
            if (Math.Abs(Environment.TickCount - s_nLastMsg) < 1000 && !e.Finished) return;
            if (ProgressChanged != null) ProgressChanged.Fire(this, e);
            s_nLastMsg = Environment.TickCount;
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }
}
