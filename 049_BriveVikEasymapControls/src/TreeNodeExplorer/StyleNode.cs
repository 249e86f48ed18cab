/*
 * Tree node for one scale-dependent style of a component. It wraps the style in a synthetic
 * StyleComponent that keeps the parent component, and it maps check changes onto the style's
 * Visible flag. It reads and moves the style's scale range, using the map scale limits of the
 * enclosing geographic area. Check changes are ignored when the style or parent is missing, or
 * when the style does not support visibility.
 */
using System;
using C1.Win.C1FlexGrid;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Special;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
    public class StyleNode : LTComponentNode {
        public StyleNode(NodeExplorer nodeExplorer, BriveVik.WindowlessComponents.WindowlessComponent parentComponent, BriveVik.Maps.Providers.SpecialSupports.IScaleDependentStyleDescription style) : base(nodeExplorer, parentComponent) {

            this.Item = new StyleComponent() {
                Name = parentComponent.Name + style.Caption,
                Parent = parentComponent,
                Caption = style.Caption,
                Style = style
            };


        }

        public override BriveVik.WindowlessComponents.WindowlessComponent FindWindowlessComponent() {
            if (this.Item is StyleComponent) {
                return ((StyleComponent)this.Item).Parent;
            }
            return null;
        }

        public override bool AllowLabelEdit {
            get {
                return false;
            }
        }

        /// <summary>
        /// Always reports None, whatever the style's Visible flag is.
        /// </summary>
        public override CheckEnum GetCheckedState() {
            return CheckEnum.None;
        }


        /// <summary>
        /// Any value except Unchecked, including Grayed, makes the style visible.
        /// </summary>
        public override void SetCheckedState(CheckEnum value) {
            if (!(this.Item is StyleComponent) || ((StyleComponent)this.Item).Style == null || ((StyleComponent)this.Item).Parent == null) {
                return;
            }
            var style = ((StyleComponent)this.Item).Style;
            if (!style.VisibilitySupported) {
                return;
            }
            style.Visible = value != CheckEnum.Unchecked;
        }


        /// <summary>
        /// Computes the next state without touching the style. A visible style goes to Unchecked. A
        /// hidden style goes to Grayed if the parent layer is Grayed, otherwise to Checked. A
        /// hidden style under a grayed layer cycles to Grayed, which SetCheckedState then turns
        /// into Visible = true.
        /// </summary>
        public override CheckEnum CycleCheckedState() {
            if (!(this.Item is StyleComponent) || ((StyleComponent)this.Item).Style == null || ((StyleComponent)this.Item).Parent == null) {
                return CheckEnum.None;
            }
            var style = ((StyleComponent)this.Item).Style;
            if (!style.VisibilitySupported) {
                return CheckEnum.None;
            }
            CheckEnum layerState = WindowlessComponentNode.GetCheckedState(((StyleComponent)this.Item).Parent);

            if (style.Visible) {
                //uncheck
                return CheckEnum.Unchecked;
            }
            if (layerState == CheckEnum.Grayed) {
                return CheckEnum.Grayed;
            }
            return CheckEnum.Checked;
        }




        public class StyleComponent : BriveVik.Common.ComponentModel.LTComponent {
            public BriveVik.WindowlessComponents.WindowlessComponent Parent { get; set; }
            public BriveVik.Maps.Providers.SpecialSupports.IScaleDependentStyleDescription Style { get; set; }
        }




        public override bool CanShowScaleProperties {
            get { return true; }
        }

        /// <summary>
        /// A null Item or no enclosing geographic area gives null; otherwise the range comes from
        /// the style itself.
        /// </summary>
        public override MapScaleRange GetScaleRange() {
            StyleComponent item = (StyleComponent)this.Item;
            if (item == null) {
                return null;
            }
            BriveVik.WindowlessComponents.Special.Predefined.GeographicArea geoArea = FindGeographicArea();
            if (geoArea == null) {
                return null;
            }

            var msr = geoArea.GetMapScaleRanges();
            return item.Style.GetMapScaleRange();
        }

        public override void SetScale(MoveScaleMode mode, int newScale) {
            StyleComponent item = (StyleComponent)this.Item;
            if (item == null) {
                return;
            }
            BriveVik.WindowlessComponents.Special.Predefined.GeographicArea geoArea = FindGeographicArea();
            if (geoArea == null) {
                return;
            }
            // The area's map scale ranges supply the limits at which the extension opens the
            // bounds to 0 or Int32.MaxValue.
            var msr = geoArea.GetMapScaleRanges();

            // Calls the IScaleDependentStyle.SetScale extension, which keeps min at or below max.
            item.Style.SetScale(msr, mode, newScale);
        }




    }
}
