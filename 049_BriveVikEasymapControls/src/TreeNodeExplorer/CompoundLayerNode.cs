/*
 * Maps a compound layer's visibility onto a three-state check box in the node explorer tree, and
 * maps the box back onto the layer. GetCheckedState reads the layer's own Visible flag and its
 * main child's custom visibility controller. SetCheckedState does one of two things: it writes
 * Visible directly and switches each child's display-range settings, or it hands the change to
 * group visibility when the component is in an exclusive or uniform group. After a write, the
 * component and the explorer grid are invalidated so the box is redrawn from the new state.
 */
using System;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
	public class CompoundLayerNode : WindowlessComponentNode
	{
		public CompoundLayerNode(NodeExplorer nodeExplorer, CompoundLayer component)
			: base(nodeExplorer, component)
		{ }

		public CompoundLayer CompoundLayer { get { return (CompoundLayer)Item; } }

        public override CheckEnum GetCheckedState()
        {
			// A null or deleted layer gets no check box at all, not an unchecked one.
			if (CompoundLayer.IsNullOrDeleted()) return CheckEnum.None;

			if (!CompoundLayer.Visible || CompoundLayer.MainChild == null)
				return CheckEnum.Unchecked;

            var vc = CompoundLayer.MainChild.CustomVisibilityController;
            // Grayed means the layer is visible but an enabled custom controller on the main child
            // also decides whether it shows.
            if (vc != null && vc.Enabled)
                return CheckEnum.Grayed;

            return  CheckEnum.Checked;
        }

        public override void SetCheckedState(CheckEnum state)
        {
            var gctrlexcl = WindowlessComponent.GroupExclusive();

   		    // Checked and Grayed both make the layer visible; they differ only in whether the
   		    // children's display ranges stay enabled.
   		    bool fVisible = state == CheckEnum.Checked || state == CheckEnum.Grayed;
            // Ungrouped layers are handled directly here; grouped ones only pass a visible flag to
            // SetGroupVisibility.
            if (string.IsNullOrEmpty(gctrlexcl) && string.IsNullOrEmpty(WindowlessComponent.GroupUniform()))
            {
                CompoundLayer.Visible = fVisible;
                foreach (var wc in CompoundLayer.Childs)
                {
                    var drs = wc.CustomVisibilityController as DisplayRangeSettings;
                    if (drs != null)
                    {
                        // Checked disables each child's range settings so they apply no longer;
                        // Grayed and Unchecked leave them enabled.
                        drs.Enabled = state != CheckEnum.Checked;
                    }
                }

            }
            else
                CompoundLayer.SetGroupVisibility(fVisible);

            var newState = GetCheckedState();
	
        	// Both repaints are needed because the grid's check box is read back from the
        	// component's state.
        	WindowlessComponent.Invalidate();
			NodeExplorer.Grid.Invalidate();
     	}

        public override IEnumerable<Maps.Providers.SpecialSupports.IScaleDependentStyleDescription> GetScaleDependentStyles()
        {
            return WindowlessComponentNode.GetScaleDependentStyles(CompoundLayer);
        }
	}
}
