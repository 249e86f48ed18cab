/*
 * Ties a LegendComponent's visibility to its legend provider, which acts as visibility master when
 * it is a WindowlessComponent. Subclasses can pick another master through
 * RetrieveVisibilityMaster. After base handling, visibility-change notifications invalidate the
 * dependent component.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using LTComponentChangeCategories = BriveVik.Common.ComponentModel.ChangeCategory;


namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers
{
	public class LegendComponentVisibilityController : BaseBoundLegendVisibilityController
	{
		public LegendComponent LegendComponent
		{
			get => DependentComponent as LegendComponent;
			set => DependentComponent = value;
		}

		protected sealed override WindowlessComponent GetVisibilityMaster() =>
				RetrieveVisibilityMaster(LegendComponent?.LegendProvider);

		protected virtual WindowlessComponent RetrieveVisibilityMaster(ILTComponent c) =>
				c as WindowlessComponent;

		protected override void HandleVisibility(LTComponentChangedEventArgs e)
		{
			base.HandleVisibility(e);

			// Repaints only for visibility changes, and only when a dependent component is set.
			if ((e.Category & LTComponentChangeCategories.VisibilityChanged) ==
						LTComponentChangeCategories.VisibilityChanged &&
					DependentComponent != null)
			{
				DependentComponent.Invalidate();
			}
		}
	}
}
