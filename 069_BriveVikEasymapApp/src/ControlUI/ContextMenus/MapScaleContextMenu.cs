/*
 * A context menu that edits the visible scale ranges of nodes selected in a node explorer. The
 * caller sets NodeExplorer, ActivePage, SelectedItem and SelectedItems before the menu opens. The
 * Opening handler decides whether the menu appears and which items are enabled. Each
 * range-changing click gathers the nodes, applies SetScale inside a
 * BeginComponentAction/EndComponentAction pair on the active page's map container, logs telemetry
 * and repaints the explorer grid. The current scale is the reciprocal of the geographic area's
 * visibility-check scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using C1.Win.C1FlexGrid;
using BriveVik.Services;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.Easymap.App.Kopplung.Legenden;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;
using BriveVik.Geometry;
using BriveVik.Common;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;

namespace BriveVik.Easymap.App.ControlUI.ContextMenus
{
    public class MapScaleContextMenu : EMContextMenuStrip
    {
        /// <summary>
        /// Holds designer components; it is disposed only when Dispose is called with disposing set
        /// to true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public MapScaleContextMenu()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// If this is null when the menu opens, opening is cancelled, and every click handler
        /// returns at once.
        /// </summary>
        public NodeExplorer NodeExplorer { get; set; }

        public MapView ActivePage { get; set; }

        public LTComponentNode SelectedItem { get; set; }

        public IEnumerable<LTComponentNode> SelectedItems { get; set; }

        private void MapScaleContextMenu_Opening(object sender, CancelEventArgs e)
        {
            if (this.NodeExplorer == null)
            {
                e.Cancel = true;
                return;
            }

            // The count is zero when either the selected item or the list is missing, which keeps
            // both align items disabled.
            int nSelected = (this.SelectedItems == null || this.SelectedItem == null) ? 0 : this.SelectedItems.Count();

            //if anchestor geographic area
            if (this.SelectedItem != null && this.SelectedItem.FindGeographicArea() == null)
            {
                // A selected node with no geographic area found for it gets no menu at all.
                e.Cancel = true;
                return;
            }

            //Manipulation möglich?
            bool enabled = true;
            // A single node that cannot show scale properties, whether the selected item or any
            // list member, disables every scale item.
            if (this.SelectedItem != null && this.SelectedItem.CanShowScaleProperties == false)
                enabled = false;

            if (this.SelectedItems != null)
                foreach (LTComponentNode ltcn in this.SelectedItems)
                    if (ltcn.CanShowScaleProperties == false)
                        enabled = false;

            MapScaleRange msr = null;
            if (this.SelectedItem != null)
                msr = this.SelectedItem.GetScaleRange();
            // Without a scale range on the selected item, the menu still opens, but all of its
            // actions are disabled.
            if (msr == null)
                enabled = false;


            // Alignment also needs at least one entry in SelectedItems, because it changes only
            // the list and not the selected item.
            this.toolAlignLeft.Enabled = enabled && nSelected >= 1;
            this.toolAlignRight.Enabled = enabled && nSelected >= 1;

            this.toolSetAllwaysVisible.Enabled = enabled;

            this.toolSetCurrentScaleVisibleFrom.Enabled = enabled;
            this.toolSetCurrentScaleVisibleTo.Enabled = enabled;
            this.toolSetScale.Enabled = enabled;
        }

        private void toolAlignRight_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null ||
                this.SelectedItem == null)
                return;

            MapScaleRange msr = this.SelectedItem.GetScaleRange();
            if (msr == null)
                return;
            // The selected item's minimum denominator is the value each listed node receives
            // through LeftToRight mode.
            int lastMaximumUebermitteln = msr.ScaleDenominatorMin;

            // The finally block always closes the component action and repaints the grid, even if
            // SetScale throws partway through the nodes.
            this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
            try
            {
                foreach (LTComponentNode ltcn in this.SelectedItems)
                    ltcn.SetScale(MoveScaleMode.LeftToRight, lastMaximumUebermitteln);
                Telemetry.LogAction("MapScaleContextMenu.AlignRight");
            }
            finally
            {
                this.ActivePage.MapContainer.EndComponentAction();
                this.NodeExplorer.Grid.Invalidate();
            }
        }

        private void toolAlignLeft_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null)
                return;

            MapScaleRange msr = this.SelectedItem.GetScaleRange();
            if (msr == null)
                return;
            // This mirrors the right alignment but uses the selected item's maximum denominator
            // with RightToLeft mode.
            int lastMaximumUebermitteln = msr.ScaleDenominatorMax;

            this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
            try
            {
                foreach (LTComponentNode ltcn in this.SelectedItems)
                    ltcn.SetScale(MoveScaleMode.RightToLeft, lastMaximumUebermitteln);
                Telemetry.LogAction("MapScaleContextMenu.AlignLeft");
            }
            finally
            {
                this.ActivePage.MapContainer.EndComponentAction();
                this.NodeExplorer.Grid.Invalidate();
            }
        }

        private void toolSetAllwaysVisible_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null)
                return;

            MapScaleRange msr = this.SelectedItem.GetScaleRange();
            if (msr == null)
                return;

            // The selected item is appended to a copy of the list, so a node that is also in
            // SelectedItems receives the same values twice.
            List<LTComponentNode> slcn = new List<LTComponentNode>(this.SelectedItems);
            slcn.Add(this.SelectedItem);

            this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
            try
            {
                foreach (LTComponentNode ltcn in slcn)
                {
                    // Setting the RightToLeft bound to int.MaxValue and the LeftToRight bound to 0
                    // widens the range to cover every denominator.
                    ltcn.SetScale(MoveScaleMode.RightToLeft, int.MaxValue);
                    ltcn.SetScale(MoveScaleMode.LeftToRight, 0);
                }
                Telemetry.LogAction("MapScaleContextMenu.SetAllwaysVisible");
            }
            finally
            {
                this.ActivePage.MapContainer.EndComponentAction();
                this.NodeExplorer.Grid.Invalidate();
            }
        }

        private double GetCurrentScale(GeographicArea ga)
        {
            // A missing area gives 0 rather than a scale.
            if (ga == null)
                return 0;

            double visCheckScale = ga.GetScaleForVisibilityIntervalCheck(ScaleCalculationModes.OutputMeasurementSettings);
            // For example, a visibility-check scale of 0.0004 gives 1 / 0.0004 = 2500.
            double rs = 1 / visCheckScale;
            return rs;
        }

        private void SetCurrentScale(GeographicArea ga, int currentScale)
        {
            // Delegates to InhaltExplorerControlUI, passing this menu's node explorer so it can
            // act on that grid.
            InhaltExplorerControlUI.SetCurrentScale(this.NodeExplorer, ga, currentScale);
        }

        private int ToUpshiftedIntScale(double d) // use a upshift ceil function for expanding the intervall to the next greater value
        {
            // Ceiling rounds any fraction upward, for example 2500.2 becomes 2501, while 2500.0
            // stays 2500.
            return (int)Math.Ceiling(d);
        }

        private void toolSetCurrentScaleVisibleFrom_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null)
                return;

            GeographicArea ga = this.SelectedItem.FindGeographicArea();
            if (ga == null)
                return;

            double d = this.GetCurrentScale(ga);
            // For example, a current scale of 2500.2 is applied as 2501 to the RightToLeft bound
            // of every gathered node.
            int i = this.ToUpshiftedIntScale(d);

            List<LTComponentNode> slcn = new List<LTComponentNode>(this.SelectedItems);
            slcn.Add(this.SelectedItem);

            this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
            try
            {
                foreach (LTComponentNode ltcn in slcn)
                    ltcn.SetScale(MoveScaleMode.RightToLeft, i);
                Telemetry.LogAction("MapScaleContextMenu.SetCurrentScaleVisibleFrom");
            }
            finally
            {
                this.ActivePage.MapContainer.EndComponentAction();
                this.NodeExplorer.Grid.Invalidate();
            }
        }

        private void toolSetCurrentScaleVisibleTo_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null)
                return;

            GeographicArea ga = this.SelectedItem.FindGeographicArea();
            if (ga == null)
                return;

            double d = this.GetCurrentScale(ga);
            int i = this.ToUpshiftedIntScale(d);

            List<LTComponentNode> slcn = new List<LTComponentNode>(this.SelectedItems);
            slcn.Add(this.SelectedItem);

            this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
            try
            {
                foreach (LTComponentNode ltcn in slcn)
                    ltcn.SetScale(MoveScaleMode.LeftToRight, i);
                Telemetry.LogAction("MapScaleContextMenu.SetCurrentScaleVisibleTo");
            }
            finally
            {
                this.ActivePage.MapContainer.EndComponentAction();
                this.NodeExplorer.Grid.Invalidate();
            }
        }

        private void toolSetCurrentScale_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null ||
                this.SelectedItem == null)
                return;

            GeographicArea ga = this.SelectedItem.FindGeographicArea();
            if (ga == null)
                return;

            double cs = this.GetCurrentScale(ga);
            // This conversion uses DefaultScaleVisibilityController.ToIntScale, not the ceiling
            // used by the two visibility items.
            int ics = DefaultScaleVisibilityController.ToIntScale(cs);

            DlgSetCurrentScale ds = new DlgSetCurrentScale();
            ds.MapScale = ga.GetMapScaleRanges();
            // Both values start equal, and only CurrentScale is read back after the dialog closes.
            ds.InitialCurrentScale = ics;
            ds.CurrentScale = ics;
            if (ds.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK result changes the area's current scale; this is not wrapped in a
                // component action, and the map is refreshed afterward.
                this.SetCurrentScale(ga, ds.CurrentScale);
                if (this.ActivePage != null)
                    this.ActivePage.MapContainer.Refresh(true);
                this.NodeExplorer.Grid.Invalidate();
                Telemetry.LogAction("MapScaleContextMenu.SetCurrentScale");
            }
        }

        private void toolSetScale_Click(object sender, EventArgs e)
        {
            if (this.NodeExplorer == null ||
                this.ActivePage == null ||
                this.SelectedItems == null)
                return;

            GeographicArea ga = this.SelectedItem.FindGeographicArea();
            if (ga == null)
                return;

            MapScaleRange msr = this.SelectedItem.GetScaleRange();
            if (msr == null)
                return;

            double cs = this.GetCurrentScale(ga);
            DlgSetScale ds = new DlgSetScale();
            ds.MapScale = ga.GetMapScaleRanges();
            ds.Range = msr;
            // The dialog receives the area's scale ranges, the selected item's range and the
            // rounded current scale.
            ds.CurrentScale = DefaultScaleVisibilityController.ToIntScale(cs);

            if (ds.ShowDialog(this) == DialogResult.OK)
            {
                // The edited range is normalized before its bounds are applied.
                ds.Range.Normalize();
                msr = ds.Range;

                List<LTComponentNode> slcn = new List<LTComponentNode>(this.SelectedItems);
                slcn.Add(this.SelectedItem);

                this.ActivePage.MapContainer.BeginComponentAction(ControlUI_Resources.MaßstabsbereichÄndern);
                try
                {
                    foreach (LTComponentNode ltcn in slcn)
                    {
                        // For each node, the minimum is applied through LeftToRight and then the
                        // maximum through RightToLeft.
                        ltcn.SetScale(MoveScaleMode.LeftToRight, msr.ScaleDenominatorMin);
                        ltcn.SetScale(MoveScaleMode.RightToLeft, msr.ScaleDenominatorMax);
                    }
                    Telemetry.LogAction("MapScaleContextMenu.SetScale");
                }
                finally
                {
                    this.ActivePage.MapContainer.EndComponentAction();
                    this.NodeExplorer.Grid.Invalidate();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // References are cleared before the designer components and the base menu are
            // disposed.
            this.NodeExplorer = null;
            this.SelectedItems = null;

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu items, attaches their click handlers and the Opening handler, and sets
        /// the display order, which differs from the order of the field declarations.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapScaleContextMenu));
            this.toolAlignLeft = new XamlToolStripMenuItem();
            this.toolAlignRight = new XamlToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolSetCurrentScaleVisibleFrom = new System.Windows.Forms.ToolStripMenuItem();
            this.toolSetCurrentScaleVisibleTo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolSetScale = new XamlToolStripMenuItem();
            this.toolSetCurrentScale = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolSetAllwaysVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // toolAlignLeft
            // 
            this.toolAlignLeft.XamlImageDefinition = BriveVik.Common.Resources.AlignLeft;
            this.toolAlignLeft.Name = "toolAlignLeft";
            resources.ApplyResources(this.toolAlignLeft, "toolAlignLeft");
            this.toolAlignLeft.Click += new System.EventHandler(this.toolAlignLeft_Click);
            // 
            // toolAlignRight
            // 
            this.toolAlignRight.XamlImageDefinition = BriveVik.Common.Resources.AlignRight;
            this.toolAlignRight.Name = "toolAlignRight";
            resources.ApplyResources(this.toolAlignRight, "toolAlignRight");
            this.toolAlignRight.Click += new System.EventHandler(this.toolAlignRight_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolSetCurrentScaleVisibleFrom
            // 
            this.toolSetCurrentScaleVisibleFrom.Name = "toolSetCurrentScaleVisibleFrom";
            resources.ApplyResources(this.toolSetCurrentScaleVisibleFrom, "toolSetCurrentScaleVisibleFrom");
            this.toolSetCurrentScaleVisibleFrom.Click += new System.EventHandler(this.toolSetCurrentScaleVisibleFrom_Click);
            // 
            // toolSetCurrentScaleVisibleTo
            // 
            this.toolSetCurrentScaleVisibleTo.Name = "toolSetCurrentScaleVisibleTo";
            resources.ApplyResources(this.toolSetCurrentScaleVisibleTo, "toolSetCurrentScaleVisibleTo");
            this.toolSetCurrentScaleVisibleTo.Click += new System.EventHandler(this.toolSetCurrentScaleVisibleTo_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolSetScale
            // 
            this.toolSetScale.XamlImageDefinition = BriveVik.Common.Resources.Properties;
            this.toolSetScale.Name = "toolSetScale";
            resources.ApplyResources(this.toolSetScale, "toolSetScale");
            this.toolSetScale.Click += new System.EventHandler(this.toolSetScale_Click);
            // 
            // toolSetCurrentScale
            // 
            this.toolSetCurrentScale.Name = "toolSetCurrentScale";
            resources.ApplyResources(this.toolSetCurrentScale, "toolSetCurrentScale");
            this.toolSetCurrentScale.Click += new System.EventHandler(this.toolSetCurrentScale_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolSetAllwaysVisible
            // 
            this.toolSetAllwaysVisible.Name = "toolSetAllwaysVisible";
            resources.ApplyResources(this.toolSetAllwaysVisible, "toolSetAllwaysVisible");
            this.toolSetAllwaysVisible.Click += new System.EventHandler(this.toolSetAllwaysVisible_Click);
            // 
            // MapScaleContextMenu
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolSetScale,
            this.toolStripSeparator2,
            this.toolSetCurrentScaleVisibleFrom,
            this.toolSetCurrentScaleVisibleTo,
            this.toolSetAllwaysVisible,
            this.toolStripSeparator1,
            this.toolAlignLeft,
            this.toolAlignRight,
            this.toolStripSeparator3,
            this.toolSetCurrentScale});
            resources.ApplyResources(this, "$this");
            this.Opening += new System.ComponentModel.CancelEventHandler(this.MapScaleContextMenu_Opening);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// These fields are assigned only in InitializeComponent and are enabled or disabled in the
        /// Opening handler.
        /// </summary>
        private XamlToolStripMenuItem toolAlignLeft;
        private XamlToolStripMenuItem toolAlignRight;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolSetCurrentScaleVisibleFrom;
        private System.Windows.Forms.ToolStripMenuItem toolSetCurrentScaleVisibleTo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private XamlToolStripMenuItem toolSetScale;
        private System.Windows.Forms.ToolStripMenuItem toolSetCurrentScale;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem toolSetAllwaysVisible;
    }
}
