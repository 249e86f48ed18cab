/*
 * A virtual symbol that offers a command to restore the original positions while it can be moved.
 * The command calls ResetLocations, and the rest comes from the class attributes and
 * VirtualSymbol.
 */
using BriveVik.Common;
using BriveVik.Common.Attributes;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System;
using System.Linq;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[PreventNumbering]
	[DisallowUIChangeCaption]
	[Common.Hierarchy.HideNode]
	[System.ComponentModel.Editor(typeof(PropertyPageEditors.EMVirtualSymbolEditor), typeof(WinformsPropertyPageEditor))]
	public class EMVirtualSymbol : VirtualSymbol
	{ 
		public EMVirtualSymbol() {}
		public override CommandCollection Commands
		{
			get
			{
				var cc= base.Commands;
				// The Contains check keeps repeated reads from adding the command twice if
				// base.Commands returns the same collection.
				if (!cc.Contains("MapObjectWrapper.RestoreLocations") && this.IsMoveable())
				{
					GeneralCommand cmd = new GeneralCommand("MapObjectWrapper.RestoreLocations", WindowlessComponents_Resources.OriginalpositionWiederherstellen, true, this.OnCommandResetLocation);
					cc.Add(cmd);
				}
				return cc;
			}
		}
		private void OnCommandResetLocation(object sender, EventArgs e)
		{
			this.ResetLocations();
		}
	}
}
