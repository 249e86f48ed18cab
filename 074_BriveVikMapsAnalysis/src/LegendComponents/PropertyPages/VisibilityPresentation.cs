/*
 * Presents a legend's visibility as one of three modes by combining the component's Visible flag
 * with the FollowMasterVisibility flag of its bound visibility controller, when it has one. Hidden
 * corresponds to Visible false, Visible to Visible true without following, and FollowsAnalysis to
 * Visible true with following.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers;

namespace BriveVik.Maps.Analysis.LegendComponents.PropertyPages {
    public static class VisibilityPresentation {

        public static BaseBoundLegendVisibilityController GetVisibilityController (WindowlessComponent legende) {

            if (legende is IBoundLegendVisibilityControllerProperty visibilityControllerProperty)
                return visibilityControllerProperty.GetBoundLegendVisibilityController ();

            return null;
        }

        /// <summary>
        /// Visible false always reads as Hidden, whatever the controller says; without a controller
        /// FollowsAnalysis is never returned.
        /// </summary>
        public static CombinedVisibilityModes GetCombinedVisibility (this WindowlessComponent legende) {

            BaseBoundLegendVisibilityController visibilityController = GetVisibilityController (legende);
            if (visibilityController == null) {
                if (!legende.Visible)
                    return CombinedVisibilityModes.Hidden;

                return CombinedVisibilityModes.Visible;
            }

            if (!legende.Visible)
                return CombinedVisibilityModes.Hidden;

            if (!visibilityController.FollowMasterVisibility)
                return CombinedVisibilityModes.Visible;

            return CombinedVisibilityModes.FollowsAnalysis;
        }


        /// <summary>
        /// Hidden leaves the controller flag untouched; without a controller FollowsAnalysis only
        /// makes the legend visible and then reads back as Visible.
        /// </summary>
        public static void SetCombinedVisibility (this WindowlessComponent legende, CombinedVisibilityModes visibility) {

            legende.Visible = visibility != CombinedVisibilityModes.Hidden;

            BaseBoundLegendVisibilityController visibilityController = GetVisibilityController (legende);
            if (visibilityController == null || visibility == CombinedVisibilityModes.Hidden)
                return;

            visibilityController.FollowMasterVisibility = visibility != CombinedVisibilityModes.Visible;
        }
    }
}
