/*
 * Places the elements of one or more map layers on a central point as one undoable step, and
 * reports throttled progress to the document. The constructor links the command's ProgressChanged
 * event to the document's handler, and Dispose removes that link. On execution the layers are
 * gathered and fed into an AutoPlacer. The placement runs between BeginContainer and EndContainer
 * on the document's undo manager while the status bar progress bar is on.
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
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    [CommandOrdinal(52)]
    public class CentralPlacementCommand : Command, IProgressReporter
    {
        public static string DefaultName { get { return "Layer.CentralPlacement"; } }
        private WindowlessComponent m_wc;
        private EMDocument m_doc;

        public CentralPlacementCommand(WindowlessComponent wc, EMDocument doc)
                : base(DefaultName, ControlUI_CommonCommands_Resources.ElementePlatzierenAufZentralemPunkt, true)
        {
            m_wc = wc;
            m_doc = doc;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
            // Subscribes before any execution so that placement progress reaches the document; the
            // matching unsubscribe in Dispose keeps the document's handler off a disposed command.
            ProgressChanged += m_doc.SomeProgressChanged;
        }

        protected override void Dispose(bool disposing)
        {
            ProgressChanged -= m_doc.SomeProgressChanged;
            base.Dispose(disposing);
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            Visible = PlacementCommand.IsAvailableFor(m_wc);
        }

        public bool RespectSelection { get; set; }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            // Execution needs a UI because placement errors are shown in a window, so a call that
            // allows no UI fails at once.
            if (!commandExecuteArgs.AllowUI) throw new InvalidOperationException();
            var wcs = new List<WindowlessComponent>();

            var multiCommandExecutionContext = commandExecuteArgs.ExecutionContext as MultiCommandExecutionContext;
            if (multiCommandExecutionContext != null)
            {
                // In a multi-command run every command in the context must be a
                // CentralPlacementCommand, or the foreach cast throws. Each command adds its
                // layer, and only the first consumer goes on, so the placement runs once over all
                // layers.
                foreach (CentralPlacementCommand c in multiCommandExecutionContext.Commands)
                    wcs.Add(c.m_wc);

                if (!multiCommandExecutionContext.IsFirstConsumer) return; // not first -> do nothing
            }
            else
                wcs.Add(m_wc);

            AutoPlacer ap = new AutoPlacer();
            ap.RespectMapViewport = true;
            foreach (WindowlessContainer wc in wcs)
                AutoPlacerHelper.AddComponentsToAutoPlacer(ap, wc, RespectSelection);

            // The container is closed after the try block even when placement threw, because
            // exceptions are caught and shown, not rethrown.
            m_doc.UndoManager.BeginContainer(ControlUI_CommonCommands_Resources.UndoTextplatzierungAufZentralemPunkt, null);
            m_doc.MainForm.StatusBar.ProgressBarEnabled = true;
            ap.UseEqualXYWeight = true;
            ap.AddPlacedComponentsToRespect = false;
            try
            {
                ap.ProgressChanged += this.ap_ProgressChanged;
                ap.DoPlacement();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex);
            }
            finally
            {
                ap.ProgressChanged -= this.ap_ProgressChanged;
            }
            m_doc.UndoManager.EndContainer();
            m_doc.MainForm.StatusBar.ProgressBarEnabled = false;
        }

        private int s_nLastMsg = Int32.MinValue;
        private void ap_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // Drops reports that come within 1000 ms of the last forwarded one unless they are
            // Finished. For example, a report at tick 5400 after one sent at 5000 is skipped, but
            // a finished report at that moment is still fired. Starting at Int32.MinValue normally
            // lets the first report through.
            if (Math.Abs(Environment.TickCount - s_nLastMsg) < 1000 && !e.Finished) return;
            if (ProgressChanged != null) ProgressChanged.Fire(this, e);
            s_nLastMsg = Environment.TickCount;
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }
}
