/*
 * Tree node that shows a WindowlessComponent in the node explorer grid. It builds tooltips,
 * computes and cycles the visibility checkbox, adds state marker icons, and exposes scale-range
 * editing. The checkbox state comes from the component's Visible flag and its
 * CustomVisibilityController; an enabled controller under a GeographicArea gives the Grayed state.
 * Members of exclusive or uniform groups change visibility through SetGroupVisibility, and
 * exclusive groups are drawn with radio-button images. Error markers and error tooltips walk the
 * parent chain through GetReportedErrorSources, so an ancestor's errors can show on a child node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using Color = System.Drawing.Color;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    /// <summary>
    /// Item holds the wrapped component, and most members read it through the typed
    /// WindowlessComponent property.
    /// </summary>
    public class WindowlessComponentNode : LTComponentNode
    {
        public WindowlessComponentNode(NodeExplorer nodeExplorer, WindowlessComponent component)
            : base(nodeExplorer, component)
        {
        }

        /// <summary>
        /// Hides the base member and casts Item directly. A null Item gives null; an Item of
        /// another type makes the cast throw.
        /// </summary>
        public new WindowlessComponent WindowlessComponent { get { return (WindowlessComponent)Item; } }

        public override bool UseReverseOrderedChilds { get { return true; } }

        public override bool CanShowProperties { get { return true; } }

        /// <summary>
        /// Without a component the node cannot be dragged.
        /// </summary>
        public override bool CanDrag { get { return WindowlessComponent?.CanDrag ?? false; } }

        public bool ShowStateIcons { get { return NodeExplorer?.ShowStateIcons ?? false; } }

        /// <summary>
        /// Appends one block per error source that produces text. The headline goes only to the
        /// first such source and is then cleared, so the component's errors and its parent's appear
        /// under a single header. A line break is added before each block whenever the builder
        /// already has content, including caption or comment text added earlier by GetToolTipText.
        /// </summary>
        public static void AppendComponentErrorText(ILTComponent cmp, StringBuilder sb)
        {
            if (cmp == null || sb == null)
                return;
            string headline = NodeExplorer_Resources.HeaderErrorList;
            foreach (var errorSource in GetReportedErrorSources(cmp))
            {
                string s = ErrorStateHelper.GetErrorListForTooltip((ILTComponent)errorSource, headline);
                if (!string.IsNullOrEmpty(s))
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(s);
                    headline = null;
                }
            }
        }

        public override string GetToolTipText()
        {
            StringBuilder sb = new StringBuilder();
            // The caption is repeated in the tooltip only when LabelDontFit is set.
            if (LabelDontFit)
            {
                sb.AppendLine(WindowlessComponent.Caption);
            }
            if (!string.IsNullOrEmpty(WindowlessComponent.Comment))
            {
                sb.AppendLine(WindowlessComponent.Comment);
            }
            if (ShowStateIcons)
            {
                AppendComponentErrorText(Item, sb);
            }
            // The result is null, not an empty string, when nothing was appended.
            if (sb.Length == 0)
                return null;
            return sb.ToString();
        }

        public bool GetSelected()
        {
            WindowlessComponent wc = WindowlessComponent;
            return wc != null && wc.Selected;
        }

        /// <summary>
        /// IsNullOrDeleted components give None. An enabled controller on a visible component gives
        /// Grayed only if a GeographicArea parent is found; a GeographicArea itself is not
        /// searched, so it gives Checked. Otherwise Visible maps to Checked or Unchecked. Example:
        /// a visible layer inside a GeographicArea with an enabled controller gives Grayed, and the
        /// same layer with the controller disabled gives Checked.
        /// </summary>
        public static CheckEnum GetCheckedState(WindowlessComponent wc)
        {
            if (wc.IsNullOrDeleted())
                return CheckEnum.None;
            if (wc.CustomVisibilityController != null && wc.CustomVisibilityController.Enabled && wc.Visible)
            {
                GeographicArea ga = wc is GeographicArea ? null : wc.FindTypedParent<GeographicArea>();
                if (ga != null)
                    return CheckEnum.Grayed;
                return CheckEnum.Checked;
            }
            if (wc.Visible)
                return CheckEnum.Checked;
            return CheckEnum.Unchecked;
        }

        public override CheckEnum GetCheckedState()
        {
            return GetCheckedState(WindowlessComponent);
        }

        /// <summary>
        /// Grayed is kept only for a DisplayRangeSettings controller; with any other controller, or
        /// none, it becomes Checked. Ungrouped components set Visible directly. For
        /// DisplayRangeSettings the controller's Enabled then stores the difference: Grayed enables
        /// it, Checked disables it, and Unchecked leaves it untouched. Grouped components go
        /// through SetGroupVisibility instead.
        /// </summary>
        public override void SetCheckedState(CheckEnum state)
        {
            if (!(WindowlessComponent.CustomVisibilityController is DisplayRangeSettings))
            {
                if (state == CheckEnum.Grayed)
                    state = CheckEnum.Checked;
            }
            string groupExclusive = WindowlessComponent.GroupExclusive();
            string groupUniform = WindowlessComponent.GroupUniform();
            bool setVisible = (state == CheckEnum.Checked || state == CheckEnum.Grayed);
            if (string.IsNullOrEmpty(groupExclusive) && string.IsNullOrEmpty(groupUniform))
            {
                WindowlessComponent.Visible = setVisible;
                if (WindowlessComponent.CustomVisibilityController is DisplayRangeSettings
                    && (state == CheckEnum.Checked || state == CheckEnum.Grayed))
                {
                    ((DisplayRangeSettings)WindowlessComponent.CustomVisibilityController).Enabled = (state == CheckEnum.Grayed);
                }
            }
            else
            {
                WindowlessComponent.SetGroupVisibility(setVisible);
            }
            var cs = this.GetCheckedState();
            // Both the component and the grid are invalidated, so each redraws with the new state.
            WindowlessComponent.Invalidate();
            NodeExplorer.Grid.Invalidate();
        }

        /// <summary>
        /// Exclusive-group members are drawn as radio buttons, with a separate tri-state image for
        /// Grayed. None and ungrouped nodes fall back to the base checkbox images.
        /// </summary>
        public override IImage GetCheckImage(C1FlexGrid grid, CheckEnum state)
        {
            if (!string.IsNullOrEmpty(WindowlessComponent.GroupExclusive()))
            { 
                if (state == CheckEnum.Checked)
                    return BriveVik.Easymap.Controls.NodeExplorer.RadioButtonCheckedImage;
                if (state == CheckEnum.Grayed)
                    return BriveVik.Easymap.Controls.NodeExplorer.RadioButtonCheckedTriImage;
                if (state == CheckEnum.Unchecked)
                    return BriveVik.Easymap.Controls.NodeExplorer.RadioButtonUncheckedImage;
            }
            return base.GetCheckImage(grid, state);
        }

        /// <summary>
        /// Cache of the registry setting, where null means it has not been read yet. The read
        /// passes true as the fallback value.
        /// </summary>
        private static bool? _DefaultContentWindowVisiblityTriState;

        public static bool DefaultContentWindowVisiblityTriState
        {
            get
            {
                if (!_DefaultContentWindowVisiblityTriState.HasValue)
                    _DefaultContentWindowVisiblityTriState = BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "ContentWindowVisiblityTriState", true);
                return _DefaultContentWindowVisiblityTriState.Value;
            }
            set
            {
                // The cache is set before writing, so the getter does not read the registry again.
                _DefaultContentWindowVisiblityTriState = value;
                BriveVik.Common.Registry.Registry.Default.WriteValue("Settings", "ContentWindowVisiblityTriState", value);
            }
        }

        public static void ResetDefaultContentWindowVisiblityTriState()
        {
            // Clearing the cache after the reset makes the next get read the registry again.
            BriveVik.Common.Registry.Registry.Default.ResetValue("Settings", "ContentWindowVisiblityTriState");
            _DefaultContentWindowVisiblityTriState = null;
        }

        /// <summary>
        /// Return true if the settings exist
        /// </summary>
        public static bool SouldSerializeDefaultContentWindowVisiblityTriState()
        {
            return BriveVik.Common.Registry.Registry.Default.IsValueUserSet("Settings", "ContentWindowVisiblityTriState");
        }

        /// <summary>
        /// Returns the next state for a click without applying it. Ungrouped components inside a
        /// GeographicArea that have a controller follow one of two cycles. With
        /// ContentWindowVisiblityTriState on, the cycle is Checked to Grayed to Unchecked to
        /// Checked. Otherwise Unchecked goes to Grayed if the controller is enabled (else to
        /// Checked), and any other state goes to Unchecked.
        /// </summary>
        public override CheckEnum CycleCheckedState()
        {
            if (WindowlessComponent == null)
                return CheckEnum.None;
            var currState = this.GetCheckedState();
            GeographicArea geographicArea = WindowlessComponent is GeographicArea ? null : WindowlessComponent.FindTypedParent<GeographicArea>();
            bool hasScaleChecker = (geographicArea != null && WindowlessComponent.CustomVisibilityController != null && WindowlessComponent.CustomVisibilityController.Enabled);
            string groupExclusive = WindowlessComponent.GroupExclusive();
            string groupUniform = WindowlessComponent.GroupUniform();
            if (string.IsNullOrEmpty(groupExclusive) && string.IsNullOrEmpty(groupUniform) && geographicArea != null && WindowlessComponent.CustomVisibilityController != null)
            {
                if (NodeExplorer.ContentWindowVisiblityTriState)
                {
                    if (currState == CheckEnum.Checked)
                        currState = CheckEnum.Grayed;
                    else if (currState == CheckEnum.Grayed)
                        currState = CheckEnum.Unchecked;
                    else if (currState == CheckEnum.Unchecked)
                        currState = CheckEnum.Checked;
                }
                else
                {
                    if (currState == CheckEnum.Unchecked)
                        currState = hasScaleChecker ? CheckEnum.Grayed : CheckEnum.Checked;
                    else
                        currState = CheckEnum.Unchecked;
                }
                return currState;
            }
            // A checked exclusive-group member is switched off. The generic two-state toggle below
            // then turns Grayed into Unchecked and None into Checked.
            if (!string.IsNullOrEmpty(groupExclusive) && currState == CheckEnum.Checked)
            {
                return CheckEnum.Unchecked;
            }
            switch (currState)
            {
                case CheckEnum.Checked:
                case CheckEnum.Grayed:
                    return CheckEnum.Unchecked;
                case CheckEnum.Unchecked:
                default:
                    return CheckEnum.Checked;
            }
        }

        /// <summary>
        /// Adds one marker for the highest severity among the errors, sized 16x16 times the
        /// auto-scale factor; at a factor of 1.5 that is 24x24. The maximum starts at severity 0,
        /// so with no errors the marker is requested for 0 and added only if GetErrorMarker returns
        /// an image.
        /// </summary>
        public static void AddErrorMarkerIcons(Color backColor, IErrorState errorState, List<IImage> lIcons)
        {
            if (errorState == null || lIcons == null)
                return;
            var errors = errorState.GetErrors();
            ErrorSeverity cMax = 0;
            foreach (var err in errors)
            {
                cMax = cMax.Max(err.Severity);
            }
            BriveVik.Drawing.SizeF f = BriveVik.Drawing.Winforms.Extensions.FromGDI(HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null));
            BriveVik.Drawing.Size s = new BriveVik.Drawing.Size(16, 16).Scale(f);
            var bmp = ErrorStateHelper.GetErrorMarker(cMax, s, backColor.FromGDI());
            if (bmp != null)
                lIcons.Add(bmp);
        }

        /// <summary>
        /// Yields all IErrorState implementing components of the component (and self) upwards the tree given by Parent.
        /// Also yields its Control if and only if there is no other (own) parent.
        /// The walk stops at the first parent for which HideNode.IsDefined is false.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static IEnumerable<IErrorState> GetReportedErrorSources(ILTComponent c)
        {
            // An input that is not a WindowlessComponent yields nothing, because the as cast gives
            // null and the loop never runs.
            WindowlessComponent wc = c as WindowlessComponent;
            while (wc != null)
            {
                if (wc is IErrorState stateComponent)
                    yield return stateComponent;
                // The control's error state is reported only from a component without a parent, so
                // it appears at most once per walk.
                if (wc.Parent == null)
                {
                    if (wc.Control is IErrorState controlOfTreeItem) 
                        yield return controlOfTreeItem;
                }
                if (!HideNode.IsDefined(wc.Parent))
                    break; 
                wc = wc.Parent;
            }
        }

        /// <summary>
        /// When state icons are on, the mask marker comes after the base markers, followed by one
        /// error marker per reported source.
        /// </summary>
        protected override List<IImage> GetAdditionalMarkerIcons(Color backColor)
        {
            List<IImage> lIcons = base.GetAdditionalMarkerIcons(backColor);
            if (ShowStateIcons)
            {
                IImage maskMarker = GetInseldarstellungMarker(backColor);
                if (maskMarker != null)
                {
                    lIcons.Add(maskMarker);
                }
                foreach (var errorSource in GetReportedErrorSources(Item))
                {
                    AddErrorMarkerIcons(backColor, errorSource, lIcons);
                }
            }
            return lIcons;
        }

        private IImage GetInseldarstellungMarker(Color backColor)
        {
            IMaskable maskable = Item as IMaskable;
            IMaskableEx maskableEx = Item as IMaskableEx;
            if (maskable == null)
                return null;
            // With IMaskableEx the marker shows only in Intersection mode; a plain IMaskable shows
            // it whenever a Mask is set.
            bool show = maskableEx != null && maskableEx.MaskMode == MaskMode.Intersection;
            show |= maskableEx == null && maskable.Mask != null;
            if (!show)
                return null;
            System.Drawing.SizeF f = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            return XamlImageCache.Instance.GetBitmap("Inseldarstellung", 
                BriveVik.Common.Resources.Inseldarstellung, 
                new System.Drawing.Size(16,16).Scale(f).FromGDI(), 
                backColor.FromGDI());
        }

        private IImage GetUnivariatMarker(Color backColor)
        {
            IAnalysisLayer a = Item as IAnalysisLayer;
            bool? isUnivariate = (a?.Analysis).IsUnivariat();
            if (isUnivariate != true)
                return null;
            System.Drawing.SizeF f = HighDPIExtensionMethods.GetAutoScaleFactor((ToolStrip)null);
            string stringContent = BriveVik.Common.Resources.Gekoppelt; 
            return XamlImageCache.Instance.GetBitmap("Gekoppelt", 
                stringContent, 
                new System.Drawing.Size(16, 16).Scale(f).FromGDI(), 
                backColor.FromGDI());
        }

        /// <summary>
        /// True exactly when GetScaleRange finds a range.
        /// </summary>
        public override bool CanShowScaleProperties
        {
            get
            {
                return GetScaleRange() != null;
            }
        }

        /// <summary>
        /// Flattens the styles of all children, descending into nested compound layers through the
        /// public overload.
        /// </summary>
        private static IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyles(CompoundLayer compoundLayer)
        {
            if (compoundLayer == null)
                yield break;
            foreach (WindowlessComponent wc in compoundLayer.Childs)
            {
                foreach (var ms in GetScaleDependentStyles(wc))
                    yield return ms;
            }
        }

        public static IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyles(WindowlessComponent wc)
        {
            // A compound layer yields its children's styles, and also its own if it implements
            // IHasScaleDependentStyles and reports that it has them.
            if (wc is CompoundLayer)
            {
                foreach (var a in GetScaleDependentStyles((CompoundLayer)wc))
                    yield return a;
            }
            if (wc is IHasScaleDependentStyles scaleDependentStyles && scaleDependentStyles.HasScaleDependentStyles())
            {
                foreach (var sd in scaleDependentStyles.GetScaleDependentStyleDescriptions())
                {
                    yield return sd;
                }
            }
        }

        public virtual IEnumerable<IScaleDependentStyleDescription> GetScaleDependentStyles()
        {
            return GetScaleDependentStyles(WindowlessComponent);
        }

        /// <summary>
        /// Only non-compound components with a DisplayRangeSettings controller and an available
        /// MapScale are changed. The controller applies newScale according to mode, and then the
        /// component is invalidated.
        /// </summary>
        public override void SetScale(MoveScaleMode mode, int newScale)
        {
            WindowlessComponent wc = Item as WindowlessComponent;
            if (wc.IsNullOrDeleted() || wc is CompoundLayer)
                return;
            DisplayRangeSettings drs = wc.CustomVisibilityController as DisplayRangeSettings;
            if (drs == null)
                return;
            MapScale ms = GetMapScale();
            if (ms == null)
                return;
            drs.SetScale(ms, mode, newScale);
            wc.Invalidate();
        }

        /// <summary>
        /// A range exists only for a non-compound component below a GeographicArea whose controller
        /// is DisplayRangeSettings and that has no scale-dependent styles. If any condition fails,
        /// the result is null, which also makes CanShowScaleProperties false.
        /// </summary>
        public override MapScaleRange GetScaleRange()
        {
            WindowlessComponent wc = Item as WindowlessComponent;
            if (wc.IsNullOrDeleted() || wc is CompoundLayer)
                return null;
            GeographicArea ga = wc.FindTypedParent<GeographicArea>();
            if (ga == null)
                return null;
            DisplayRangeSettings drs = wc.CustomVisibilityController as DisplayRangeSettings;
            if (drs == null)
                return null;
            if (wc is IHasScaleDependentStyles hasScaleDependentStyles && hasScaleDependentStyles.HasScaleDependentStyles())
                return null;
            return drs.GetMapScaleRange();
        }

        /// <summary>
        /// Forwards to the component's Highlight with false as the second argument; items that are
        /// not a WindowlessComponent are ignored.
        /// </summary>
        public void SetHighlight(bool highlight)
        {
            WindowlessComponent wc = Item as WindowlessComponent;
            if (wc == null)
                return;
            wc.Highlight(highlight, false);
        }

    }
}
