/*
 * Presents a legend component's combined visibility as a three-state check box in the node
 * explorer. GetCheckedState maps Hidden to Unchecked, ShowAllwaysExceptNoData to Grayed and every
 * other mode to Checked. SetCheckedState maps the box back, but uses group visibility when the
 * legend is in an exclusive or uniform group. CycleCheckedState picks the state a click moves to,
 * and writes end with repaints of the component and the grid.
 */
using BriveVik.Easymap.Controls.WindowlessComponents.Commands;
using BriveVik.Maps.Analysis.LegendComponents.PropertyPages;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using System;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;
using C1.Win.C1FlexGrid;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
	public class LegendComponentNode : WindowlessComponentNode
	{
		public LegendComponentNode(NodeExplorer nodeExplorer, WindowlessComponent component)
			: base(nodeExplorer, component)
		{
            TraceHelper.Assert(component is IBoundLegendVisibilityControllerProperty, false);
        }

		public WindowlessComponent Legend { get { return (WindowlessComponent)Item; } }

  
		public override CheckEnum GetCheckedState()
        {
            var visi = VisibilityPresentation.GetCombinedVisibility(Legend);
            switch (visi)
            {
                case CombinedVisibilityModes.Hidden:
                    return CheckEnum.Unchecked;
                case CombinedVisibilityModes.ShowAllwaysExceptNoData:
                    return CheckEnum.Grayed;
                default:
                    return CheckEnum.Checked;
            }

        }

        public override void SetCheckedState(CheckEnum state) 
        {
			// Each handled CheckEnum case overwrites this; any other state keeps the
			// except-no-data mode.
			CombinedVisibilityModes cv = CombinedVisibilityModes.ShowAllwaysExceptNoData;
            switch (state)
            {
                case CheckEnum.Checked:
                    cv = CombinedVisibilityModes.ShowAlways;
                    break;

                case CheckEnum.Unchecked:
                    cv = CombinedVisibilityModes.Hidden;
                    break;

                case CheckEnum.Grayed:
                    // Grayed needs a no-data visibility controller; without one, the legend is
                    // hidden instead of shown partly.
                    bool fHasNDVisibilitycontroller = VisibilityPresentation.GetVisibilityController(Legend) != null;
                    if (fHasNDVisibilitycontroller)
                        cv = CombinedVisibilityModes.ShowAllwaysExceptNoData;
                    else
                        cv = CombinedVisibilityModes.Hidden;
                    break;
            }
			
			string gctrlexcl = WindowlessComponent.GroupExclusive();
			string gctrluni = WindowlessComponent.GroupUniform();
			// Grouped legends ignore the computed mode and pass only visible or not, so Grayed
			// counts as visible.
			if (!String.IsNullOrEmpty(gctrlexcl) || !string.IsNullOrEmpty(gctrluni))
			{
				bool fVisible = state == CheckEnum.Checked || state == CheckEnum.Grayed;
				this.WindowlessComponent.SetGroupVisibility(fVisible);
			}
			else
				VisibilityPresentation.SetCombinedVisibility(Legend, cv);

            WindowlessComponent.Invalidate();
        	this.NodeExplorer.Grid.Invalidate();
        }

        public override CheckEnum CycleCheckedState()
		{
			string gctrlexcl = WindowlessComponent.GroupExclusive();
			string gctrluni = WindowlessComponent.GroupUniform();

			// The next state depends on the current box state and, in two-state mode, on whether
			// the controller follows the master visibility.
			CheckEnum cbstate = GetCheckedState();

			var vc = VisibilityPresentation.GetVisibilityController(Legend);

			bool fFollowMaster;
            
			// Without a controller there is no master to follow, so re-showing the legend gives
			// plain Checked.
			if (vc == null) fFollowMaster = false;
			else fFollowMaster = vc.FollowMasterVisibility;

			// Grouped legends, and explorers with tri-state turned off, toggle between two states
			// only.
			if (!String.IsNullOrEmpty(gctrlexcl) 
					|| !String.IsNullOrEmpty(gctrluni) 
					|| !this.NodeExplorer.ContentWindowVisiblityTriState)
			{
				if (cbstate == CheckEnum.Checked || cbstate == CheckEnum.Grayed)
					return CheckEnum.Unchecked;
				else
				{
					// For example, Unchecked with a controller that follows its master goes to
					// Grayed; otherwise it goes to Checked.
					if (!fFollowMaster)
						return CheckEnum.Checked;
					else
						return CheckEnum.Grayed;
				}
			}
			else
			{
				// Tri-state cycle: Checked goes to Grayed, Grayed to Unchecked, and Unchecked back
				// to Checked.
				switch (cbstate)
				{
					case CheckEnum.Checked:
						return CheckEnum.Grayed;
					case CheckEnum.Unchecked:
						return CheckEnum.Checked;
					default:
						return CheckEnum.Unchecked;
					
				}
			}
		}
	}
}
