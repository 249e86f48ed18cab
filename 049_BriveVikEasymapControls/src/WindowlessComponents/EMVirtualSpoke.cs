/*
 * A spoke element that adds nothing to VirtualSpoke but class attributes: no numbering, no caption
 * change in the UI, hidden in the hierarchy, and its own property-page editor.
 */
using BriveVik.Common;
using BriveVik.Common.Attributes;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
	[PreventNumbering]
	[DisallowUIChangeCaption]
	[Common.Hierarchy.HideNode]
	[System.ComponentModel.Editor(typeof(PropertyPageEditors.EMVirtualSpokeEditor), typeof(WinformsPropertyPageEditor))]
	public class EMVirtualSpoke : Maps.Analysis.Layers.Elements.VirtualSpoke
	{ 
		public EMVirtualSpoke() { }
	}
}
