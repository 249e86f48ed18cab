using BriveVik.Common.CommandSupport;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using System;
using BriveVik.WindowlessComponents;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Special.AutoPlacement;
using BriveVik.Common.Logging;
using System.Windows.Forms;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands
{
    /// <summary>
    /// Resolves clusters of the chosen layers' elements: elements that overlap are moved apart,
    /// each as little as possible, one after the other, each placed element becoming an obstacle
    /// for the following ones. An element may move within a square around its position of
    /// ClusterRadiusFactor times its larger side. It is visible only where
    /// PlacementCommand.IsAvailableFor holds.
    /// </summary>
    [CommandOrdinal(53)]
    public class ResolveClustersPlacementCommand : Command, IProgressReporter
    {
        public static string DefaultName { get { return "Layer.ResolveClustersPlacement"; } }

        /// <summary>
        /// How far (in element sizes) an element may move from its position.
        /// </summary>
        public static float ClusterRadiusFactor = 3f;

        private WindowlessComponent m_wc;
        private EMDocument m_doc;

        public ResolveClustersPlacementCommand(WindowlessComponent wc, EMDocument doc)
                : base(DefaultName, ControlUI_CommonCommands_Resources.ClusterAufloesen, true)
        {
            m_wc = wc;
            m_doc = doc;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
            // The document's progress handler is attached here and removed again in Dispose.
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
            if (!commandExecuteArgs.AllowUI) throw new InvalidOperationException();
            var wcs = new List<WindowlessComponent>();

            var multiCommandExecutionContext = commandExecuteArgs.ExecutionContext as MultiCommandExecutionContext;
            if (multiCommandExecutionContext != null)
            {
                foreach (ResolveClustersPlacementCommand c in multiCommandExecutionContext.Commands)
                    wcs.Add(c.m_wc);

                // Only the first consumer places, once for the whole selection.
                if (!multiCommandExecutionContext.IsFirstConsumer) return;
            }
            else
                wcs.Add(m_wc);

            AutoPlacer ap = new AutoPlacer();
            ap.RespectMapViewport = true;
            foreach (WindowlessContainer wc in wcs)
                AutoPlacerHelper.AddComponentsToAutoPlacer(ap, wc, RespectSelection);

            // Each element may move within a square around its current position.
            foreach (PlacedObject po in ap.Components)
            {
                if (po.Location == null)
                    continue;
                RectangleF box = po.Location.Bounds;
                float radius = Math.Max(box.Width, box.Height) * ClusterRadiusFactor;
                var area = new RectangleF(box.X + box.Width / 2 - radius, box.Y + box.Height / 2 - radius, 2 * radius, 2 * radius);
                po.AllowedArea = new PolyPolygonF(area);
                po.UseLocationAsShape = false;
                po.Priority = 0;
            }

            m_doc.UndoManager.BeginContainer(ControlUI_CommonCommands_Resources.ClusterAufloesen, null);
            m_doc.MainForm.StatusBar.ProgressBarEnabled = true;
            ap.UseEqualXYWeight = true;
            ap.AddPlacedComponentsToRespect = true;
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
            // Forwards progress at most about once per second; a finished event is always passed on.
            if (Math.Abs(Environment.TickCount - s_nLastMsg) < 1000 && !e.Finished) return;
            if (ProgressChanged != null) ProgressChanged.Fire(this, e);
            s_nLastMsg = Environment.TickCount;
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }
    }
}
