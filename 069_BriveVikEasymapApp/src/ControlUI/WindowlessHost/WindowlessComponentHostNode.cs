/*
 * Paints a windowless component inside a NodeExplorer grid row through a proxy, which the node
 * creates lazily from the supplied creator and attaches to the grid on each lookup. Measuring and
 * drawing both theme the component with the explorer's font at ThemingMetrics.None and then run a
 * layout. Both steps keep proxy invalidation and component change events off, and finally blocks
 * restore them. Drawing places the component's root in the indented, margin-reduced cell and
 * records the painted area in CurrentBounds. It then resizes the row to fit and skips the paint
 * whenever the height changes. CurrentBounds later positions the row fill, focus rectangle and
 * marker icons, and sets the reported label width; mouse input goes only to an existing proxy.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Theming;
using C1.Win.C1FlexGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using System.Collections.Generic;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using Color = System.Drawing.Color;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using Font = BriveVik.Drawing.Font;
using GraphicsUnit = BriveVik.Drawing.GraphicsUnit;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using SolidBrush = System.Drawing.SolidBrush;

namespace BriveVik.Easymap.App.ControlUI.WindowlessHost
{
    /// <summary>
    /// für das Zusammenspiel wird mit GetProxy von class ExpliciteProxyGeneratingWindowlessComponent
    /// immer aus einem einzelnen Proxy-Objekt bezogen
    /// 
    /// Das Nodeobjekt muss mit sich selbst als Hauptnode am Nodeexplorer hängen, der Proxy hat
    /// sich mit demselben Nodeexplorer als AnchorControl verbunden
    /// </summary>
    public class WindowlessComponentHostNode : LTComponentNode, IMouseHandlingNode
    {
        /// <summary>
        /// Called with the component and the explorer grid the first time GetProxy needs a proxy;
        /// Dispose sets it to null, after which GetProxy returns null.
        /// </summary>
        protected Func<WindowlessComponent, Control, WindowlessComponentHostProxy>
            _ProxyCreator;

        protected WindowlessComponentHostProxy _Proxy;
        /// <summary>
        /// Set only while drawing; until then it is empty, so MeasureLabelWidth returns 0 and
        /// neither the row fill nor the focus rectangle is drawn.
        /// </summary>
        private Rectangle CurrentBounds;
        /// <summary>
        /// Rounded-up size of the laid-out root, refreshed only when layout changed the bounds or
        /// nothing was stored yet.
        /// </summary>
        private Size PreferredSize { get; set; }

        public WindowlessComponentHostNode(NodeExplorer nodeExplorer,
            WindowlessComponent component,
            Func<WindowlessComponent, Control, WindowlessComponentHostProxy>
                proxyCreator) : base(nodeExplorer, component)
        {
            _ProxyCreator = proxyCreator;
        }

        public WindowlessComponent WindowlessComponent
        {
            get { return (WindowlessComponent)Item; }
        }

        public override bool CanEditRow
        {
            get { return false; }
        }

        public override bool CanShowProperties
        {
            get { return true; }
        }

        public override bool CanDrag
        {
            get { return false; }
        }

        /// <summary>
        /// Returns the themed root height rounded up plus the vertical node margins, e.g. 40.2 at
        /// scale 1 gives 41 + 2 = 43; without a proxy or component, or after a reported exception,
        /// it falls back to 100.
        /// </summary>
        public override int GetPreferedHeight()
        {
            try
            {
                var proxy = GetProxy();
                if (proxy == null) return 100;

                proxy.DisableInvalidate();
                try
                {
                    var wc = proxy.CurrentWindowlessComponent;
                    if (wc != null)
                    {
                        var nodeMargins = GetNodeMargins();
                        wc.SuspendChangedEvent();
                        try
                        {
                            // Mit ThemingMetrics.None kann ein Theme zur preliminären Ermittlung des benötigten Speicherplatzes
                            // angewendet werden.
                            // Die RootLocation der Komponenten verändert sich nicht.
                            var args = new ThemingArgs();
                            args.ThemingMetrics = ThemingMetrics.None;
                            args.Settings.SetFont(GetNodeExplorerMetricFont());

                            wc.ApplyTheme(args);

                            var preBounds = wc.Location.Bounds;
                            // Damit nun ignoriert wird, das u.U. Änderungen notwendig sind die Mindestbereiche belegt 
                            // (wegen Label fit oder TextWraping) muss das Bounds-Rechteck nach der Vorberechnung noch
                            // einmal durch einen perform layout angepasst werden.
                            wc.Control.DoPerformLayout();

                            var bounds = wc.RootLocation;

                            var ret = (int)Math.Ceiling(bounds.Height) + nodeMargins.Vertical;
                            return ret;
                        }
                        finally
                        {
                            wc.ResumeChangedEvent();
                        }
                    }
                }
                finally
                {
                    proxy.EnableInvalidate();
                }
            }
            catch (Exception e)
            {
                TraceHelper.TraceAndReportError(e, true, true);
            }
            return 100;
        }

        public override int MeasureLabelWidth(int maxDisplayWidth)
        {
            return CurrentBounds.Width;
        }

        public override string GetToolTipText()
        {
            if (WindowlessComponent == null)
                return null;

            var builder = new StringBuilder();

            if (!string.IsNullOrEmpty(WindowlessComponent.Comment))
            {
                builder.AppendLine(WindowlessComponent.Comment);
            }

            WindowlessComponentNode.AppendComponentErrorText(WindowlessComponent, builder);

            if (builder.Length == 0)
                return null;

            return builder.ToString();
        }

        public override bool AllowLabelEdit
        {
            get { return false; }
        }

        public override bool CanSelect
        {
            get { return false; }
        }

        /// <summary>
        /// The proxy is created once and cached; once it is disposed, every call returns null.
        /// Otherwise AttachControl is called with the current grid on each lookup.
        /// </summary>
        protected WindowlessComponentHostProxy GetProxy()
        {
            if (_ProxyCreator == null || NodeExplorer == null) return null;

            if (_Proxy == null)
            {
                _Proxy = _ProxyCreator(WindowlessComponent, NodeExplorer.Grid);
            }

            if (_Proxy.IsDisposed) return null;

            _Proxy.AttachControl(NodeExplorer.Grid);

            return _Proxy;
        }

        /// <summary>
        /// Margins of 5 left, 5 right and 2 bottom, scaled and truncated: at factor 1.5 they become
        /// 7, 0, 7, 3, so Horizontal is 14 and Vertical is 3.
        /// </summary>
        private Padding GetNodeMargins()
        {
            SizeF scale = NodeExplorer.GetAutoScaleFactor();
            var nodeMargins = new Padding((int)(5f * scale.Width), 0, (int)(5f * scale.Width), (int)(2f * scale.Height));
            return nodeMargins;
        }

        /// <summary>
        /// Passes -(Level + 1) * Indent to InflateLeft: with an indent of 16, Level 0 gives -16 and
        /// Level 2 gives -48.
        /// </summary>
        private Rectangle ApplyNodeIndent(Rectangle bounds)
        {
            var treeIndent = NodeExplorer.Grid.Tree.Indent;
            var nodeIndent = (Node.Level + 1) * treeIndent;

            bounds = bounds.InflateLeft(-nodeIndent);

            return bounds;
        }

        /// <summary>
        /// Inflate with negative values moves X right by Left and narrows the width by twice Left,
        /// then Right and Bottom come off the size: (0,0,100,20) with margins 5,0,5,2 becomes
        /// (5,0,85,18).
        /// </summary>
        private Rectangle ApplyMargins(Rectangle bounds, Padding nodeMargins)
        {
            var retBounds = bounds;

            retBounds.Inflate(-nodeMargins.Left, -nodeMargins.Top);
            retBounds.Height -= nodeMargins.Bottom;
            retBounds.Width -= nodeMargins.Right;
            return retBounds;
        }


        /// <summary>
        /// Invalidation is re-enabled in finally even if drawing throws; only nodes without a proxy
        /// fall back to the base drawing.
        /// </summary>
        public override void Draw(OwnerDrawCellEventArgs e)
        {
            if (NodeExplorer == null || NodeExplorer.IsDisposed) return;

            var proxy = GetProxy();
            if (proxy != null)
            {
                proxy.DisableInvalidate();
                try
                {
                    InternalDrawProxy(e, proxy);
                }
                finally
                {
                    proxy.EnableInvalidate();
                }
                DrawAdditionalIcons(e);
                return;
            }

            base.Draw(e);
        }

        private bool InternalDrawProxy(OwnerDrawCellEventArgs e, WindowlessComponentHostProxy proxy)
        {
            RowColor rowColor = null;
            var wc = proxy.CurrentWindowlessComponent;
            if (wc != null)
            {
                // A disposed or deleted component paints nothing, not even the cell background.
                if (wc.IsDisposed || wc.Deleted)
                    return false;

                TraceHelper.Assert(wc.Control == proxy, false);

                // False means the row height was just changed, so the rest of this paint is
                // skipped.
                if (!InternalDrawWindowlessComponent(e, wc, out rowColor))
                    return false;
            }

            e.DrawCell(DrawCellFlags.Background);
            e.DrawCell(DrawCellFlags.Border);
            e.Text = null;

            if (rowColor != null && !CurrentBounds.IsEmpty)
            {
                using (var brushFill = new SolidBrush(rowColor.BackColor))
                {
                    Rectangle bounds = CurrentBounds;

                    // Break across rows when RowSel is true
                    if (NodeExplorer.ExtendSelection)
                    {
                        // Rectangle spans rest of the window
                        Rectangle reset = e.Bounds;
                        // With ExtendSelection the fill runs from the component's left edge to the
                        // cell's right edge, e.g. X 20 and cell Right 300 give width 280.
                        bounds.Width = reset.Right - bounds.X;
                    }

                    e.Graphics.FillRectangle(brushFill, bounds);
                }
            }

            // The saved state confines the clip to CurrentBounds to the proxy drawing and is
            // restored even on failure.
            var gs = e.Graphics.Save();
            try
            {
                e.Graphics.SetClip(CurrentBounds);
                proxy.Draw(new PaintArgs(e.Graphics.FromGDI(), CurrentBounds.FromGDI(), DrawAction.Default, proxy.Root.Location.Bounds.Truncate()));
            }
            finally
            {
                e.Graphics.Restore(gs);
            }

            if (e.Row == NodeExplorer.Grid.Row && !CurrentBounds.IsEmpty)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, CurrentBounds);
            }

            return true;
        }

        private bool InternalDrawWindowlessComponent(OwnerDrawCellEventArgs e, WindowlessComponent wc, out RowColor rowColor)
        {
            // paintBounds keeps only the indent and later caps the width; the margin-reduced
            // rectangle is where the root is placed.
            var indentBounds = ApplyNodeIndent(e.Bounds);
            var paintBounds = indentBounds;

            var nodeMargins = GetNodeMargins();
            indentBounds = ApplyMargins(indentBounds, nodeMargins);
            bool forceResize = false;

            // Das Bounds darf hier eigentlich nicht verändert werden, denn hier ist clientbound und damit ein Pixel zu klein!                                              
            wc.SuspendChangedEvent();
            try
            {
                // Das neue RootLocation anbinden, falls eine Verschiebung der Zeile durch die Node-Einrueckung oder eine
                // Groessenaenderung durch das Control notwendig ist.

                var rect = new ParallelogramF(indentBounds.FromGDI()); // Achtung: auf Logical-Bounds arbeiten!
                // ceil("Integer"), wg. Root wird aus Container abgebildet und daher ebenfalls voher ceil genutzt, das minimiert unschoene Bounds-Anpassungen
                if (wc.RootLocation.Bounds.Ceiling() != rect.Bounds.Ceiling())
                {
                    // Reached only when the rounded-up bounds differ, so sub-pixel differences
                    // never move the root; only Origin changes and the root keeps its size.
                    var root = wc.RootLocation;
                    root.Origin = rect.Bounds.Location;
                    wc.RootLocation = root;
                }

                // Looked up as Checked; GetRowColor may downgrade to Unchecked, which changes the
                // foreground the component is themed with.
                rowColor = GetRowColor(wc, CheckEnum.Checked, e.Style);

                var args = new ThemingArgs();
                args.ThemingMetrics = ThemingMetrics.None;
                args.Settings.SetFont(GetNodeExplorerMetricFont());
                args.Settings.SetForeColor(rowColor.ForeColor.FromGDI());
                // The transparent background lets the row fill, painted before proxy.Draw, show
                // through.
                args.Settings.SetBackColor(BriveVik.Drawing.Color.Transparent);

                wc.ApplyTheme(args);

                var preBounds = wc.Location.Bounds;
                wc.Control.DoPerformLayout();

                forceResize = wc.Location.Bounds != preBounds;
            }
            finally
            {
                wc.ResumeChangedEvent();
            }

            var bounds = wc.RootLocation;

            if (forceResize || PreferredSize.IsEmpty)
            {
                PreferredSize = new Size((int)Math.Ceiling(bounds.Width), (int)Math.Ceiling(bounds.Height));
            }

            // Example with margins 5,0,5,2, PreferredSize 81x41 and a 300-wide paint area: width
            // is min(81 + 10, 300) = 91, height 41 + 2 = 43, and X moves 5 left so the fill also
            // covers the left margin.
            CurrentBounds = bounds.Bounds.Ceiling().ToGDI();
            CurrentBounds.X = CurrentBounds.X - nodeMargins.Left;
            CurrentBounds.Width =
                Math.Min(PreferredSize.Width + nodeMargins.Horizontal, paintBounds.Width);
            int height = CurrentBounds.Height = (int)Math.Ceiling(bounds.Height) + nodeMargins.Vertical;

            // A height change clears the background and returns false, so nothing is drawn at the
            // old row height.
            if (Node.Row.Height != height)
            {
                // Hack: den Background vorher zu löschen, es könnte sein, das man einige Grafiken 
                // des WindowlessComponents sieht, bevor sie das dirty-flag für den nächsten Entwurf kriegen
                e.DrawCell(DrawCellFlags.Background);
                Node.Row.Height = height;

                return false;
            }
            return true;
        }

        protected override List<IImage> GetAdditionalMarkerIcons(Color backColor)
        {
            var list = base.GetAdditionalMarkerIcons(backColor);
            WindowlessComponentNode.AddErrorMarkerIcons(backColor, GetProxy()?.CurrentWindowlessComponent, list);
            return list;
        }

        /// <summary>
        /// Icons go left to right from CurrentBounds.Right + 2 at Y + 2 with 2-pixel gaps: at Right
        /// 120, two 16-pixel icons land at 122 and 140.
        /// </summary>
        private void DrawAdditionalIcons(OwnerDrawCellEventArgs e)
        {
            var icons = GetAdditionalMarkerIcons(e.Style.BackColor);
            var bounds = CurrentBounds;

            var x = CurrentBounds.Right + 2;
            foreach (var icon in icons)
            {
                e.Graphics.DrawImage(icon.ToGDI(), x, CurrentBounds.Y + 2);
                x += icon.Width + 2;
            }
        }

        /// <summary>
        /// The checks differ on null: a legend without an analysis stays Checked, since ?.Visible
        /// == false is false for null, while one without a layer becomes Unchecked, since ?.Visible
        /// != true is true for null.
        /// </summary>
        private RowColor GetRowColor(WindowlessComponent wc, CheckEnum checkState, CellStyle style)
        {
            var legend = wc as IAnalysisBasedLegend;
            if (legend != null)
            {
                if (legend.Analyse?.Visible == false)
                    checkState = CheckEnum.Unchecked;
            }

            var ratingView = wc as IGeographicLayerBasedLegend;
            if (ratingView != null)
            {
                if (ratingView.GeographicLayer?.Visible != true)
                    checkState = CheckEnum.Unchecked;
            }

            var ret = GetRowColor(NodeExplorer, this, checkState, style);

            return ret;
        }

        /// <summary>
        /// A World-unit font is rebuilt with the same family, size and style in Pixel units, so its
        /// size is read as pixels; other units are kept.
        /// </summary>
        private Font GetNodeExplorerMetricFont()
        {
            Font metricFont = NodeExplorer.Font.FromGDI();
            if (metricFont.Unit == GraphicsUnit.World)
            {
                metricFont = new Font(metricFont.FontFamily, metricFont.Size, metricFont.Style, GraphicsUnit.Pixel);
            }
            return metricFont;
        }

        /// <summary>
        /// For a legend fed by an Analysis, the area is the analysis layer's nearest GeographicArea
        /// parent, or null without a layer; everything else uses the base lookup.
        /// </summary>
        public override GeographicArea FindGeographicArea()
        {
            var component = FindWindowlessComponent();
            if (component is LegendComponent)
            {
                var comp = (LegendComponent)component;
                if (comp.LegendProvider is Analysis)
                {
                    var analysis = (Analysis)comp.LegendProvider;
                    var layer = analysis.AnalyseLayer;
                    if (layer == null)
                        return null; // keine Kartenabfrage
                    return layer.FindTypedParent<GeographicArea>();
                }
            }
            return base.FindGeographicArea();
        }

        /// <summary>
        /// Clearing the creator first stops GetProxy from building a new proxy; the cached one is
        /// detached from the grid before the reference is dropped.
        /// </summary>
        public override void Dispose()
        {
            _ProxyCreator = null;
            if (_Proxy != null)
            {
                _Proxy.DetachControl(NodeExplorer.Grid);
            }
            _Proxy = null;
            base.Dispose();
        }

        void IMouseHandlingNode.OnMouseEnter()
        {
        }

        /// <summary>
        /// Mouse handlers forward only to a proxy that already exists and never create one;
        /// entering is ignored.
        /// </summary>
        void IMouseHandlingNode.OnMouseLeave()
        {
            _Proxy?.HandleMouseLeave(this, EventArgs.Empty);
        }

        void IMouseHandlingNode.OnMouseMove(MouseEventArgs args)
        {
            _Proxy?.HandleMouseMove(this, args);
        }

        void IMouseHandlingNode.OnMouseClick(MouseEventArgs args)
        {
            _Proxy?.HandleMouseClick(this, args);
        }
    }
}
