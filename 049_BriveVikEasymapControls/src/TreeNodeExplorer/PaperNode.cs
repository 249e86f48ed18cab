/*
 * Tree node for a Paper component. It shows no check state, and it adds a zoom-automatic marker to
 * the base marker icons when the paper computes its scale automatically. It replaces the base
 * drag-over hint with a thin filled bar along the top of the row bounds.
 */
using System;
using C1.Win.C1FlexGrid;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
    using RectangleF = System.Drawing.RectangleF;
    using SolidBrush = System.Drawing.SolidBrush;
    using Size = System.Drawing.Size;
    using Color = System.Drawing.Color;
    public class PaperNode : WindowlessComponentNode {
        public PaperNode(NodeExplorer nodeExplorer, BriveVik.WindowlessComponents.Special.Predefined.Paper component) : base(nodeExplorer, component) { }


        public BriveVik.WindowlessComponents.Special.Predefined.Paper Paper { get { return (BriveVik.WindowlessComponents.Special.Predefined.Paper)this.Item; } }

        public override CheckEnum GetCheckedState() { return CheckEnum.None; }

        protected override List<IImage> GetAdditionalMarkerIcons(Color backColor) {
            List<IImage> result = base.GetAdditionalMarkerIcons(backColor);
            IImage zoomAutoIcon = this.GetZoomautomatikMarker(backColor);
            if (zoomAutoIcon != null) {
                result.Add(zoomAutoIcon);
            }
            return result;
        }

        private IImage GetZoomautomatikMarker(Color backColor) {
            // The marker appears only in Automatic mode; any other mode, or a missing Paper,
            // returns null and adds nothing.
            if (this.Paper != null && this.Paper.ScaleCalculationMode == BriveVik.WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.Automatic) {
                // The scale factor is taken without a specific control. The 12x12 icon is scaled
                // by it, rendered against the row's back color and cached by resource name.
                var scaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
                return XamlImageCache.Instance.GetBitmap(nameof(Resources.ZoomAutomatikdisabledXaml), Resources.ZoomAutomatikdisabledXaml, new Size(12, 12).Scale(scaleFactor).FromGDI(), backColor.FromGDI());
            }
            return null;
        }


        protected override void DrawDragOverHint(Graphics g, RectangleF bounds, System.Drawing.Color color) {
            // The bar is 2 pixels high at 96 DPI, scaled by vertical DPI and truncated, so 144 DPI
            // gives 3. Only the height changes, so the bar sits on the top edge.
            var lineWidth = (int)(2 * (g.DpiY / 96d));
            bounds.Height = lineWidth;
            using (var pen = new SolidBrush(color)) {
                g.FillRectangle(pen, bounds);
            }
        }


    }
}
