/*
 * Property page editor for ReportEditWrapper. Pages are offered only when the selection is exactly
 * one wrapper, and building them is left to that wrapper. A different type or more than one
 * selected instance yields no pages.
 */
using System;
using System.Linq;

using BriveVik.Common.Winforms.ComponentModel;

namespace BriveVik.Easymap.App.Reporting.ControlUI
{
	/// <summary>
	///
	/// Designer für den ReportEditWrapper.
	/// 
	/// </summary>
	internal class ReportEditWrapperEditor : WinformsPropertyPageEditor
	{
		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			ReportEditWrapper rew = args.Instances.FirstOrDefault() as ReportEditWrapper;
			// The first instance must be a wrapper and no second instance may exist.
			if (rew == null || args.Instances.Count()>1)
			{
				return CreatePropertyPagesResult.Empty;
			}

			return rew.GetPropertyPages();
		}

		protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
		{
			ReportEditWrapper rew = args.Instances.FirstOrDefault() as ReportEditWrapper;
			if (rew == null || args.Instances.Count()>1)
				return false;
			return true;
		}
	}
}
